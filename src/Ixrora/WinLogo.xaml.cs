using System.Windows;

namespace Ixrora
{
    /// <summary>
    /// Edits the customer's name, address and logo file that the reports print (CustomReport).
    /// </summary>
    public partial class WinLogo : Window
    {
        public WinLogo()
        {
            InitializeComponent();
            new CustomReport().GetCustomReport();
            tbox_name.Text = CustomReport.currdata.name;
            tbox_address.Text = CustomReport.currdata.address;
            tbox_logo.Text = CustomReport.currdata.file_logo;
        }

        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            CustomReport.currdata.name = tbox_name.Text;
            CustomReport.currdata.address = tbox_address.Text;
            CustomReport.currdata.file_logo = tbox_logo.Text;
            new CustomReport().SaveCustomReport();
            Close();
        }
    }
}
