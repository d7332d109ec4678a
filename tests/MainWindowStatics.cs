// Test helper, not the program: MainWindow is WPF and is not compiled here. This declares only the
// static fields that the linked non-WPF files read (names and types as in
// src/Ixrora/MainWindow.xaml.cs), so that StreamCipher, DeviceController and TargetCorrector can
// be linked and tested.
namespace Ixrora
{
    public partial class MainWindow
    {
        public static string pathCal;
        public static string connstr;
        public static byte info_cr = (byte)0;
    }
}
