/*
 * Builds OxyPlot PlotModel charts. The constructor starts with a cosine curve. Each public method
 * then discards the current model, builds a new one from its arguments, stores it in MyModel and
 * returns it. The CurveVector overloads take every fifth element of each float sequence, starting
 * at index 1, into a spline-interpolated LineSeries with diamond markers, then add left and bottom
 * linear axes. MyModel is the only state the methods share, so whichever method ran last decides
 * what it holds. Exceptions inside a method are caught and discarded, and the method returns
 * whatever model was assigned by that point.
 */
using System;
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace Ixrora
{
    public class MyViewModel
    {
        /// <summary>
        /// Gives MyModel a chart before any method is called: cos(x) evaluated from x = 25 to x =
        /// 50 at intervals of 0.1.
        /// </summary>
        public MyViewModel()
        {
            this.MyModel = new PlotModel { Title = "Example 1" };
            this.MyModel.Series.Add(new FunctionSeries(Math.Cos, 25, 50, 0.1, "cos(x)"));
        }

        /// <summary>
        /// Backing field for MyModel; it always refers to the model most recently assigned by the
        /// constructor or a method.
        /// </summary>
        private PlotModel _myModel;
        /// <summary>
        /// The private setter means only this class replaces the model, and each replacement is a
        /// new PlotModel object rather than an edit of the previous one.
        /// </summary>
        public PlotModel MyModel
        {
            get { return _myModel; }
            private set { _myModel = value; }
        }

        /// <summary>
        /// Replaces the model with one two-point line from (x, y) to (x + 5, y + 3); for example x
        /// = 2, y = 4 draws from (2, 4) to (7, 7).
        /// </summary>
        public PlotModel SetPoint(int x, int y)
        {
            try
            {
                // The new model is assigned before the series is built, so the previous chart is
                // gone even if a later step throws.
                MyModel = new PlotModel { Title = "Example 1" };
                LineSeries l = new LineSeries();
                l.Points.Add(new DataPoint(x, y));
                l.Points.Add(new DataPoint(x + 5, y + 3));
                
                MyModel.Series.Add(l);
            }
            catch (Exception ex)
            { 
            }

            // Returns the same object now held in MyModel, so callers can use either.
            return MyModel;
        }

        /// <summary>
        /// Plots one list as a single dark green curve titled with vector_name, using the element
        /// index as x and the element value as y.
        /// </summary>
        public PlotModel CurveVector(List<float> vector, string vector_name)
        {
            try
            {
                MyModel = new PlotModel { Title = vector_name };
                LineSeries l = new LineSeries()
                {
                    Color = OxyColors.DarkGreen,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                // Visits indices 1, 6, 11 and so on, so a 12-element list yields points at x = 1,
                // 6 and 11; index 0 is never plotted, and a list of one or no elements gives an
                // empty series.
                for (int i = 1; i < vector.Count; i += 5)
                {
                    l.Points.Add(new DataPoint(i, vector[i]));
                }

                MyModel.Series.Add(l);

                // The left axis carries the sampled values and the bottom axis the indices; both
                // draw solid minor gridlines.
                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Left,
                    MajorGridlineStyle = LineStyle.Solid,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black,
                    AxislineColor = OxyColors.Black,
                    TextColor = OxyColors.Black,
                    TicklineColor = OxyColors.Black,
                    Title = "y"
                });

                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Bottom,
                    MajorGridlineStyle = LineStyle.Automatic,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black,
                    Title = "x"
                });

            }
            catch (Exception ex)
            {
            }
            // If vector is null, reading Count throws, the exception is caught, and the returned
            // model has only its title.
            return MyModel;
        }

        /// <summary>
        /// Same chart as the List overload, built from an array: Length replaces Count and the
        /// sampling, styling and axes are identical, so a change to one overload needs the same
        /// change in the other.
        /// </summary>
        public PlotModel CurveVector(float[] vector, string vector_name)
        {
            try
            {
                MyModel = new PlotModel { Title = vector_name };
                LineSeries l = new LineSeries()
                {
                    Color = OxyColors.DarkGreen,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector.Length; i += 5)
                {
                    l.Points.Add(new DataPoint(i, vector[i]));
                }

                MyModel.Series.Add(l);

                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Left,
                    MajorGridlineStyle = LineStyle.Solid,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black,
                    AxislineColor = OxyColors.Black,
                    TextColor = OxyColors.Black,
                    TicklineColor = OxyColors.Black,
                    Title = "y"
                });

                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Bottom,
                    MajorGridlineStyle = LineStyle.Automatic,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black,
                    Title = "x"
                });

            }
            catch (Exception ex)
            {
            }
            return MyModel;
        }


        /// <summary>
        /// Overlays two lists in one model, the first in dark green and the second in red, on axes
        /// without titles.
        /// </summary>
        public PlotModel CurveVector(List<float> vector1, string vector_name1, List<float> vector2, string vector_name2)
        {
            try
            {
                // The title joins the two names with the word "one" between them, and the plot
                // area gets a brown border.
                MyModel = new PlotModel { Title = vector_name1 + " one " + vector_name2, PlotAreaBorderColor = OxyColors.Brown};
                LineSeries l = new LineSeries()
                {
                    Color = OxyColors.DarkGreen,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector1.Count; i += 5)
                {
                    l.Points.Add(new DataPoint(i, vector1[i]));
                }
                MyModel.Series.Add(l);
                LineSeries l2 = new LineSeries()
                {
                    Color = OxyColors.Red,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                // The second list's x is the index times three, so its index 6 lands at x = 18
                // while the first list's index 6 stays at x = 6; with equal lengths the red curve
                // spans three times as far along the bottom axis.
                for (int i = 1; i < vector2.Count; i += 5)
                {
                    DataPoint p = new DataPoint(i * 3, vector2[i]);
                    l2.Points.Add(p);
                }
                MyModel.Series.Add(l2);
                LineSeries l3 = new LineSeries()
                {
                    Color = OxyColors.Blue,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                // Both axes are shared by every series in the model, so their ranges cover all
                // curves together.
                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Left,
                    MajorGridlineStyle = LineStyle.Solid,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black,
                    AxislineColor = OxyColors.Black,
                    TextColor = OxyColors.Black,
                    TicklineColor = OxyColors.Black

                });

                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Bottom,
                    MajorGridlineStyle = LineStyle.Automatic,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black
                });


            }
            catch (Exception ex)
            {
            }

            // If vector2 is null, the green series is already in the model when the exception is
            // caught, so the returned chart shows only the first curve.
            return MyModel;
        }

        /// <summary>
        /// Overlays six arrays, each in its own series, each with its own mapping from the sampled
        /// index i to x: i, 3i, i + 17, 12i, 10i and 24i.
        /// </summary>
        public PlotModel CurveVector(float[] vector1, string vector_name1, float[] vector2, string vector_name2, float[] vector3, 
            string vector_name3, float[] vector4, string vector_name4, float[] vector5, string vector_name5, float[] vector6, string vector_name6 )
        {
            try
            {
                MyModel = new PlotModel { Title = vector_name1 + " one " + vector_name2, PlotAreaBorderColor = OxyColors.Brown };
                LineSeries l = new LineSeries()
                {
                    Color = OxyColors.DarkGreen,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector1.Length; i += 5)
                {
                    l.Points.Add(new DataPoint(i, vector1[i]));
                }
                MyModel.Series.Add(l);
                LineSeries l2 = new LineSeries()
                {
                    Color = OxyColors.Red,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector2.Length; i += 5)
                {
                    DataPoint p = new DataPoint(i * 3, vector2[i]);
                    l2.Points.Add(p);
                }
                MyModel.Series.Add(l2);
                LineSeries l3 = new LineSeries()
                {
                    Color = OxyColors.Blue,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector3.Length; i += 5)
                {
                    // Shifted rather than scaled: index 1 maps to x = 18 and index 6 to x = 23.
                    DataPoint p = new DataPoint(i+17, vector3[i]);
                    l3.Points.Add(p);
                }
                MyModel.Series.Add(l3);
                LineSeries l4 = new LineSeries()
                {
                    Color = OxyColors.YellowGreen,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector4.Length; i += 5)
                {
                    // For index 6 the six series place their points at x = 6, 18, 23, 72, 60 and
                    // 144, so they cover very different horizontal ranges on the one bottom axis.
                    DataPoint p = new DataPoint(i*12, vector4[i]);
                    l4.Points.Add(p);
                }
                MyModel.Series.Add(l4);
                // The fifth series uses the same dark green as the first, so only the x scale
                // tells them apart.
                LineSeries l5 = new LineSeries()
                {
                    Color = OxyColors.DarkGreen,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector5.Length; i += 5)
                {
                    DataPoint p = new DataPoint(i * 10, vector5[i]);
                    l5.Points.Add(p);
                }
                MyModel.Series.Add(l5);
                LineSeries l6 = new LineSeries()
                {
                    Color = OxyColors.Cyan,
                    MarkerType = MarkerType.Diamond,
                    MarkerSize = 20,
                    MarkerStroke = OxyColors.White,
                    MarkerFill = OxyColors.Teal,
                    MarkerStrokeThickness = 6,
                    InterpolationAlgorithm = InterpolationAlgorithms.CanonicalSpline
                };
                for (int i = 1; i < vector6.Length; i += 5)
                {
                    DataPoint p = new DataPoint(i * 24, vector6[i]);
                    l6.Points.Add(p);
                }
                MyModel.Series.Add(l6);
                // Added after all series; the axes carry no titles here, unlike the single-vector
                // overloads.
                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Left,
                    MajorGridlineStyle = LineStyle.Solid,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black,
                    AxislineColor = OxyColors.Black,
                    TextColor = OxyColors.Black,
                    TicklineColor = OxyColors.Black

                });

                MyModel.Axes.Add(new LinearAxis
                {
                    Position = AxisPosition.Bottom,
                    MajorGridlineStyle = LineStyle.Automatic,
                    MinorGridlineStyle = LineStyle.Solid,
                    ExtraGridlineColor = OxyColors.Black
                });


            }
            catch (Exception ex)
            {
            }

            // A null array stops the build at its series, and every series added before it stays
            // in the returned model.
            return MyModel;
        }

    }
}
