/*
 * Wraps an OxyPlot model with one green line series on two linear axes whose styles, limits and
 * titles come from resources. Plot and GetVector both map raw samples to points as x = SampleTime
 * * i and y = sample * gain + offset. Plot draws the points, while GetVector only returns them.
 * Both refresh gain and offset from the current calibration first, and the new values persist for
 * later calls.
 */
using System.Collections.Generic;
using System.Globalization;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Ixrora
{
    public class GraphAcqData : PlotModel
    {
        /// <summary>
        /// Starts at 0 until calibration supplies z_plot.
        /// </summary>
        private double offset;
        private LineSeries series;
        private LinearAxis xAxis;
        private LinearAxis yAxis;
        private double gain = ResourceAccess.GetDouble(13);

        public GraphAcqData()
        {
            Culture = new CultureInfo(StringResources.LookupString(8968));

            xAxis = new LinearAxis();
            xAxis.Position = AxisPosition.Bottom;
            xAxis.MajorGridlineStyle = (LineStyle)ResourceAccess.GetInt(47);
            xAxis.MinorGridlineStyle = (LineStyle)ResourceAccess.GetInt(47);
            xAxis.AxisTitleDistance = ResourceAccess.GetDouble(14);
            xAxis.FontSize = ResourceAccess.GetDouble(15);
            xAxis.Title = StringResources.LookupString(8974);
            Axes.Add(xAxis);

            yAxis = new LinearAxis();
            yAxis.Position = AxisPosition.Left;
            yAxis.MajorGridlineStyle = (LineStyle)ResourceAccess.GetInt(47);
            yAxis.MinorGridlineStyle = (LineStyle)ResourceAccess.GetInt(47);
            yAxis.Minimum = ResourceAccess.GetDouble(16);
            yAxis.Maximum = ResourceAccess.GetDouble(17);
            yAxis.AxisTitleDistance = ResourceAccess.GetDouble(18);
            yAxis.FontSize = ResourceAccess.GetDouble(15);
            yAxis.Title = StringResources.LookupString(9208);
            Axes.Add(yAxis);

            series = new LineSeries()
            {
                Color = OxyColors.DarkGreen,
                MarkerType = MarkerType.None,
                StrokeThickness = ResourceAccess.GetDouble(6)
            };
            Series.Add(series);
        }

        public void Plot(double SampleTime, double[] SamplesVectors)
        {
            // The calibration values replace gain and offset only when k_plot differs from a
            // resource sentinel. Otherwise the previous values stay in force.
            if (Calibration.curr_calibration.k_plot != ResourceAccess.GetFloat(9))
            {
                gain = Calibration.curr_calibration.k_plot;
                offset = Calibration.curr_calibration.z_plot;
            }
            series.Points.Clear();
            series.Color = OxyColors.DarkGreen;
            for (int i = 0; i < SamplesVectors.Length; i++)
            {
                // Worked example: with SampleTime 0.001, gain 2 and offset 1, sample 3 at i = 5
                // becomes the point (0.005, 7). An empty array leaves the series cleared.
                double value = SamplesVectors[i] * gain + offset;
                series.Points.Add(new DataPoint(SampleTime * i, value));
            }
            // The true argument makes OxyPlot re-read the series data before redrawing.
            InvalidatePlot(true);
        }

        /// <summary>
        /// No invalidation happens here, so the new limits show at the next redraw, such as the one
        /// Plot triggers.
        /// </summary>
        public void SetScales(double Min_X, double Max_X, double Min_Y, double Max_Y)
        {
            xAxis.Minimum = Min_X;
            xAxis.Maximum = Max_X;
            yAxis.Minimum = Min_Y;
            yAxis.Maximum = Max_Y;
        }

        public List<graph_vector> GetVector(double SampleTime, double[] SamplesVectors)
        {
            List<graph_vector> points = new List<graph_vector>();
            if (Calibration.curr_calibration.k_plot != ResourceAccess.GetFloat(9))
            {
                gain = Calibration.curr_calibration.k_plot;
                offset = Calibration.curr_calibration.z_plot;
            }
            for (int i = 0; i < SamplesVectors.Length; i++)
            {
                graph_vector point = default(graph_vector);
                point.y_val = SamplesVectors[i] * gain + offset;
                point.x_val = SampleTime * i;
                points.Add(point);
            }
            return points;
        }

        public struct graph_vector
        {
            public double x_val;
            public double y_val;
        }
    }
}
