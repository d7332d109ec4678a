using System;

namespace Ixrora
{
    /// <summary>
    /// One point of a chart series (ItemsSource): the time on the X axis and the value on Y.
    /// </summary>
    public class PlotGraph
    {
        public DateTime XValue { get; set; }
        public double YValue { get; set; }

        public PlotGraph(DateTime x, double y)
        {
            XValue = x;
            YValue = y;
        }
    }
}
