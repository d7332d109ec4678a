// Stand-in for Telerik UI for WPF controls, which no registry here serves: plain WPF controls
// with the members this program calls. The gauges and indicators show their Background or value;
// the chart draws nothing. Not the vendor's code.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }

    public delegate void RadRoutedEventHandler(object sender, RadRoutedEventArgs e);
}

namespace Telerik.Windows.Data
{
    // The program imports this namespace and uses nothing from it.
    internal static class NamespaceMarker { }
}

namespace Telerik.Windows.Controls
{
    public class RadButton : Button { }

    public class RadRibbonButton : Button
    {
        private readonly Image image = new Image();
        private readonly TextBlock text = new TextBlock();

        public RadRibbonButton() => Content = new StackPanel { Children = { image, text } };

        public string Text { get => text.Text; set => text.Text = value; }

        public ImageSource LargeImage { get => image.Source; set => image.Source = value; }
    }

    public class RadRadioButton : RadioButton { }

    public class RadComboBox : ComboBox { }

    public class RadMenu : Menu { }

    public class RadMenuItem : MenuItem
    {
        public new event Telerik.Windows.RadRoutedEventHandler Click;

        protected override void OnClick()
        {
            base.OnClick();
            Click?.Invoke(this, new Telerik.Windows.RadRoutedEventArgs(MenuItem.ClickEvent, this));
        }
    }

    public class GroupBox : System.Windows.Controls.GroupBox { }

    public class RadTabControl : TabControl { }

    public class RadSelectionChangedEventArgs : RoutedEventArgs { }

    // A text box for one number: Value reads the text (null when it is no number) kept within
    // Minimum and Maximum.
    public class RadNumericUpDown : TextBox
    {
        public double Minimum { get; set; } = double.MinValue;

        public double Maximum { get; set; } = double.MaxValue;

        public double SmallChange { get; set; } = 1;

        public int NumberDecimalDigits { get; set; } = -1;

        public double? Value
        {
            get => double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double v) ? Math.Max(Minimum, Math.Min(Maximum, v)) : (double?)null;
            set => Text = value?.ToString(NumberDecimalDigits < 0 ? "G" : "F" + NumberDecimalDigits, CultureInfo.CurrentCulture) ?? "";
        }
    }

    public class RadHorizontalLinearGauge : Border { }

    public class RadVerticalLinearGauge : Border { }

    [ContentProperty(nameof(Series))]
    public class RadCartesianChart : Control
    {
        public Collection<ChartView.ChartSeries> Series { get; } = new Collection<ChartView.ChartSeries>();

        public ChartView.LinearAxis VerticalAxis { get; set; }
    }

    public class WindowClosedEventArgs : EventArgs
    {
        public string PromptResult { get; set; }
    }

    public static class RadWindow
    {
        public static void Alert(object content) => MessageBox.Show(content?.ToString());

        // Asks for one line without blocking; the handler gets the line, or null if cancelled.
        public static void Prompt(object content, EventHandler<WindowClosedEventArgs> closed)
        {
            var box = new TextBox();
            var ok = new Button { Content = "OK", IsDefault = true };
            var cancel = new Button { Content = "Cancel", IsCancel = true };
            var window = new Window
            {
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new StackPanel
                {
                    Children = { new TextBlock { Text = content?.ToString() }, box, new StackPanel { Orientation = Orientation.Horizontal, Children = { ok, cancel } } }
                }
            };
            string result = null;
            ok.Click += (s, e) => { result = box.Text; window.Close(); };
            cancel.Click += (s, e) => window.Close();
            window.Closed += (s, e) => closed?.Invoke(window, new WindowClosedEventArgs { PromptResult = result });
            window.Show();
            box.Focus();
        }
    }
}

namespace Telerik.Windows.Controls.Gauge
{
    public class GraphicIndicator : Label
    {
        private double value;

        public double Value { get => value; set { this.value = value; Show(); } }

        internal virtual void Show() => Content = value;
    }

    // Shows its value through Format, a composite format such as "{0:F1}".
    public class NumericIndicator : GraphicIndicator
    {
        private string format;

        public string Format { get => format; set { format = value; Show(); } }

        internal override void Show() => Content = format == null ? Value.ToString(CultureInfo.CurrentCulture) : string.Format(CultureInfo.CurrentCulture, format, Value);
    }

    public class StateIndicator : Border { }
}

namespace Telerik.Windows.Controls.ChartView
{
    public class ChartSeries : FrameworkElement
    {
        public IEnumerable ItemsSource { get; set; }
    }

    public class AreaSeries : ChartSeries { }

    public class LinearAxis : FrameworkElement
    {
        public int LabelInterval { get; set; }

        public double MajorStep { get; set; }
    }
}
