/*
 * A WPF window that shows a rolling list of incoming text lines and four text fields, each of
 * which a public setter overwrites.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixrora
{
    /// <summary>
    /// Логика взаимодействия для WinRabotti.xaml
    /// </summary>
    public partial class WinRabotti : Window
    {
        public WinRabotti()
        {
            InitializeComponent();
        }

        public void AddScrollData(String data)
        {
            list_data.Items.Add(data);
            // Caps the list at 140 entries: adding the 141st removes the oldest, at index 0.
            if (list_data.Items.Count > 140)
            {
                list_data.Items.RemoveAt(0);
            }
        }
        /// <summary>
        /// As with any WPF control access, these setters must run on the window's UI thread.
        /// </summary>
        public void SetTextInfo(String data)
        {
            this.Textinfo.Text = data;
        }
        public void SetTextiART(String data)
        {
            this.Textiart.Text = data;
        }
        public void SetTextVolt(String data)
        {
            this.TextVolt.Text = data;
        }
        public void SetTextDRV3(String data)
        {
            this.TextIDRV3.Text = data;
        }
    }
}
