using System.Windows;

namespace Ixrora
{
    /// <summary>
    /// Chooses the current user: one of the Users roles or a name typed in. Nothing is stored;
    /// the program starts with the normal user.
    /// </summary>
    public partial class WinUser : Window
    {
        private static string curr_user = Users.normal_user;

        public WinUser()
        {
            InitializeComponent();
            cbox_user.ItemsSource = new string[] { Users.normal_user, Users.admin_user, Users.tortevia_user };
            cbox_user.Text = curr_user;
        }

        public static string GetCurrUser()
        {
            return curr_user;
        }

        public static bool IsAdmin()
        {
            return curr_user == Users.admin_user;
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            curr_user = cbox_user.Text;
            Close();
        }
    }
}
