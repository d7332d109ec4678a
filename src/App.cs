using System;
using System.Windows;

namespace Ixrora
{
    /// <summary>
    /// The program's start: creates the application and runs the main window.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new MainWindow());
        }
    }
}
