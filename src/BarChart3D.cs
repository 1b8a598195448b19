/*
 * Renders a bar chart with a pseudo-3D look into a bitmap and returns it as BMP bytes.
 * Construction mirrors the flat bar chart but builds a CoordinateSystem3D. Execute runs that
 * system first, then SetDimensions computes each bar's top Y. drawBarChart then builds three
 * polygons per bar: a front rectangle plus a top face and a right face, both shifted 10 px right
 * and 10 px up. Bars are painted one at a time from left to right, each front in its base brush
 * and the two faces in shades made by RGBHSL.SetBrightness. The bitmap is then serialized.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;

namespace Charting
{
    public class BarChart3D : Chart
    {
        #region Fields

        /// <summary>
        /// Set only when brushes were passed; otherwise the bars alternate OddColor and EvenColor.
        /// </summary>
        private bool useBrushes;

        /// <summary>
        /// One point per value, giving the top of each bar; drawBarChart reads only the Y.
        /// </summary>
        private PointF[] linePoints;

        private SolidBrush[] brushes;

        private Configuration.ComplexChartConfiguration chartSettings;

        private CoordinateSystem3D coordinateSystem;

        #endregion

        #region Constructors

        public BarChart3D(int Width, int Height, string xMarking, string yMarking, string[] xSigning, double[] Values,
                        SolidBrush[] brushes, Configuration.ComplexChartConfiguration chartSettings)
        {
            yValues = Values;

            this.height = Height;

            this.width = Width;

            this.chartSettings = chartSettings;

            bitmap = new Bitmap(width, height);

            graph = Graphics.FromImage(bitmap);

            graph.SmoothingMode = SmoothingMode.AntiAlias;

            rectF = new RectangleF(graph.VisibleClipBounds.Location, graph.VisibleClipBounds.Size);

            graph.FillRectangle(chartSettings.Background, rectF);

            // A brush array of a different length than the values is passed through
            // BasicHelpers.InsertMissingBrushes; a null array leaves useBrushes false.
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

            // X positions are 1-based, one per value.
            xValues = new double[yValues.Length];

            for (int i = 1; i <= yValues.Length; i++)
            {
                xValues[i - 1] = i;
            }

            //coordinate system, which cares about the markings of the axis 
            if (xSigning != null)
            {
                this.coordinateSystem = new CoordinateSystem3D(graph, xMarking, yMarking, yValues, xSigning, chartSettings);
            }
            else
            {
                this.coordinateSystem = new CoordinateSystem3D(graph, xMarking, yMarking, yValues, chartSettings);
            }

            // Gives the coordinate system a reference back to this chart.
            this.coordinateSystem.ParentChart = this;
        }

        public BarChart3D(int Width, int Height, string xMarking, string yMarking, string[] xSigning, double[] Values)
            : this(Width, Height, xMarking, yMarking, xSigning, Values, null, new Charting.Configuration.ComplexChartConfiguration())
        {
        }

        public BarChart3D(int Width, int Height, string xMarking, string yMarking, double[] Values)
            : this(Width, Height, xMarking, yMarking, null, Values, null, new Charting.Configuration.ComplexChartConfiguration())
        {
        }

        public BarChart3D(int Width, int Height, string xMarking, string yMarking, double[] Values, Charting.Configuration.ComplexChartConfiguration chartSettings)
            : this(Width, Height, xMarking, yMarking, null, Values, null, chartSettings)
        {
        }

        #endregion

        #region Methods

        public override byte[] Execute()
        {
            // The order matters: SetDimensions reads the coordinate system's points and step
            // values, and drawBarChart reads the linePoints that SetDimensions fills.
            coordinateSystem.Execute();

            SetDimensions();

            drawBarChart();

            byte[] Values;

            MemoryStream BmpStream = new MemoryStream();

            // The bitmap is written as BMP, then copied from the rewound stream into a byte array
            // of the stream's length.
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

            double verSteps = coordinateSystem.LowerRightPoint.X - coordinateSystem.LowerLeftPoint.X;

            double lineY = coordinateSystem.LowerLeftPoint.Y - coordinateSystem.UpperLeftPoint.Y;

            for (int i = 0; i < xValues.Length; i++)
            {
                // Same mapping as the flat chart: X is the right edge of bar i, and Y lies lineY /
                // NumberOfSteps / GoodStep pixels per unit above the baseline.
                Values[i] = new PointF((float)(coordinateSystem.LowerLeftPoint.X + (i + 1) * (verSteps / xValues.Length)),
                        (float)(coordinateSystem.LowerLeftPoint.Y - lineY / coordinateSystem.NumberOfSteps / coordinateSystem.GoodStep * yValues[i]));
            }
        }

        private void drawBarChart()
        {
            int colorSwitch = 0;

            // Equal bar widths: a 300 px span with 6 values gives 50 px per bar.
            float width = (coordinateSystem.LowerRightPoint.X - coordinateSystem.LowerLeftPoint.X) / linePoints.Length;

            PointF[] frontLine = new PointF[linePoints.Length];

            PointF[] topLine = new PointF[linePoints.Length];

            PointF[] leftLine = new PointF[linePoints.Length];

            // For each bar, three polygons: index 0 is the front, 1 the face over its top edge,
            // and 2 the face along its right edge.
            PointF[][][] barParts = new PointF[linePoints.Length][][];

            PointF downLeft, downRight, upLeft, upRight, realUp, realDown, realUpLeft;

            for (int i = 0; i < linePoints.Length; i++)
            {
                // Bar i spans i * width to (i + 1) * width from LowerLeftPoint.X. Its bottom is at
                // LowerLeftPoint.Y and its top at the bar's Y.
                downLeft = new PointF(coordinateSystem.LowerLeftPoint.X + i * width, coordinateSystem.LowerLeftPoint.Y);

                downRight = new PointF(coordinateSystem.LowerLeftPoint.X + (i + 1) * width, coordinateSystem.LowerLeftPoint.Y);

                upLeft = new PointF(coordinateSystem.LowerLeftPoint.X + i * width, linePoints[i].Y);

                upRight = new PointF(coordinateSystem.LowerLeftPoint.X + (i + 1) * width, linePoints[i].Y);

                // The depth offset is a fixed 10 px right and 10 px up. So the last bar's faces
                // reach 10 px past LowerRightPoint.X, and every top face rises 10 px above its
                // bar.
                realDown = new PointF(downRight.X + 10, downRight.Y - 10);

                realUp = new PointF(upRight.X + 10, upRight.Y - 10);

                realUpLeft = new PointF(upLeft.X + 10, upLeft.Y - 10);

                frontLine = new PointF[] { downLeft, downRight, upRight, upLeft };

				// leftLine holds the parallelogram above the front's top edge: upLeft, upRight and
				// their copies shifted by the depth offset.
				leftLine = new PointF[] { upLeft, realUpLeft, realUp, upRight };
				
                // topLine holds the parallelogram on the front's right edge, from the baseline to
                // the top.
                topLine = new PointF[] { downRight, realDown, realUp, upRight };

                barParts[i] = new PointF[3][];

                barParts[i][0] = frontLine;

                barParts[i][1] = leftLine;
                
                barParts[i][2] = topLine;
            }

            SolidBrush color;

            // Bars are painted in index order, so bar i + 1's front covers whatever part of bar
            // i's right and top faces falls inside it.
            for (int i = 0; i < barParts.Length; i++)
            {
                if (useBrushes)
                {
                    color = this.brushes[i];
                }
                else
                {
                    if (colorSwitch % 2 == 0)
                    {
                        // Without brushes the first bar takes OddColor, the next EvenColor, and so
                        // on.
                        color = chartSettings.OddColor;
                    }
                    else
                    {
                        color = chartSettings.EvenColor;
                    }

                    colorSwitch++;
                }

                graph.FillPolygon(color, barParts[i][0]);

                // Two shade brushes are made per bar from the base color: brightness 0.45 for the
                // top face and 0.5 for the right face. Both are disposed by the using block. The
                // base brush is not disposed here, because it comes from this.brushes or
                // chartSettings.
                using (SolidBrush top = new SolidBrush(Helpers.RGBHSL.SetBrightness(color.Color, 0.45)), side = new SolidBrush(Helpers.RGBHSL.SetBrightness(color.Color, 0.5)))
                {
                    graph.FillPolygon(top, barParts[i][1]);

                    graph.FillPolygon(side, barParts[i][2]);
                }

                // Outlines of all three polygons are drawn with DrawingPen after the fills, so the
                // fills do not hide them.
                graph.DrawPolygon(chartSettings.DrawingPen, barParts[i][0]);

                graph.DrawPolygon(chartSettings.DrawingPen, barParts[i][1]);

                graph.DrawPolygon(chartSettings.DrawingPen, barParts[i][2]);
            }
        }

        #endregion
    }
}
