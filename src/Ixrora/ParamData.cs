/*
 * Holds injector profile data as plain mutable objects with no behavior beyond defaults. ParamInj
 * pairs one injector record with a list of test entries in public fields. ParamData carries a
 * profile's identification, required kit, pressure and timing settings, encoding and calibration
 * values, free-text slots and its own list of test data. Only the ParamData constructor sets
 * values, marking several integers as -1 and the encoding as NO_CODING.
 */
using System;
using System.Windows.Forms;


namespace Ixrora
{
    /// <summary>
    /// Neither field is initialized, so both are null until a caller assigns them.
    /// </summary>
    public class ParamInj
    {
        public ParamDataInj.InjectorData injectorData;
        public System.Collections.Generic.List<ParamDataInj.InjectorData.TestData> InjectorTestDataList;
    }




    public class ParamData
    {
        //Profile data
        public String Manufacturer { get; set; }
        public String Model { get; set; }
        public String Injname { get; set; }
        //ลักษณะรายละเอียด
        public String DataParam { get; set; }
        public InjectorType InjType { get; set; }
        public Equipment RequiredKit { get; set; }
        // ชื่อ Profile เดิม
        public String Profile { get; set; }
        //ชื่อ Profile ใหม่
        public String NewProfile { get; set; }
        public int MaxRequiredPressure { get; set; }
        //Response time before test
        public int ResponseTime { get; set; }
        public String TestForResponseTime { get; set; }
        public EncodingType CodeType { get; set; }
        public int K_Coefficient { get; set; }
        public int Checksum_M { get; set; }
        public int Calibration_Id { get; set; }
        public int NominalClass { get; set; }
        public string CharsMap { get; set; }
        public string ImageFileName { get; set; }
        public string RefInj { get; set; }
        public int Points { get; set; }

        public String SpareText1 { get; set; }
        public String SpareText2 { get; set; }
        public String SpareText3 { get; set; }
        public String SpareText4 { get; set; }
        public String SpareText5 { get; set; }
        public String SpareText6 { get; set; }
        public String SpareText7 { get; set; }
        public String SpareText8 { get; set; }
        public String SpareText9 { get; set; }
        public String SpareText10 { get; set; }

        public String IsaL { get; set; }
        public String IsaV { get; set; }
        public String IsaVLP { get; set; }
        public String IsaVMP { get; set; }
        public String IsaVNP { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it is null until assigned.
        /// </summary>
        public System.Collections.Generic.List<TestData> ListTestData { get; set; }

        public ParamData()
        {
            // Starting at -1 lets code tell these never-set integers apart from a real zero, while
            // MaxRequiredPressure and Points get no such default and start at 0.
            ResponseTime = -1;
            CodeType = EncodingType.NO_CODING;
            K_Coefficient = -1;
            Checksum_M = -1;
            Calibration_Id = -1;
            NominalClass = -1;
        }
    }
}
