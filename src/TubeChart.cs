/*
 * Draws values as consecutive segments of one horizontal tube, each segment's length proportional
 * to its value, alongside a legend built by Legendizer. The constructor settles legend text and
 * brushes through BasicHelpers, sets the height to 30 % of the width and fills the background.
 * Execute gives the bitmap to Legendizer, which returns a second bitmap. SetDimensions draws the
 * tube on that bitmap, the result is copied onto the chart bitmap's origin, and the whole image is
 * encoded as BMP bytes.
 */
using System;
using Charting.Configuration;

namespace Charting
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using Helpers;

    public class TubeChart : Chart
    {
        #region attributes
        private ChartConfiguration chartSettings;
        private float xSpace = 5; // 5 units left and right
        /// <summary>
        /// ySpace is the margin above and below the tube.
        /// </summary>
        private float ySpace = 10;

        private float tubeLength;
        private float horizontalRadius;
        private float verticalRadius;

        private string[] Legend;
        private double[] Values;
        /// <summary>
        /// This is the 1-based position of the highlighted value, compared with the loop index in
        /// SetDimensions; -1 matches none.
        /// </summary>
        private int selectedElement = -1;

        private string appendix;

        private SolidBrush[] brushes;

        /// <summary>
        /// SetDimensions fills one box per value: right x, top, left x, bottom, in whole pixels.
        /// </summary>
        public int[][] imageMap;
        public bool showLegend;
        #endregion

        #region constructors

        public TubeChart(int Width,
            string[] Legend,
            int selectedElement,
            string Appendix,
            SolidBrush[] brushes,
            double[] Values, ChartConfiguration chartSettings)
        {
            this.Values = Values;
            this.width = Width;
            // Height follows width, so width 500 gives height 150.
            this.height = (int)Math.Floor(width * 0.3);
            this.chartSettings = chartSettings;

            this.appendix = Appendix;

            if (selectedElement != -1)
            {
                this.selectedElement = selectedElement;
            }

            // Names are used only when there is exactly one per value; otherwise the legend is
            // generated from the values and the appendix.
            if (Legend != null && Legend.Length == Values.Length)
            {
                this.Legend = BasicHelpers.generateLegendWithParenthesis(Legend, Values);
            }
            else
            {
                this.Legend = BasicHelpers.generateLegend(this.Values, appendix);
            }

            // Brushes are generated when none are given, completed by a helper when their count
            // differs from the values, and used as given otherwise.
            if (brushes == null)
            {
                this.brushes = BasicHelpers.setBrushes(this.Values);
            }
            else if (brushes.Length != Values.Length)
            {
                this.brushes = BasicHelpers.InsertMissingBrushes(brushes, this.Values);
            }
            else
            {
                this.brushes = brushes;
            }

            bitmap = new Bitmap(Width, this.height);
            graph = Graphics.FromImage(bitmap);
            graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            rectF = new RectangleF(graph.VisibleClipBounds.Location, graph.VisibleClipBounds.Size);
            graph.FillRectangle((System.Drawing.Brush)chartSettings.Background, rectF);
        }

        public TubeChart(int Width, double[] Values, ChartConfiguration chartSettings)
            : this(Width, null, -1, null, null, Values, chartSettings)
        {
        }

        public TubeChart(int Width,
            string[] Legend,
            string Appendix,
            SolidBrush[] brushes,
            double[] Values, ChartConfiguration chartSettings)
            : this(Width, Legend, -1, Appendix, brushes, Values, chartSettings)
        {
        }

        public TubeChart(int Width,
            string[] Legend,
            double[] Values, ChartConfiguration chartSettings)
            : this(Width, Legend, -1, null, null, Values, chartSettings)
        {
        }

        public TubeChart(int Width,
            string[] Legend,
            string Appendix,
            double[] Values, ChartConfiguration chartSettings)
            : this(Width, Legend, -1, Appendix, null, Values, chartSettings)
        {
        }

        public TubeChart(int Width,
            string[] Legend,
            SolidBrush[] brushes,
            double[] Values, ChartConfiguration chartSettings)
            : this(Width, Legend, -1, null, brushes, Values, chartSettings)
        {
        }
        #endregion

        #region methods	

        public override byte[] Execute()
        {
            splitAndMergeBitmap();   // YOU MUST USE THIS BEFORE ANY OTHER OPERATION!

            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Bmp);
            // The bitmap is disposed right after saving, so Execute can run only once per
            // instance.
            this.bitmap.Dispose();

            byte[] Image = new byte[ms.Length];
            ms.Seek(0, System.IO.SeekOrigin.Begin);
            ms.Read(Image, 0, (int)ms.Length);
            ms.Close();
            return Image;
        }
        #endregion

        #region private methods
        private void splitAndMergeBitmap()
        {
            Legendizer legendizer = new Legendizer(Legend, brushes, chartSettings);

            // The chart bitmap is passed by reference and may be replaced, and the returned bitmap
            // becomes the tube's drawing area.
            Bitmap LegendBitmap = legendizer.SplitUpBitmap(ref bitmap);

            // width and height now describe the returned bitmap, so the radii and tube length
            // computed later fit it.
            this.width = LegendBitmap.Width;
            this.height = LegendBitmap.Height;

            this.graph.Dispose();
            // The shared graph field is pointed at the returned bitmap so SetDimensions draws
            // there.
            this.graph = Graphics.FromImage(LegendBitmap);
            graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            SetDimensions();

            graph.Dispose();
            // The finished drawing is copied onto the chart bitmap at its top-left corner.
            graph = Graphics.FromImage(bitmap);
            graph.DrawImage(LegendBitmap, 0f, 0f);
            graph.Dispose();

            LegendBitmap.Dispose();
        }

        protected override void SetDimensions()
        {
            getRadii(out this.horizontalRadius, out this.verticalRadius);

            float tubeHeight;
            float tubeLeft;
            float firstLineRight;

            double summarizedValues = GetSummarizedValues();

            this.tubeLength = getTubeLength();

            // factor converts a value to pixels, so a 457.5 px tube with values {2, 3} gives 91.5
            // px per unit.
            double factor = this.tubeLength / summarizedValues;

            tubeLeft = xSpace;
            firstLineRight = (tubeLeft + tubeLength);
            float top = ySpace;
            imageMap = new int[Values.Length][];
            // Segments are drawn from the last value to the first, right to left, each starting
            // where the previous one ended.
            for (int index = this.Values.Length; index > 0; index--)
            {
                // The selected segment is full height. Every other segment is two thirds of it and
                // moved down by a third of the radius, so all segments share the centre line
                // ySpace + verticalRadius.
                if (index == selectedElement)
                {
                    tubeHeight = this.verticalRadius;
                    this.horizontalRadius = horizontalRadius;
                    top = ySpace;
                }
                else
                {
                    tubeHeight = this.verticalRadius - this.verticalRadius / 3;
                    this.horizontalRadius = horizontalRadius;
                    top = ySpace + (verticalRadius - tubeHeight);
                }

                if (index >= 1)
                {
                    tubeLeft = firstLineRight - (float)(this.Values[index - 1] * factor);
                }
                else
                {
                    tubeLeft = xSpace;
                }

                // Ellipses are stamped one pixel apart from right to left, each fill covering most
                // of the previous one. The rightmost is only outlined, the inner ones take the
                // value's brush, and the leftmost is filled gray and outlined. A segment that
                // truncates to a single column gets only the outline.
                for (int i = (int)firstLineRight; i >= (int)tubeLeft; i--)
                {
                    RectangleF tmpEllipse = new RectangleF(i, top, 2 * horizontalRadius, 2 * tubeHeight);

                    if (i == (int)firstLineRight)
                    {
                        if (index != 0)
                        {
                            // index - 1 turns the 1-based loop index into the value's array
                            // position.
                            imageMap[index - 1] = new int[] { (int)firstLineRight, (int)top, (int)tubeLeft, (int)(top + 2 * tubeHeight) };
                            graph.DrawEllipse(chartSettings.DrawingPen, tmpEllipse);
                        }
                    }
                    else if (i == (int)tubeLeft)
                    {
                        graph.FillEllipse(Brushes.Gray, tmpEllipse);
                        graph.DrawEllipse(chartSettings.DrawingPen, tmpEllipse);
                    }
                    else
                    {
                        if (index != 0)
                        {
                            graph.FillEllipse(this.brushes[index - 1], tmpEllipse);
                        }
                    }
                }
                // The top and bottom edges run between ellipse centres, which is why
                // horizontalRadius is added to both ends.
                graph.DrawLine(chartSettings.DrawingPen, firstLineRight + horizontalRadius, top, tubeLeft + horizontalRadius, top);
                graph.DrawLine(chartSettings.DrawingPen, firstLineRight + horizontalRadius, top + 2 * tubeHeight, tubeLeft + horizontalRadius, top + 2 * tubeHeight);
                if (index > 0)
                {
                    // The right edge moves to this segment's left edge, ready for the next,
                    // earlier value.
                    firstLineRight = firstLineRight - (float)(this.Values[index - 1] * factor);
                }
            }
        }

        private void getRadii(out float horizontalRadius, out float verticalRadius)
        {
            // For example, height 150 gives verticalRadius (150 - 20) / 2 = 65 and
            // horizontalRadius 16.25; getTubeLength reads the latter, so this must run first.
            verticalRadius = (float)((height - (2 * this.ySpace)) / (2));
            horizontalRadius = verticalRadius / (4);
        }

        private float getTubeLength()
        {
            // Leaves xSpace on both sides plus the width of the end ellipse, so width 500 gives
            // 500 - 10 - 32.5 = 457.5.
            return (width - (2 * this.xSpace) - (2 * horizontalRadius));
        }

        private double GetSummarizedValues()
        {
            double summarized = 0;
            double value;

            foreach (double y in this.Values)
            {
                value = (double)y;
                summarized = summarized + value;
            }

            return summarized;
        }
        #endregion
    }
}
