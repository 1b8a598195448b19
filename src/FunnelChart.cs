/*
 * Draws a funnel chart with a side shadow into a bitmap and returns it as BMP bytes. The
 * constructor stores the values and paints the background. It also prepares brushes and legend
 * strings, falling back to BasicHelpers when either is missing or the wrong length; null values
 * produce only a 1 x 1 bitmap. Execute may swap in alternating colors, then builds a Legendizer
 * and hands the bitmap to its SplitUpBitmap. The funnel is drawn onto the bitmap that call
 * returns, and that bitmap is copied back onto the base bitmap at 0,0. Geometry comes from
 * initPoints (outer triangle), setFunnelParts (pixels per unit), initPolygonPoints (segments
 * stacked up from the tip) and interceptTheorems (half-width at a given height).
 */
using System;

using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;

using Charting.Configuration;

namespace Charting
{
	/// <summary>
	/// Erbt von Diagram, zeichnet ein Funnel-Diagram
	/// </summary>
	public class FunnelChart: Chart
	{       
        #region Fields
        
        /// <summary>
        /// Pixels per unit of value, set by setFunnelParts.
        /// </summary>
        float mult;
        
        /// <summary>
        /// The shadow repeats the funnel's right side shifted by these offsets, 10 px right and 10
        /// px down.
        /// </summary>
        float shadowWidth = 10;
        
        float shadowDepth = 10;
        
        /// <summary>
        /// Vertical pixel distance from the tip to the top edge, set by initPoints.
        /// </summary>
        float funnelHeight;
        
        /// <summary>
        /// Length of the funnel's left edge, set by initPoints; together with funnelHeight it gives
        /// the scale used in interceptTheorems.
        /// </summary>
        float funnelDiagonal;
        
        float oldTempDiagonal;

        private string appendix;
        
        private string[] legend;
        
        private double[] values;
        
        private bool isAlternating;
        /// <summary>
        /// Spacing is on by default, leaving Space pixels between segments.
        /// </summary>
        private bool isSpacing = true;
        
        /// <summary>
        /// Zero means unset; the Space getter turns it into 10.
        /// </summary>
        private int space;
        
        private SolidBrush[] brushes;
        
        private PointF lowerPoint;
        private PointF upperLeftPoint;
        private PointF upperRightPoint;
        private PointF lowerShadowPoint;
        private PointF upperShadowPoint;
        /// <summary>
        /// Built in Execute from the legend strings and the final brushes.
        /// </summary>
        private Helpers.Legendizer legendizer;
        
        private Charting.Configuration.ComplexChartConfiguration chartSettings;
        #endregion

        #region Properties

        /// <summary>
        /// Read only in Execute, so it has to be set before that call.
        /// </summary>
        public bool Alternating
        {
        	get{return isAlternating;}
        	set{isAlternating = value;}
        }
        
        /// <summary>
        /// Read while the polygons are built during Execute, so it has to be set before that call.
        /// </summary>
        public bool Spacing
        {
        	get{return isSpacing;}
        	set{isSpacing = value;}
        }
        
        public int Space
        {
        	get
        	{
        		// A stored 0 becomes 10 on read, and the getter writes it back to the field, so 0
        		// cannot act as a spacing value.
        		if(space == 0)
        		{
        			space = 10;
        		}
        		return space;
        	}
        	set{space = value;}
        }
		
        #endregion

        #region Konstruktoren
        
        public FunnelChart(int Width, int Height, double[] Values, string[] Legend, string Appendix, SolidBrush[] brushes, Charting.Configuration.ComplexChartConfiguration chartSettings)
		{
            // With null values only a 1 x 1 bitmap is created. graph, brushes, legend and
            // chartSettings stay unset, and Execute skips all drawing.
            if(Values != null)
            {
	            height = Height;
	            
	            width = Width;
                
	            values = Values;
	
	            appendix = Appendix;
	
	            this.chartSettings = chartSettings;
	
	            bitmap = new Bitmap(width, height);
	            
	            graph = Graphics.FromImage(bitmap);
	            
	            graph.SmoothingMode = SmoothingMode.AntiAlias;
	            
	            graph.FillRectangle(chartSettings.Background, 0, 0, width, height);
	
	            //create matching colors if no colors were given
	            if (brushes == null || brushes.Length != Values.Length)
	            {
	                // Brushes are generated from the values whenever none are given or their count
	                // does not match the number of values.
	                this.brushes = Helpers.BasicHelpers.setBrushes(values);
	            }
	            else
	            {
	                this.brushes = brushes;
	            }
	
	            // The given labels are used only when there is exactly one per value.
	            if (Legend == null || Legend.Length != Values.Length)
	            { 
	                //create legend with percentage as information
	                this.legend = Helpers.BasicHelpers.generateLegend(values, appendix);
	            }
	            else
	            { 
	                //create legend with given labels and percentage
	                this.legend = Helpers.BasicHelpers.generateLegendWithParenthesis(Legend, values);
	            }
            }
            else
            {
            	bitmap = new Bitmap(1, 1);
            }
		}

        public FunnelChart(int Width, int Height, double[] Values, string Appendix, Charting.Configuration.ComplexChartConfiguration chartSettings)
            : this(Width, Height, Values, null, Appendix, null, chartSettings)
        {
        }
        
        public FunnelChart(int Width, int Height, double[] Values, string Appendix)
            : this(Width, Height, Values, null, Appendix, null, new Charting.Configuration.ComplexChartConfiguration())
        {
        }
        
        public FunnelChart(int Width, int Height, double[] Values)
            : this(Width, Height, Values, null, "", null, new Charting.Configuration.ComplexChartConfiguration())
        {
        }
		
		public FunnelChart(int Width, int Height, double[] Values, string[] Legend, SolidBrush[] brushes, Charting.Configuration.ComplexChartConfiguration chartSettings)
            : this(Width, Height, Values, Legend, "", brushes, chartSettings)
        {
        }
        
        public FunnelChart(int Width, int Height, double[] Values, string[] Legend)
            : this(Width, Height, Values, Legend, "", null, new Charting.Configuration.ComplexChartConfiguration())
        {
        }

        public FunnelChart(int Width, int Height, double[] Values, string[] Legend, SolidBrush[] brushes)
            : this(Width, Height, Values, Legend, "", brushes, new Charting.Configuration.ComplexChartConfiguration()) 
        {
		}
        
		#endregion
        
        #region Methods

        public override byte[] Execute()
        {
            if(values != null)
            {
	            // An alternating funnel fills its segments and its legend with EvenColor from index 0,
	            // which is the reverse of the bar charts, and OddColor after it.
	            if (isAlternating)
	            {
	                this.brushes = new SolidBrush[values.Length];
	                for (int i = 0; i < values.Length; i++)
	                {
	                    this.brushes[i] = (i % 2 == 0) ? chartSettings.EvenColor : chartSettings.OddColor;
	                }
	            }

	            //initialize legendizer object
	            this.legendizer = new Helpers.Legendizer(legend, brushes, chartSettings);
	
	            //create the diagram with the legend
	            splitAndMergeBitmap();
            }
            
            byte[] retVal;

            MemoryStream stream = new MemoryStream();
            
            // The bitmap is saved as BMP and then disposed, so an instance renders only once. The
            // bytes are copied from the rewound stream.
            bitmap.Save(stream, ImageFormat.Bmp);
            
            bitmap.Dispose();
            
            retVal = new byte[stream.Length];
            
            stream.Seek(0, SeekOrigin.Begin);

            stream.Read(retVal, 0, (int)stream.Length);

            stream.Close();

            return retVal;
        }

        private void splitAndMergeBitmap()
        {
            // SplitUpBitmap returns the bitmap the funnel is drawn on; the ref parameter lets the
            // call replace base.bitmap as well.
            Bitmap leg = legendizer.SplitUpBitmap(ref base.bitmap);

            // Width and height must take leg's size before SetDimensions, because initPoints lays
            // out the funnel from them.
            base.width = leg.Width;
			base.height = leg.Height;

			// The Graphics made in the constructor is disposed and a new one is opened on leg, so
			// SetDimensions draws onto leg.
			base.graph.Dispose();
			base.graph = Graphics.FromImage(leg);
			SetDimensions();

			// leg is then copied onto base.bitmap at 0,0. Afterwards graph is disposed and leg
			// released, so no further drawing can be done on this instance.
			base.graph.Dispose();
			base.graph = Graphics.FromImage(base.bitmap);		
            base.graph.DrawImage(leg, 0, 0);
			base.graph.Dispose();
			
			leg.Dispose();
        }

        protected override void SetDimensions()
        {
            this.initPoints();

            PointF[][] funnelPoints, shadowPoints;

            this.setFunnelParts(out funnelPoints, out shadowPoints);

            for (int i = 0; i < values.Length; i++)
            {
                // For each segment: fill it, fill its shadow face in the segment color at
                // brightness 0.2, then outline both with BorderColor.
                graph.FillPolygon(brushes[i], funnelPoints[i]);
                // The shadow brush is created per segment and disposed here; the segment brushes
                // are not.
                using (SolidBrush shadow = new SolidBrush(Helpers.RGBHSL.SetBrightness(brushes[i].Color, 0.2)))
                {
                    graph.FillPolygon(shadow, shadowPoints[i]);
                }

                graph.DrawPolygon(chartSettings.BorderColor, funnelPoints[i]);
                graph.DrawPolygon(chartSettings.BorderColor, shadowPoints[i]);
            }

            //define the border line
            graph.DrawLine(chartSettings.BorderColor, this.lowerPoint, this.upperRightPoint);
            // Together with the line above, these trace the outer outline: both funnel sides, the
            // shadow's slanted edge, and the connectors at the tip and at the top-right corner.
            graph.DrawLine(chartSettings.BorderColor, this.lowerPoint, this.upperLeftPoint);
            graph.DrawLine(chartSettings.BorderColor, this.lowerShadowPoint, this.upperShadowPoint);
            graph.DrawLine(chartSettings.BorderColor, this.lowerShadowPoint, this.lowerPoint);
            graph.DrawLine(chartSettings.BorderColor, this.upperShadowPoint, upperRightPoint);
        }
        
        private void setFunnelParts(out PointF[][] funnelPoints, out PointF[][] shadowPoints)
        {
            //needed to calculate the multiplocator 
            float sum = 0;
            
            float tmp;
            
            // The values are summed as floats to get the total height in units.
            foreach (double d in values)
            {
                tmp = (float)d;
                
                sum = sum + tmp;
            }

            if (isSpacing)
            {
                // With spacing, the n - 1 gaps are taken from the height first. With funnelHeight
                // 280, Space 10 and three values summing to 50, mult is (280 - 20) / 50 = 5.2 px
                // per unit.
                mult = (float)(funnelHeight - ((values.Length - 1) * this.Space)) / sum;
            }
            else
            {
                // Without spacing, the values fill the full height.
                mult = (float)funnelHeight / sum;
            }

            this.initPolygonPoints(mult, out funnelPoints, out shadowPoints);
        }

        private void initPoints()
        {
            float border = 5;

            // The tip is centered under the top edge, leaving room for the shadow. With width 200
            // and height 300, lowerPoint is (95, 285), upperLeftPoint (5, 5) and upperRightPoint
            // (185, 5), so each half of the top edge is 90 px wide.
            lowerPoint = new PointF((float)(width - this.shadowWidth) / 2, (float)height - this.shadowDepth - border);
            upperLeftPoint = new PointF(border, border);
            upperRightPoint = new PointF(width - this.shadowWidth - border, border);
            lowerShadowPoint = new PointF(lowerPoint.X + this.shadowWidth, lowerPoint.Y + this.shadowDepth);
            upperShadowPoint = new PointF(upperRightPoint.X + this.shadowWidth, upperRightPoint.Y + this.shadowDepth);

            // For the same example, funnelHeight is 280 and funnelDiagonal is sqrt(280² + 90²) ≈
            // 294.1.
            funnelHeight = (float)(lowerPoint.Y - upperLeftPoint.Y);
            funnelDiagonal = (float)Math.Sqrt((double)((lowerPoint.Y - upperLeftPoint.Y) * (lowerPoint.Y - upperLeftPoint.Y) +
                                	     (lowerPoint.X - upperLeftPoint.X) * (lowerPoint.X - upperLeftPoint.X)));
        }

        private void initPolygonPoints(float mult, out PointF[][] funnelPoints, out PointF[][] shadowPoints)
        {
            funnelPoints = new PointF[values.Length][];
            
            shadowPoints = new PointF[values.Length][];
            
            float tempHeight, tempWidth;
            
            PointF tempUpperLeftPoint = new PointF(), tempUpperRightPoint = new PointF(), tempLowerShadowPoint = new PointF();
            
            // tempHeight accumulates from the tip, so values[0] is the lowest segment and each
            // later value sits above the one before it.
            tempHeight = 0;

            for (int i = 0; i < values.Length; i++)
            {
                tempHeight = tempHeight + mult * (float)values[i];

                if (i == 0)
                {
                    // The first segment is a triangle with the tip as its apex. Its shadow is the
                    // quad from the tip to the right corner, plus the shifted copies of both
                    // points.
                    funnelPoints[i] = new PointF[3];
                    
                    shadowPoints[i] = new PointF[4];

                    //calculate diagonal
                    tempWidth = interceptTheorems(tempHeight);

                    funnelPoints[i][0] = this.lowerPoint;
                    funnelPoints[i][1] = new PointF(this.lowerPoint.X - tempWidth, this.lowerPoint.Y - tempHeight);
                    funnelPoints[i][2] = new PointF(this.lowerPoint.X + tempWidth, lowerPoint.Y - tempHeight);

                    shadowPoints[i][0] = this.lowerPoint;
                    shadowPoints[i][1] = funnelPoints[i][2];
                    shadowPoints[i][2] = new PointF(this.lowerShadowPoint.X + tempWidth, this.lowerShadowPoint.Y - tempHeight);
                    shadowPoints[i][3] = this.lowerShadowPoint;
					
                    // With spacing, the next segment's bottom edge starts Space px higher and its
                    // half-width is recomputed for that height. For mult 5.2 and values 10, 20,
                    // 20: segment 0 spans 0–52 px, then a gap to 62; segment 1 spans 62–166, then
                    // a gap to 176; segment 2 spans 176–280, ending at funnelHeight.
                    if (isSpacing)
                    {
                        tempHeight = tempHeight + this.Space;
                        tempWidth = interceptTheorems(tempHeight);
                    }

                    // These points hold the bottom edge of the next segment, at the current
                    // tempHeight.
                    tempUpperLeftPoint = new PointF(this.lowerPoint.X - tempWidth, this.lowerPoint.Y - tempHeight);
                    tempUpperRightPoint = new PointF(this.lowerPoint.X + tempWidth, this.lowerPoint.Y - tempHeight);
                    tempLowerShadowPoint = new PointF(this.lowerShadowPoint.X + tempWidth, this.lowerShadowPoint.Y - tempHeight);
                }
                else
                {
                    // Later segments are quads. The first two corners are the bottom corners saved
                    // in the previous step; the last two are the top-left and top-right corners at
                    // the new height.
                    funnelPoints[i] = new PointF[4];
                    
                    shadowPoints[i] = new PointF[4];

                    tempWidth = interceptTheorems(tempHeight);

                    funnelPoints[i][0] = tempUpperRightPoint;
                    funnelPoints[i][1] = tempUpperLeftPoint;
                    funnelPoints[i][2] = new PointF(this.lowerPoint.X - tempWidth, this.lowerPoint.Y - tempHeight);
                    funnelPoints[i][3] = new PointF(this.lowerPoint.X + tempWidth, this.lowerPoint.Y - tempHeight);

                    // The shadow quad joins the segment's bottom-right and top-right corners to
                    // their copies shifted by the shadow offset.
                    shadowPoints[i][0] = tempUpperRightPoint;
                    shadowPoints[i][1] = funnelPoints[i][3];
                    shadowPoints[i][2] = new PointF(this.lowerShadowPoint.X + tempWidth, this.lowerShadowPoint.Y - tempHeight);
                    shadowPoints[i][3] = tempLowerShadowPoint;
                    
                    if (isSpacing)
                    {
                        tempHeight = tempHeight + this.Space;
                        
                        tempWidth = interceptTheorems(tempHeight);
                    }

                    tempUpperLeftPoint = new PointF(this.lowerPoint.X - tempWidth, this.lowerPoint.Y - tempHeight);
                    tempUpperRightPoint = new PointF(this.lowerPoint.X + tempWidth, this.lowerPoint.Y - tempHeight);
                    tempLowerShadowPoint = new PointF(this.lowerShadowPoint.X + tempWidth, this.lowerShadowPoint.Y - tempHeight);
                }
            }
        }

        private float interceptTheorems(float tempHeight)
        {
            float tempWidth;

            // By the intercept theorem, the edge length up to height h is h * funnelDiagonal /
            // funnelHeight. In the example, h = 140 gives about 147.05.
            float tempDiagonal = tempHeight * funnelDiagonal / funnelHeight;

            // Pythagoras then gives the half-width used on both sides of lowerPoint.X:
            // sqrt(147.05² - 140²) ≈ 45, half of the 90 px top half-width. A height of 0 gives 0.
            tempWidth = (float)Math.Sqrt((double)(tempDiagonal * tempDiagonal - tempHeight * tempHeight));

            oldTempDiagonal = tempDiagonal;

            return tempWidth;
        }

        #endregion
	}
}
