/*
 * Renders a pie chart with a 3D edge into a square bitmap and returns it as BMP bytes. The
 * constructor stores the raw values, picks or completes the brushes, builds legend strings and
 * paints the background. Execute then has a Legendizer split the bitmap, converts the values to
 * whole-degree sweeps in SetDimensions, draws the lower-half edge layers and the top face onto the
 * returned part, and copies that part back onto the main bitmap before encoding it. These steps
 * share state through fields, so SetDimensions must run before drawPieChart3D, and width, height
 * and diameter must be set before either method draws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Charting.Configuration;
using Charting.Helpers;
using System.Drawing.Drawing2D;


namespace Charting
{
    /// <summary>
    /// class for generating 3D piecharts, not based on Bar Parentclass  
    /// <see cref="Charting.BarChartFactory"/> because of a different drawing behaviour
    /// drawing mode PATHLINE works better than PATH, because of better configuration 
    /// options
    /// </summary>
    public class PieChart3D : Chart
    {

        /// <summary>
        /// Thickness of the 3D edge in pixels, fixed at a tenth of the constructor width. It also
        /// reduces the diameter and the pie's height.
        /// </summary>
        private int depth;
        private int diameter;
        private ChartConfiguration chartSettings;
        private Rectangle rect;

        /// <summary>
        /// Whole-degree sweep for each slice, filled by SetDimensions from tempValues.
        /// </summary>
        private int[] Values;
        private string[] Legend;
        /// <summary>
        /// Raw values as passed in; only these are summed and scaled.
        /// </summary>
        private double[] tempValues;

        private SolidBrush[] brushes;
       


        #region Constructors


        /// <summary>
        /// Constructor for PieCharts 
        /// </summary>
        /// <param name="Width">Width of PieChart</param>
        /// <param name="Values">Values to draw</param>
        /// <param name="Legend">Legends, for all values, otherwise value itself is drawn</param>
        /// <param name="brushes">Brushes for all values, for not set ones default brush is used</param>    
        /// <param name="chartSettings">More settings, see <see cref="Charting.Configuration"/></param>
        public PieChart3D(int Width, double[] Values, string[] Legend, SolidBrush[] brushes, ChartConfiguration chartSettings)
        {


            width = Width;
            // Example: a width of 400 gives a depth of 40.
            depth = width / 10;

            this.tempValues = Values;

            this.chartSettings = chartSettings;
            bitmap = new Bitmap(width, width);
            graph = Graphics.FromImage(bitmap);
            

            RectangleF rect = new RectangleF(graph.VisibleClipBounds.Location, graph.VisibleClipBounds.Size);
            graph.FillRectangle(this.chartSettings.Background, rect);
            // With no brushes given, setBrushes builds the palette and also sets the static cycle
            // length that GetBrush reads.
            if (brushes == null)
            {
                this.brushes = new SolidBrush[Values.Length];
                this.brushes = BasicHelpers.setBrushes(tempValues);
            }
            else
            {
                // A brush array of another length is stretched or cut to one brush per value by
                // cycling. One of matching length is kept as the same array, not a copy.
                if (brushes.Length != Values.Length && brushes != null)
                {
                    this.brushes = BasicHelpers.InsertMissingBrushes(brushes, Values);
                }
                else
                {
                    this.brushes = brushes;
                }
            }

            // With one name per value, labels read "name (value)"; otherwise the values alone
            // serve as labels.
            if (Legend != null && (Legend.Length == Values.Length))
            {
                this.Legend =BasicHelpers.generateLegendWithParenthesis(Legend, tempValues);
            }
            else
            {
                this.Legend = BasicHelpers.generateLegend(Values, "");
            }
        }

        /// <summary>
        /// <see cref="Charting.PieChart3D.PieChart3D"/> 
        /// </summary>    
        public PieChart3D(int Width, double[] Values, string[] Legend, SolidBrush[] brushes)
            : this(Width, Values, Legend, brushes,new ChartConfiguration())
        { }
        /// <summary>
        /// <see cref="Charting.PieChart3D.PieChart3D"/> 
        /// </summary>  
        public PieChart3D(int Width, double[] Values, string[] Legend)
            : this(Width, Values, Legend, null,new ChartConfiguration())
        { }
        /// <summary>
        /// <see cref="Charting.PieChart3D.PieChart3D"/> 
        /// </summary> 
        public PieChart3D(int Width, double[] Values)
            : this(Width, Values, null, null, new ChartConfiguration())

        { }
        /// <summary>
        /// <see cref="Charting.PieChart3D.PieChart3D"/> 
        /// </summary>   
        /// 
        public PieChart3D(int Width, double[] Values, ChartConfiguration chartSettings)
            : this(Width, Values, null, null, chartSettings)
        { }

        /// <summary>
        /// <see cref="Charting.PieChart3D.PieChart3D"/> 
        /// </summary>   
        public PieChart3D(int Width, double[] Values, SolidBrush[] brushes, ChartConfiguration chartSettings)
            : this(Width, Values, null, brushes, chartSettings)
        { }



        #endregion

        public override byte[] Execute()
        {
            splitAndMergeBitmap();

            #region Sending


            // Save leaves the stream at its end, so the read below seeks back to zero first.
            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Bmp);
            // After this the instance holds no usable bitmap, so each object renders once.
            bitmap.Dispose();

            byte[] ByteBmp = new byte[ms.Length];
            ms.Seek(0x0, SeekOrigin.Begin);
            ms.Read(ByteBmp, 0x0, (int)ms.Length);
            ms.Close();

            return ByteBmp;

            #endregion

        }


        #region Chart pure methods

        /// <summary>
        /// Lets the Legendizer split the canvas, draws the pie on the part it returns, then paints
        /// that part at the top-left corner of the main bitmap.
        /// </summary>
        private void splitAndMergeBitmap()
        {
            
            Bitmap sideBar;
            Legendizer legend = new Legendizer(Legend, brushes, chartSettings);

           
            sideBar=legend.SplitUpBitmap(ref bitmap);
            // From here on, width and height describe the part the pie is drawn on, while depth
            // still comes from the original width. Example: depth 40 and a part 300 wide give a
            // diameter of 300 - 60 = 240.
            this.width = sideBar.Width;
            height = sideBar.Height;

            #region Piechart

            // Each Graphics is disposed before the next one is opened on another bitmap.
            graph.Dispose();
            graph = Graphics.FromImage(sideBar);
            graph.SmoothingMode = SmoothingMode.AntiAlias;
            diameter = width - (int)(1.5 * depth);

            SetDimensions();
            drawPieChart3D(Values);

            #endregion
            #region Merge
            
            graph.Dispose();
            graph = Graphics.FromImage(bitmap);
            graph.DrawImage(sideBar, 0f, 0f);
            graph.Dispose();
            sideBar.Dispose();
            #endregion


        }


        #region PieChart3D

        /// <summary>
        /// Method recalculates the values into degrees of the piechart
        /// </summary>
        protected override void SetDimensions()
        {
            int[] helper;

            double max = 0;
            double count = 0;

            int restangle = 0;
            int index = 0;

            restangle = 0;

            double val;

            foreach (double s in tempValues)
            {
                val = (double)s;
                count += val;
          
            }

            // Degrees per unit of value. For seven equal values this is 360/7, about 51.43.
            max = 360 / count;

            helper = new int[tempValues.Length];

            count = 0;

            //each Value is calced to the new Values (no change for BarChart),...
            for (int i = 0; i < tempValues.Length; i++)
            {
                // Truncation drops the fractions: seven equal values each get 51, totalling 357.
                helper[i] = (int)(max * tempValues[i]);
                count += helper[i];
            }

            //...to fit into an unit circle of 360 degree
            restangle = 360 - (int)count;

            //every rest value is added to the max value,...
            if (restangle > 0)
            {
                // Finds the first largest slice, because the strict comparison keeps the earlier
                // index on ties. In the seven-value example, slice 0 grows to 54.
                count = 0;
                for (int i = 0; i < helper.Length; i++)
                {
                    if (count < helper[i])
                    {
                        index = i;
                        count = helper[i];
                    }
                }

                //...might get to more than 360°  but does not matter because of visual
                //behaviour
                helper[index] = helper[index] + restangle;
            }

            Values = new int[helper.Length];

            Values = helper;
        }
        /// <summary>
        /// Draws the edge under the lower half, then the top face. The parameter is the same array
        /// as the field Values, and both it and brushes are rotated in place along the way.
        /// </summary>
        private void drawPieChart3D(int[] Values)
        {
            int swA = 0;
            int sweA = 0;

            int[] tempVal = new int[Values.Length];
            int j;

            //for adjusting the colors of the 3d görndl
            for (j = 0; j < Values.Length; j++)
            {
                // swA becomes slice j's start angle. GDI+ angles run clockwise from the positive
                // x-axis, so starts from 0 to 180 lie on the lower front half where the edge
                // shows, and other slices keep a zero sweep. Example: sweeps of 120, 120, 120 give
                // 120, 120, 0.
                swA += sweA;
                sweA = Values[j];
                if (swA >= 0 && swA <= 180)
                {
                    tempVal[j] = Values[j];
                }
            }

            zeroToOneEighty(tempVal);

            swA = 0;
            sweA = 0;


            // The rectangle is centered horizontally and made about two thirds as tall as it is
            // wide, minus depth, so the pie looks tilted. With width 300, height 300, depth 40 and
            // diameter 240, it sits at (30, 70) and measures 240 by 120.
            rect = new Rectangle(
                                (width - diameter) / 2,
                                ((height - diameter / 2) - depth) / 2,
                                (diameter),                                 //width of the shadow,
                                2 * diameter / 3 - depth                    //height of the "pie"
                            );


            int pos = 0;
            int temp = 0;
            int sum = 0;
            System.Collections.ArrayList valuesOrdered = new System.Collections.ArrayList();
            System.Collections.ArrayList brushesOrdered = new System.Collections.ArrayList();

            //richtige Farben zuweisen, wenn cut
            for (int i = 0; i < this.Values.Length; i++)
            {
                // Looks for slice i+1, the one covering 270 degrees (straight up), and starts
                // drawing from whichever of its boundaries lies nearer 270; sum is where that
                // slice starts and temp where it ends. If no slice crosses, as when the first
                // slice is 270 or more, pos and swA stay 0.
                sum += Values[i];
                if (i != Values.Length - 1)
                {
                    temp = sum + Values[i + 1];
                }
                if (sum < 270 && temp >= 270)
                {
                    // Example with sweeps 120, 120, 120: at i = 1, sum is 240 and temp is 360. 270
                    // - 240 is nearer, so pos = 2 and swA = 240. Ending on the last slice wraps
                    // pos back to 0.
                    if (temp - 270 < 270 - sum)
                    {
                        if (i + 2 <= Values.Length - 1)
                        {
                            pos = i + 2;
                        }
                        else
                        {
                            pos = 0;
                        }

                        swA = temp;

                    }
                    else
                    {
                        if (i + 1 <= Values.Length - 1)
                        {
                            pos = i + 1;
                        }
                        else
                        {
                            pos = i;
                        }
                        swA = sum;
                    }
                    break;
                }
            }
            // Rotates slices and brushes together so drawing begins at pos. Each slice keeps its
            // color, and because swA is its original start, its angle too; only the painting order
            // changes.
            valuesOrdered.Add(Values[pos]);
            brushesOrdered.Add(brushes[pos]);


            if (pos != Values.Length - 1)
            {
                for (int i = pos + 1; i < Values.Length; i++)
                {
                    brushesOrdered.Add(brushes[i]);
                    valuesOrdered.Add(Values[i]);
                }
            }
            for (int i = 0; i < pos; i++)
            {
                brushesOrdered.Add(brushes[i]);
                valuesOrdered.Add(Values[i]);
            }


            valuesOrdered.CopyTo(Values);

            // Copies back into the brushes field, which is the caller's own array when one of
            // matching length was passed in.
            brushesOrdered.CopyTo(brushes);

            for (int i = 0; i < Values.Length; i++)
            {
                sweA = Values[i];
                // The gray rim is one pixel wider than the configured pen, and the fill painted
                // after it covers the inner half of the stroke.
                using (Pen rim = new Pen(Color.Gray, chartSettings.DrawingPen.Width + 1))
                {
                    graph.DrawPie(
                                rim,
                                rect,
                                swA,                                                                    //startAngle,
                                sweA);                                                                //sweepAngle//value proportions
                }

                graph.FillPie(brushes[i], rect, swA, sweA);
                // Angles past 360 wrap around, so the rotation needs no modulo.
                swA += sweA;
            }
        }


        /// <summary>
        /// Paints the edge layer by layer, from depth pixels down up to the top. Painting the
        /// deepest layer first lets each higher layer cover the one below it. Lower layers fill the
        /// kept sweeps, shifted down, using the slice color passed through RGBHSL.SetBrightness
        /// with 0.45; the final layer at offset zero uses the plain brushes. The kept sweeps form a
        /// prefix because start angles only grow, so accumulating from 0 reproduces their real
        /// start angles. This method uses the brushes before drawPieChart3D rotates them.
        /// </summary>
        private void zeroToOneEighty(int[] degrees)
        {
            for (int depthshadow = depth; depthshadow >= 0; depthshadow--)
            {
                int swA = 0;

                if (depthshadow == 0)
                {
                    for (int i = 0; i < degrees.Length; i++)
                    {
                        if (degrees[i] != 0)
                        {
                            rect = new Rectangle(
                                                (width - diameter) / 2,
                                                ((height - diameter / 2) - depth) / 2 + depthshadow,
                                                (diameter),                                 //width of the shadow,
                                                2 * diameter / 3 - depth                    //height of the "pie"
                                            );
                            graph.FillPie(brushes[i], rect, swA, degrees[i]);

                        }
                        else
                        {
                            rect = new Rectangle(
                                                (width - diameter) / 2,
                                                ((height - diameter / 2) - depth) / 2 + depthshadow,
                                                (diameter),                                 //width of the shadow,
                                                2 * diameter / 3 - depth                    //height of the "pie"
                                            );
                            graph.DrawPie(chartSettings.DrawingPen, rect, swA, degrees[i]);

                        }
                        swA += degrees[i];

                    }
                }
                else
                {
                    for (int i = 0; i < degrees.Length; i++)
                    {

                        if (degrees[i] != 0)
                        {
                            rect = new Rectangle(
                                                (width - diameter) / 2,
                                                ((height - diameter / 2) - depth) / 2 + depthshadow,
                                                (diameter),                                 //width of the shadow,
                                                2 * diameter / 3 - depth                    //height of the "pie"
                                            );
                            using (SolidBrush shade = new SolidBrush(RGBHSL.SetBrightness(brushes[i].Color, 0.45)))
                            {
                                graph.FillPie(shade, rect, swA, degrees[i]);
                            }
                        }
                        swA += degrees[i];
                    }
                }

            }
        }

        #endregion
        #endregion
    }
}
