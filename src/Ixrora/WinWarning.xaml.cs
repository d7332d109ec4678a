using System;
using System.Windows;

namespace Ixrora
{
    /// <summary>
    /// Shows the operator the text CivDataGrid.ShowWarning passes in.
    /// </summary>
    public partial class WinWarning : Window
    {
        public WinWarning(String data)
        {
            InitializeComponent();
            this.TextWarning.Text = data;
        }

        /// <summary>
        /// Called from CivDataGrid's worker thread, so the window is closed on its own dispatcher.
        /// </summary>
        public void CloseWin()
        {
            Dispatcher.Invoke(new Action(Close));
        }
    }
}
