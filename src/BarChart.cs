/*
 * Renders a flat bar chart into an in-memory bitmap and returns it as BMP bytes. The constructor
 * sets the size and paints the background. It numbers the x positions 1..n and builds a
 * CoordinateSystem on the same Graphics, which it links back to this chart through ParentChart.
 * Execute runs the coordinate system first. SetDimensions then turns each value into a bar-top Y
 * from the system's corner points, NumberOfSteps and GoodStep. The bars are filled and outlined
 * from left to right, and the bitmap is then serialized.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;

namespace Charting
{
    public class BarChart : Chart
    {
        #region Fields

        /// <summary>
        /// True only when the caller passed brushes; otherwise Execute alternates the OddColor and
        /// EvenColor settings.
        /// </summary>
        private bool useBrushes;

        /// <summary>
        /// One point per value, filled by init_LinePoints; Execute reads only the Y of each point,
        /// the top of its bar.
        /// </summary>
        private PointF[] linePoints;

        private SolidBrush[] brushes;

        private Configuration.ComplexChartConfiguration chartSettings;

        private CoordinateSystem coordinateSystem;

        #endregion

        #region Constructors

        public BarChart(int Width, int Height, string xMarking, string yMarking, string[] xSigning, double[] Values,
                         SolidBrush[] brushes, Configuration.ComplexChartConfiguration chartSettings)
        {
            yValues = Values;

            this.height = Height;

            this.width = Width;

            this.chartSettings = chartSettings;

            // A brush array whose length differs from the number of values goes through
            // BasicHelpers.InsertMissingBrushes. A null array leaves useBrushes false and brushes
            // null.
            if (brushes != null && brushes.Length != yValues.Length)
            {
                this.useBrushes = true;
                this.brushes = Helpers.BasicHelpers.InsertMissingBrushes(brushes, yValues);
            }
            else if (brushes != null && brushes.Length == yValues.Length)
            {
                this.useBrushes = true;

                this.brushes = brushes;
            }

            bitmap = new Bitmap(width, height);

            graph = Graphics.FromImage(bitmap);

            graph.SmoothingMode = SmoothingMode.AntiAlias;

            // The background rectangle is taken from the Graphics' visible clip bounds.
            rectF = new RectangleF(graph.VisibleClipBounds.Location, graph.VisibleClipBounds.Size);

            graph.FillRectangle(chartSettings.Background, rectF);

            // X positions are 1-based: three values give 1, 2, 3.
            xValues = new double[yValues.Length];

            for (int i = 1; i <= yValues.Length; i++)
            {
                xValues[i - 1] = i;
            }

            //coordinate system, which cares about the markings of the axis 
            if (xSigning == null)
            {
                this.coordinateSystem = new CoordinateSystem(graph, xMarking, yMarking, yValues, chartSettings);
            }
            else
            {
                this.coordinateSystem = new CoordinateSystem(graph, xMarking, yMarking, yValues, xSigning, chartSettings);
            }

            // Gives the coordinate system a reference back to this chart.
            this.coordinateSystem.ParentChart = this;

        }

        public BarChart(int Width, int Height, string xMarking, string yMarking, double[] Values)
            : this(Width, Height, xMarking, yMarking, null, Values, null, new Charting.Configuration.ComplexChartConfiguration())
        {
        }

        public BarChart(int Width, int Height, string xMarking, string yMarking, double[] Values, SolidBrush[] brushes)
            : this(Width, Height, xMarking, yMarking, null, Values, brushes, new Charting.Configuration.ComplexChartConfiguration())
        {
        }

        public BarChart(int Width, int Height, string xMarking, string yMarking, double[] Values, Charting.Configuration.ComplexChartConfiguration chartSettings)
            : this(Width, Height, xMarking, yMarking, null, Values, null, chartSettings)
        {
        }

        public BarChart(int Width, int Height, string xMarking, string yMarking, string[] xSigning, double[] Values)
            : this(Width, Height, xMarking, yMarking, xSigning, Values, null, new Charting.Configuration.ComplexChartConfiguration())
        {
        }

        #endregion

        #region Methods

        public override byte[] Execute()
        {
            MemoryStream BmpStream = null;

            // Runs before SetDimensions, which reads the coordinate system's corner points,
            // NumberOfSteps and GoodStep.
            coordinateSystem.Execute();

            SetDimensions();

            byte[] Values;

            // This local, like the width declared below, hides the inherited field of the same
            // name for the rest of the method.
            Rectangle rectF;

            int colorSwitch = 0;

            // Bars share the axis span evenly, starting at LowerLeftPoint.X: a 400 px span with 4
            // values gives 100 px bars.
            float x = coordinateSystem.LowerLeftPoint.X, width = (coordinateSystem.LowerRightPoint.X - coordinateSystem.LowerLeftPoint.X) / linePoints.Length;

            for (int i = 0; i < linePoints.Length; i++)
            {
                // Each bar runs from its top Y down to LowerRightPoint.Y, and all coordinates are
                // truncated to int.
                rectF = new Rectangle((int)x, (int)linePoints[i].Y, (int)width, (int)(coordinateSystem.LowerRightPoint.Y - linePoints[i].Y));

                if (useBrushes)
                {
                    graph.FillRectangle(this.brushes[i], rectF);
                }
                else
                {
                    // Without brushes the first bar gets OddColor, the second EvenColor, and so
                    // on.
                    if (colorSwitch % 2 == 0)
                    {
                        graph.FillRectangle(chartSettings.OddColor, rectF);
                    }
                    else
                    {
                        graph.FillRectangle(chartSettings.EvenColor, rectF);
                    }
                    colorSwitch++;
                }

                // The outline is drawn after the fill so the fill does not cover it.
                graph.DrawRectangle(chartSettings.DrawingPen, rectF);
                
                x += width;
            }

            BmpStream = new MemoryStream();

            // The whole bitmap is written as BMP, then copied from the rewound stream into a byte
            // array of the stream's length.
            bitmap.Save(BmpStream, ImageFormat.Bmp);

            Values = new byte[BmpStream.Length];

            BmpStream.Seek(0, SeekOrigin.Begin);

            BmpStream.Read(Values, 0, (int)BmpStream.Length);

            BmpStream.Close();

            return Values;
        }

        protected override void SetDimensions()
        {
            this.init_LinePoints(out linePoints);
        }

        private void init_LinePoints(out PointF[] Values)
        {
            Values = new PointF[xValues.Length];

            // verSteps is the axis width in pixels, lineY the axis height.
            double verSteps = coordinateSystem.LowerRightPoint.X - coordinateSystem.LowerLeftPoint.X;

            double lineY = coordinateSystem.LowerLeftPoint.Y - coordinateSystem.UpperLeftPoint.Y;

            for (int i = 0; i < xValues.Length; i++)
            {
                // X is the right edge of bar i. Y rises above LowerLeftPoint.Y by lineY /
                // NumberOfSteps / GoodStep pixels per unit. With lineY 300, 6 steps and a GoodStep
                // of 10 that is 5 px per unit, so a value of 20 sits 100 px above the baseline.
                Values[i] = new PointF((float)(coordinateSystem.LowerLeftPoint.X + (i + 1) * (verSteps / xValues.Length)),
                        (float)(coordinateSystem.LowerLeftPoint.Y - lineY / coordinateSystem.NumberOfSteps / coordinateSystem.GoodStep * yValues[i]));
            }
        }

        #endregion
    }
}
