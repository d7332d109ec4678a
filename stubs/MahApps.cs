// Stand-in for MahApps.Metro controls, which no registry here serves: plain WPF controls with the
// members this program calls. Not the vendor's code.
using System;
using System.Globalization;
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    // A text box for one number: Value reads the text (null when it is no number), at most Maximum.
    public class NumericUpDown : TextBox
    {
        public double Maximum { get; set; } = double.MaxValue;

        public double? Value
        {
            get => double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double v) ? Math.Min(Maximum, v) : (double?)null;
            set => Text = value?.ToString(CultureInfo.CurrentCulture) ?? "";
        }
    }

    public class MetroAnimatedSingleRowTabControl : TabControl { }
}
