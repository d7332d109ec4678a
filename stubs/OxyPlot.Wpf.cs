// Stand-in for OxyPlot.Wpf's PlotView, which no registry here serves: it holds the model of the
// real OxyPlot.Core and draws nothing (it is a renderer). Not the vendor's code.
using System.Windows.Controls;
using OxyPlot;

namespace OxyPlot.Wpf
{
    public class PlotView : Control
    {
        public PlotModel Model { get; set; }
    }
}
