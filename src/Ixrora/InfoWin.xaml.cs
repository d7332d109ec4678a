/*
 * Fills an information window from static state on MainWindow: the licence code and id, expiry
 * dates for the licence and several coder modules, and a list of application, database-version and
 * inverter readings. RefreshData reads MainWindow.cur_license, credit_device, dec_credit and
 * cur_lic_option, so these must be set before it is called. It then calls refresh_db, which clears
 * and refills the list box, so repeated refreshes replace the list instead of adding to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixrora
{
    public partial class InfoWin : Window
    {
        public InfoWin()
        {
            InitializeComponent();
        }
        public void RefreshData(string culture)
        {
            tblock_serial.Text = MainWindow.cur_license.Code;
            tblock_devid.Text = MainWindow.cur_license.id;
            tblock_datalic.Text = MainWindow.cur_license.ExipedDateLic.ToShortDateString();

            tblock_last_tick.Text = MainWindow.cur_license.ExiredDateIQACoder.ToShortDateString();
            tblock_exp_tick.Text = MainWindow.cur_license.ExiredDateISACoder.ToShortDateString();

            // In credit mode every module row starts from the licence expiry date, and each set
            // dec_credit flag puts lookup string 9123 in that row instead of the date.
            if (MainWindow.credit_device)
            {
                string licdate = MainWindow.cur_license.ExipedDateLic.ToShortDateString();
                tblock_d2.Text = licdate;
                tblock_bosch.Text = licdate;
                if (MainWindow.dec_credit.dec_c3)
                    tblock_d3.Text = StringResources.LookupString(9123);
                else
                    tblock_d3.Text = licdate;
                if (MainWindow.dec_credit.dec_c4)
                    tblock_d4.Text = StringResources.LookupString(9123);
                else
                    tblock_d4.Text = licdate;
                if (MainWindow.dec_credit.dec_siem)
                    tblock_siemens.Text = StringResources.LookupString(9123);
                else
                    tblock_siemens.Text = licdate;
                if (MainWindow.dec_credit.dec_piezo)
                    tblock_piezo.Text = StringResources.LookupString(9123);
                else
                    tblock_piezo.Text = licdate;
                if (MainWindow.dec_credit.dec_120)
                    tblock_b120.Text = StringResources.LookupString(9123);
                else
                    tblock_b120.Text = licdate;
                if (MainWindow.dec_credit.dec_denso)
                    tblock_denso.Text = StringResources.LookupString(9123);
                else
                    tblock_denso.Text = licdate;
            }
            else
            {
                // Outside credit mode each row shows the expiry date of its own coder rather than
                // the licence date.
                tblock_d2.Text = MainWindow.cur_license.ExipedDateLic.ToShortDateString();
                tblock_d3.Text = MainWindow.cur_license.ExiredDateCoder.ToShortDateString();

                // tblock_d4 is written only when an option record exists; otherwise it keeps
                // whatever text it already had.
                if (MainWindow.cur_lic_option != null)
                    tblock_d4.Text = MainWindow.cur_lic_option.DataExpC4I.ToShortDateString();

                tblock_bosch.Text = MainWindow.cur_license.ExipedDateLic.ToShortDateString();
                tblock_denso.Text = MainWindow.cur_license.ExiredDateQRCoder.ToShortDateString();
                tblock_siemens.Text = MainWindow.cur_license.ExiredDateIICCoder.ToShortDateString();
                // The piezo and b120 rows share the RFU coder date and are filled only when
                // RFUcoderSN contains the matching lookup string, so both, one or neither may be
                // set.
                if (MainWindow.cur_license.RFUcoderSN.Contains(StringResources.LookupString(9115)))
                    tblock_piezo.Text = MainWindow.cur_license.ExiredDateRFUCoder.ToShortDateString();
                if (MainWindow.cur_license.RFUcoderSN.Contains(StringResources.LookupString(9119)))
                    tblock_b120.Text = MainWindow.cur_license.ExiredDateRFUCoder.ToShortDateString();
            }
            refresh_db();
        }
        void refresh_db()
        {
            #region Refresh db info  
            // Clearing first keeps refreshes from stacking duplicate entries.
            listBoxInfo.Items.Clear();
            listBoxInfo.Items.Add(Serializer.AppInfo.Name);
            listBoxInfo.Items.Add(Serializer.AppInfo.Description);
            listBoxInfo.Items.Add(StringResources.LookupString(9107) + Serializer.AppInfo.Version?.ToString());
            #region check version
            string exec_ver = Serializer.AppInfo.Version.ToString();
            string[] dbInfo = Serializer.AppInfo.ReadDbInfo();

            // The database version text at index GetInt(1) is checked against two special strings
            // and against empty before any numeric comparison, so only other values reach
            // int.Parse.
            if (dbInfo[ResourceAccess.GetInt(1)] == StringResources.LookupString(9100))
                listBoxInfo.Items.Add(StringResources.LookupString(9092));
            else if (dbInfo[ResourceAccess.GetInt(1)] == StringResources.LookupString(8293))
                listBoxInfo.Items.Add(StringResources.LookupString(8281));
            else if (dbInfo[ResourceAccess.GetInt(1)] == "")
                listBoxInfo.Items.Add(StringResources.LookupString(8278));
            else
            {
                // Both versions are compared as integers after every occurrence of lookup string
                // 8232 is removed, and int.Parse throws a FormatException if what remains is not
                // an integer. For example, if the executable gives 120 and the database gives 121,
                // the database is newer and its raw text is shown between strings 8223 and 8204.
                int execver = int.Parse(exec_ver.Replace(StringResources.LookupString(8232), ""));
                int dbver = int.Parse(dbInfo[ResourceAccess.GetInt(1)].Replace(StringResources.LookupString(8232), ""));
                if (execver == dbver)
                    listBoxInfo.Items.Add(StringResources.LookupString(8234));
                else if (execver < dbver)
                    listBoxInfo.Items.Add(StringResources.LookupString(8223) + dbInfo[ResourceAccess.GetInt(1)] + StringResources.LookupString(8204));
                else
                    listBoxInfo.Items.Add(StringResources.LookupString(8400));
            }
            #endregion
            // The controller's flag is true when GetInt(1) is non-zero, and its three message
            // texts are each added after their own label string.
            InverterController controller = new InverterController(ResourceAccess.GetInt(1) != 0);
            InverterController.InverterReadings readings = controller.GetReadings();
            listBoxInfo.Items.Add(StringResources.LookupString(8397) + readings.messageText1);
            listBoxInfo.Items.Add(StringResources.LookupString(8376) + readings.messageText2);
            listBoxInfo.Items.Add(StringResources.LookupString(8371) + readings.messageText3);
            #endregion
        }
    }
}
