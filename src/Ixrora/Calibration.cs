using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
// for logging:
using log4net;

namespace Ixrora
{
    /// <summary>
    /// this file contains the settings set at calibration
    /// </summary>
    public class Calibration
    {
        public string machine { get; set; }
        public string serial { get; set; }
        public string lang { get; set; }

        public string ip_board { get; set; }
        public int port_board { get; set; }
        public string ip_inverter { get; set; }
        public string ip_server { get; set; }
        public string com_port_modbus { get; set; }
        public int port_server { get; set; }
        public string inverter_type { get; set; }

        // calibration fuel
        public int kf_inj { get; set; }
        // calibration fuel2
        public int kf_inj2 { get; set; }
        // calibration pump
        public int kf_pump { get; set; }
        // speed
        public float kspeed { get; set; }
        public int zrds { get; set; }
        public float krds { get; set; }
        public int ztemp1 { get; set; }
        public float ktemp1 { get; set; }
        public int ztemp2 { get; set; }
        public float ktemp2 { get; set; }
        public int ztemp3 { get; set; }
        public float ktemp3 { get; set; }
        public int setpoint_temp { get; set; }
        public int min_temp_test { get; set; }
        public int delta_temp_pump { get; set; }
        public float pump_rpo_current { get; set; }
        public short offset_prox { get; set; }
        public bool internal_pump { get; set; }
        public float kintpump { get; set; }
        public int zintpump { get; set; }
        public bool input_pump { get; set; }
        public float kinp_pump { get; set; }
        public float zinp_pump { get; set; }
        public int cooling_low { get; set; }
        public int cooling_high { get; set; }
        public int cooling_pressure { get; set; }
        public int cooling_pulsetime { get; set; }
        public float kdiv { get; set; }

        public int max_speed { get; set; }
        public int max_bar { get; set; }
        public bool pump_backflow { get; set; }
        public bool bench_evo { get; set; }

        public bool multi_channel;

        public bool board_drv;
        public bool board_pulser;
        public byte num_channels;

        public short rt_threshold { get; set; }
        public int rt_offset { get; set; }
        public float kv_piezo { get; set; }

        public bool pulser2 { get; set; }

        public float kobold_toll { get; set; }

        public float cyl_diam { get; set; }
        public int shots_cyl { get; set; }

        public int n_meausure { get; set; }
        public string drv_type { get; set; }
        public int ztemp_ch1 { get; set; }
        public float ktemp_ch1 { get; set; }
        public int ztemp_ch2 { get; set; }
        public float ktemp_ch2 { get; set; }
        public int ztemp_ch3 { get; set; }
        public float ktemp_ch3 { get; set; }
        public int ztemp_ch4 { get; set; }
        public float ktemp_ch4 { get; set; }
        public int ziart { get; set; }
        public float kiart { get; set; }
        public short rt_threshold_ch1 { get; set; }
        public int rt_offset_ch1 { get; set; }
        public short rt_threshold_ch2 { get; set; }
        public int rt_offset_ch2 { get; set; }
        public short rt_threshold_ch3 { get; set; }
        public int rt_offset_ch3 { get; set; }
        public short rt_threshold_ch4 { get; set; }
        public int rt_offset_ch4 { get; set; }
        public bool acq_board { get; set; }
        public bool use_coriolis { get; set; }
        public bool backf_pump_kob { get; set; }
        public bool backf_pump_tit { get; set; }

        public bool low_pressure_ctrl { get; set; }
        public float max_I_drv3 { get; set; }

        // plot
        public float z_plot { get; set; }
        public float k_plot { get; set; }
        public bool shortc { get; set; }
        public string com_cr_port { get; set; }

        /// <summary>
        /// This writes the object passed in, not this instance. Any exception is swallowed and
        /// reported as false.
        /// </summary>
        public bool Save(Calibration data)
        {
            bool ret = true;

            try
            {
                string stringa;
                stringa = Serializer.out_put(data);
                // WriteAllText replaces any existing settings file.
                System.IO.File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "settings.json", stringa);
            }
            catch (Exception)
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Holds the settings returned by the last GetData call.
        /// </summary>
        public static Calibration curr_calibration;


        /// <summary>
        /// it tries to load the Calibration data.
        /// </summary>
        /// <returns></returns>
        public Calibration GetData()
        {

            string file = AppDomain.CurrentDomain.BaseDirectory + "settings.json";
            Calibration cb = new Calibration();
            cb.machine = "";

            if (System.IO.File.Exists(file))
            {

                // When the file exists, cb is replaced, so the empty machine value set above is
                // not kept.
                cb = new Calibration();
                try
                {
                    cb = Serializer.DeserializeFileObject<Calibration>(file);

                }
                catch (Exception e)
                {

                    // After a failed read, cb keeps the plain field defaults, not the resource
                    // defaults used when there is no file.
                    LoggingSetup.LogError("deserializeobj settings error: " + e.Message);
                }

            }
            else
            {
                // These defaults apply only when no settings file exists. All three temperature
                // sensors share one pair, and all four channels share another.
                cb.ztemp1 = ResourceAccess.GetInt(159);
                cb.ktemp1 = ResourceAccess.GetFloat(3);
                cb.ztemp2 = ResourceAccess.GetInt(159);
                cb.ktemp2 = ResourceAccess.GetFloat(3);
                cb.ztemp3 = ResourceAccess.GetInt(159);
                cb.ktemp3 = ResourceAccess.GetFloat(3);
                cb.kinp_pump = ResourceAccess.GetFloat(4);
                cb.zinp_pump = ResourceAccess.GetFloat(5);
                cb.kintpump = ResourceAccess.GetFloat(6);
                cb.zintpump = 0;
                cb.ztemp_ch1 = ResourceAccess.GetInt(160);
                cb.ktemp_ch1 = ResourceAccess.GetFloat(7);
                cb.ztemp_ch2 = ResourceAccess.GetInt(160);
                cb.ktemp_ch2 = ResourceAccess.GetFloat(7);
                cb.ztemp_ch3 = ResourceAccess.GetInt(160);
                cb.ktemp_ch3 = ResourceAccess.GetFloat(7);
                cb.ztemp_ch4 = ResourceAccess.GetInt(160);
                cb.ktemp_ch4 = ResourceAccess.GetFloat(7);
                // The resource value is narrowed to short to match the threshold fields.
                cb.rt_threshold_ch1 = (short)ResourceAccess.GetInt(161);
                cb.rt_threshold_ch2 = (short)ResourceAccess.GetInt(161);
                cb.rt_threshold_ch3 = (short)ResourceAccess.GetInt(161);
                cb.rt_threshold_ch4 = (short)ResourceAccess.GetInt(161);

            }
            // Every call replaces the shared static instance with a new object.
            curr_calibration = cb;

            return cb;

        }
    }

    /// <summary>
    /// Very simple calibration point class
    /// Measured : Measured Value of the Given Instrument
    /// Programmed : Used to Program Values in to the given Instrument
    /// </summary>
    public class CalibrationPoint
    {
        /// <summary>
        /// Public fields are used so that XmlSerializer writes and reads both values.
        /// </summary>
        public double Measured;
        public double Programmed;

        public CalibrationPoint(double X, double Y)
        {
            this.Measured = X;
            this.Programmed = Y;
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild the list in LoadTable.
        /// </summary>
        public CalibrationPoint()
        {
        }
    }

    /// <summary>
    /// Implementation of a Non linear Calibration Class. This class is based on 
    /// linear interpolation between given points
    /// </summary>
    public class CalibrationTable
    {

        #region Private Fields
        private List<CalibrationPoint> CalibrationPoints;
        #endregion



        #region Constructor

        public CalibrationTable()
        {
            CalibrationPoints = new List<CalibrationPoint>();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Add given calibration point to the list of points sorted by the measured value
        /// </summary>
        /// <param name="cp">Single Calibration point</param>
        public void AddPoint(CalibrationPoint cp)
        {
            // The list must stay sorted by Measured for BinarySearch here and in Execute to be
            // valid.
            int index = CalibrationPoints.BinarySearch(cp, new PointComparer());
            // A point whose Measured value is already present is dropped, even if its Programmed
            // value differs.
            if (index >= 0)                 
                return;
            // The complement of a negative BinarySearch result is the insertion point that keeps
            // the order.
            CalibrationPoints.Insert(~index, cp);
        }

        /// <summary>
        /// Remove the Given Calibration point from the list of Points
        /// </summary>
        /// <param name="cp">Calibration Point to remove</param>
        public void RemovePoint(CalibrationPoint cp)
        {
            // CalibrationPoint does not override Equals, so only the same instance is removed, not
            // a point with equal values.
            CalibrationPoints.Remove(cp);
        }

        /// <summary>
        /// Remove all Calibration Points
        /// </summary>
        public void RemoveAllPoints()
        {
            CalibrationPoints.Clear();
        }

        /// <summary>
        /// To Retrive a list of all the Points
        /// </summary>
        /// <returns>an enumerator to a list of Points</returns>
        public IEnumerator GetPointsEnumerator()
        {
            return CalibrationPoints.GetEnumerator();
        }


        /// <summary>
        /// This does a simple conversion with interpolation between values.
        /// That means that it is a piecewise linear interpolation.
        /// </summary>
        public double Execute(double Px)
        {

            // An empty table passes the reading through unchanged.
            if (CalibrationPoints.Count == 0)
                return Px;

            //Setup out variables
            double ret;
            int Xi;

            //Check Px against out Calibration points
            int ip = CalibrationPoints.BinarySearch(new CalibrationPoint(Px, 0), new PointComparer());
            // A single point has no segment to follow, so its Programmed value is used for every
            // reading.
            if (CalibrationPoints.Count == 1)
                ip = 0;
            if (ip < 0)
            {
                // A negative result is the bitwise complement of the index of the first point with
                // a larger Measured value, so the reading lies between Xi - 1 and Xi.
                Xi = ~ip;

                // Past the last point, the last two points are used, so the last segment is
                // extended rather than clamped.
                if (Xi == CalibrationPoints.Count) Xi -= 1;
                // Below the first point, the first two points are used in the same way.
                // Interpolation always reads two neighbouring points.
                if (Xi == 0) Xi += 1;

                double x1 = CalibrationPoints[Xi - 1].Programmed;
                double y1 = CalibrationPoints[Xi - 1].Measured;
                double x2 = CalibrationPoints[Xi].Programmed;
                double y2 = CalibrationPoints[Xi].Measured;
                // This maps Measured to Programmed along the segment. For example, with points
                // (Measured 10, Programmed 100) and (20, 200), Px = 15 gives 100 + 5 * 100 / 10 =
                // 150.
                ret = x1 + (Px - y1) * (x2 - x1) / (y2 - y1);
            }
            else
                ret = CalibrationPoints[ip].Programmed;

            // A negative result, which can come from extending an end segment, is returned as 0.
            if (ret >= 0)
            {
                return ret;
            }
            else
            {
                return 0;
            }

        }


        /// <summary>
        /// This is used to load the Calibration Table from XML
        /// </summary>
        /// <param name="FileWithTheTable">This is the XML File that have 
        /// serialized Calibration table</param>
        public void LoadTable(FileInfo FileWithTheTable)
        {
            // Load the table from the file
            XmlSerializer tmp = new XmlSerializer(CalibrationPoints.GetType());
            // The list is emptied before reading, so a failed deserialization leaves an empty
            // table, and Execute then returns its input unchanged.
            CalibrationPoints.Clear();
            using (StreamReader Reader = new StreamReader(FileWithTheTable.FullName))
            {
                CalibrationPoints = (List<CalibrationPoint>)tmp.Deserialize(Reader.BaseStream);
            }            
            // Make it is sorted
            CalibrationPoints.Sort(new PointComparer());
        }

        /// <summary>
        /// This is used to load the Calibration Table from XML
        /// </summary>
        /// <param name="filename">This is the filename of the XML File that have 
        /// serialized Calibration table relative to root path</param>

        public void LoadTable(string filename)
        {
            // Load the table from the file
            try
            {
                string curr_path = AppDomain.CurrentDomain.BaseDirectory;
                string full_filename = curr_path + @"\filtri\" + filename;
                FileInfo FileWithTheTable;
                // The filtri subfolder is preferred, and the base directory is used when the file
                // is not there.
                if (System.IO.File.Exists(full_filename))
                {
                    FileWithTheTable = new FileInfo(full_filename);
                }
                else
                {
                    FileWithTheTable = new FileInfo(curr_path + @"\" + filename);
                }

                LoggingSetup.LogInfo("load file:" + FileWithTheTable.FullName);
                LoadTable(FileWithTheTable);
            }
            catch (Exception e)
            {
                LoggingSetup.LogError("Exception loadtable:" + e.Message);
            }

        }
        /// <summary>
        /// This is used to load the Speedd Table from XML
        /// </summary>

        public void LoadSpeedTable()
        {
            // Load the table from the file
            try
            {
                // This is an XML table, separate from the JSON settings file used by Calibration.
                string full_filename = AppDomain.CurrentDomain.BaseDirectory + "settings.xml";
                FileInfo FileWithTheTable;
                if (System.IO.File.Exists(full_filename))
                {
                    FileWithTheTable = new FileInfo(full_filename);
                    LoadTable(FileWithTheTable);
                }
                else
                {
                    log4net.ILog log = LogManager.GetLogger("autosave");
                    log.Error("no speedtable !!");
                }


            }
            catch (Exception e)
            {
                LoggingSetup.LogError("Exception loadspeedtable:" + e.Message);
            }

        }

        /// <summary>
        /// This is used to save the Calibration Table to XML
        /// </summary>
        /// <param name="FileWithTheTable">This is the XML File to which 
        /// the serialized Calibration table is saved</param>
        public void SaveTable(FileInfo FileWithTheTable)
        {
            // load the table in to the file
            XmlSerializer tmp = new XmlSerializer(CalibrationPoints.GetType());
            using (StreamWriter Writer = new StreamWriter(FileWithTheTable.FullName))
            {
                // Points are written in their current order, which is sorted by Measured.
                tmp.Serialize(Writer.BaseStream, CalibrationPoints);
            }
        }

        /// <summary>
        /// This is the comparer that is used by BinSearchAlgorithm in 
        /// AddPoint
        /// </summary>
        private class PointComparer : IComparer<CalibrationPoint>
        {
            public int Compare(CalibrationPoint P1, CalibrationPoint P2)
            {
                // Only Measured decides order and equality, and Programmed plays no part.
                return P1.Measured.CompareTo(P2.Measured);

            }

        }
        #endregion

    }

    public class RpoData
    { public float measured = 0; public float programmed = 0; public RpoData(float meas, float prog) { measured = meas; programmed = prog; } public RpoData() { } }
}
