/*
 * Draws the frame of a chart onto a Graphics surface. It measures the axis labels, derives the
 * plot rectangle's corners from those sizes, fills the rectangle, and then draws the x labels,
 * grid lines, value lines and both axis captions. Execute runs these steps in a fixed order
 * because each step reads sizes or corners that an earlier step stored in fields. The y scale
 * always starts at zero and rises in steps of GoodStep. After Execute, a chart reads the corners,
 * NumberOfSteps and GoodStep to place its data in the same pixel space.
 */
using System;

namespace Charting
{
	using System.Drawing;
	using System.Drawing.Text;
	using Charting.Configuration;

	public class CoordinateSystem
	{
		#region attributes
        private ChartConfiguration chartSettings;

		private string xMark, yMark;
		private Graphics Graph;
		/// <summary>
		/// Only the length of xValues is ever read: the first constructor fills it with 1..n and
		/// the second leaves it at zeros.
		/// </summary>
		private double[] xValues, yValues;

        /// <summary>
        /// xTypeSize is the space reserved for one x label, with width and height swapped when the
        /// labels run vertically. yTypeSize is the measured text of the largest value.
        /// </summary>
        private SizeF  xTypeSize, yTypeSize;
		/// <summary>
		/// rectHeight and rectWidth are set by drawCoordinateRectangle and feed every later spacing
		/// calculation.
		/// </summary>
		private int Height, Width, rectHeight, rectWidth;
		private Chart _parentChart;

        private PointF upperLeftPoint, lowerLeftPoint, lowerRightPoint;
		private StringFormat xStringFormat;
		private string[] xSigning;

		private bool hasXSignings;

		#endregion

		#region properties
		public PointF UpperLeftPoint
		{
			get { return upperLeftPoint; }
			set { upperLeftPoint = value; }
		}
		public PointF LowerLeftPoint
		{
			get { return lowerLeftPoint; }
			set { lowerLeftPoint = value; }
		}
		public PointF LowerRightPoint
		{
			get { return lowerRightPoint; }
			set { lowerRightPoint = value; }
		}
		/// <summary>
		/// NumberOfSteps and GoodStep stay zero until Execute has run initWithYValues.
		/// </summary>
		public int NumberOfSteps
		{
			get { return numberOfSteps; }
		}
		public double GoodStep
		{
			get { return goodStep; }
		}
		public Chart ParentChart
		{
			get { return _parentChart; }
			set { _parentChart = value; }
		}
		#endregion
		#region Constructors
		public CoordinateSystem(Graphics Graph, 
			string xMark, 
			string yMark, 
			double[] yValues, ChartConfiguration chartSettings)
		{
			this.Graph = Graph;
			this.xMark = xMark;
			this.yMark = yMark;
			this.yValues = yValues;
			Height = (int)Graph.VisibleClipBounds.Height;
			Width = (int)Graph.VisibleClipBounds.Width;
			
            this.chartSettings = chartSettings;

			this.xValues = new double[yValues.Length];

			for (int i = 0; i < this.yValues.Length; i++)
			{
				xValues[i] = i+1;
			}

			this.hasXSignings = false;
			this.xStringFormat = new StringFormat();
		}
		
		public CoordinateSystem(Graphics Graph, 
			string xMark, string yMark, 
			double[] yValues, string[] xSigning, ChartConfiguration chartSettings)
		{
			this.Graph = Graph;
			this.xMark = xMark;
			this.yMark = yMark;
			this.yValues = yValues;
			Height = (int)Graph.VisibleClipBounds.Height;
			Width = (int)Graph.VisibleClipBounds.Width;
			this.xSigning = xSigning;

			this.chartSettings = chartSettings;
			
			// With one label or none, hasXSignings stays false and the axis is numbered.
			this.xValues = new double[yValues.Length];
			if (this.xSigning.Length > 1) 
			{
				hasXSignings = true;
			}

			this.xStringFormat = new StringFormat();
		}
		#endregion

		#region methods

		public void Execute()
		{
			SetMaxValues(this.yValues, out yMaxValue, out yMinValue);
			
			if (this.hasXSignings) 
			{
				getXDistance(out xTypeSize);
			}
			else
			{
				// Without labels, the x label size is the text of the value count, so 12 values
				// measure "12", the widest number printed.
				xTypeSize = Graph.MeasureString(xValues.Length.ToString(), chartSettings.SigningFont);
			}

			getYDistance(out yTypeSize, yMinValue, yMaxValue);

			// Corner points need both label sizes, so measuring must come first. The rectangle is
			// filled before any line is drawn so the lines stay on top.
			initCornerPoints();
			drawCoordinateRectangle();

			if (this.hasXSignings) 
			{
				initWithXSigning(this.xSigning);
			}
			else 
			{
				initWithXValues();
			}
			initWithYValues();
		}

		private void drawCoordinateRectangle() 
		{
			rectWidth = (int)(lowerRightPoint.X - lowerLeftPoint.X);
			rectHeight = (int)(lowerLeftPoint.Y - upperLeftPoint.Y);
			Rectangle cRect = new Rectangle((int)upperLeftPoint.X, (int)upperLeftPoint.Y, rectWidth, rectHeight);

			Graph.FillRectangle(chartSettings.ChartBackground, cRect);
		}
		
		/// <summary>
		/// For a BarChart parent, only the numbers and the two outer borders are drawn. Otherwise
		/// each value gets a vertical grid line and a centred number. n values span n - 1
		/// intervals, so 5 values on a 400 px rectangle give a line every 100 px.
		/// In the bar layout each number is centred in one of n equal slots, as in initWithXSigning.
		/// </summary>
		private void initWithXValues() 
		{
			if ((_parentChart != null) && (_parentChart.GetType() == typeof(BarChart))) 
			{
                for (int i = 0; i < xValues.Length; i++)
                {
                    // Slot width uses integer division, so leftover pixels stay at the right. For
                    // example, rectWidth 405 with 4 values gives slots of 101 and centres at 51,
                    // 152, 253 and 354 before the label offset.
                    Graph.DrawString((i+1).ToString(), chartSettings.SigningFont,
                        chartSettings.SigningBrush, 
                        (float)lowerLeftPoint.X + (i + 1) * (rectWidth / xValues.Length) - ((rectWidth / xValues.Length) / 2) - xTypeSize.Width / 2,
                        (float)lowerLeftPoint.Y, xStringFormat);
                }
				
				// draw coordinate system border
				Graph.DrawLine(chartSettings.GridColor, 
					(float)lowerLeftPoint.X, 
					(float)lowerLeftPoint.Y, 
					(float)lowerLeftPoint.X, 
					(float)upperLeftPoint.Y);
				Graph.DrawLine(chartSettings.GridColor, 
					(float)lowerRightPoint.X, 
					(float)lowerLeftPoint.Y, 
					(float)lowerRightPoint.X, 
					(float)upperLeftPoint.Y);
			}
			else 
			{
                    for (int i = 0; i < xValues.Length; i++)
                    {
                        // Math.Max keeps a single value from dividing by zero, and that value's
                        // line and number then sit on the left edge.
                        Graph.DrawLine(chartSettings.GridColor,
                            (float)lowerLeftPoint.X + (float)(i * ((float)rectWidth / (float)Math.Max(1, xValues.Length - 1))),
                            (float)lowerLeftPoint.Y,
                            (float)lowerLeftPoint.X + (float)(i * ((float)rectWidth / (float)Math.Max(1, xValues.Length - 1))),
                            (float)upperLeftPoint.Y);
                        Graph.DrawString((i + 1).ToString(), chartSettings.SigningFont,
                            chartSettings.SigningBrush,
                            (float)lowerLeftPoint.X + ((i * ((float)rectWidth / (float)Math.Max(1, xValues.Length - 1)))
                             - xTypeSize.Width / 2),
                             (float)lowerLeftPoint.Y, xStringFormat);
                    }
			}
			// The caption is right-aligned into the bottom-right corner of the visible area by
			// subtracting its measured size.
			Graph.DrawString(xMark, chartSettings.SigningFont, chartSettings.SigningBrush, 
				(float)Graph.VisibleClipBounds.Width - Graph.MeasureString(xMark, chartSettings.SigningFont).Width,
				(float)Graph.VisibleClipBounds.Height - Graph.MeasureString(xMark, chartSettings.SigningFont).Height, xStringFormat);
		}

		private void initWithXSigning(string[] Signing) 
		{
			if ((_parentChart != null) && (_parentChart.GetType() == typeof(BarChart)))
			{				
                for (int i = 0; i < Signing.Length; i++)
                {
                    Graph.DrawString(Signing[i], chartSettings.SigningFont,
                        chartSettings.SigningBrush,
                        (float)lowerLeftPoint.X + (i + 1) * (rectWidth / Signing.Length) - ((rectWidth / Signing.Length) / 2) -
                        xTypeSize.Width / 2, (float)lowerLeftPoint.Y, xStringFormat);
                }

				// draw coordinate system border
				Graph.DrawLine(chartSettings.GridColor, 
					(float)lowerLeftPoint.X, 
					(float)lowerLeftPoint.Y, 
					(float)lowerLeftPoint.X, 
					(float)upperLeftPoint.Y);
				Graph.DrawLine(chartSettings.GridColor, 
					(float)lowerRightPoint.X, 
					(float)lowerLeftPoint.Y, 
					(float)lowerRightPoint.X, 
					(float)upperLeftPoint.Y);

			}
			else 
			{
                    // Labelled mode needs at least two labels, so Signing.Length - 1 is at least 1
                    // here.
                    for (int i = 0; i < Signing.Length; i++)
				{
                    Graph.DrawLine(chartSettings.GridColor,
                        (float)lowerLeftPoint.X + (float)(i * ((float)rectWidth / (float)(Signing.Length - 1))),
                        (float)lowerLeftPoint.Y,
                        (float)lowerLeftPoint.X + (float)(i * ((float)rectWidth / (float)(Signing.Length - 1))),
                        (float)upperLeftPoint.Y);

                    // The offset subtracts half of xTypeSize, the widest label's size, so shorter
                    // labels sit left of their line.
                    Graph.DrawString(Signing[i], chartSettings.SigningFont,
						chartSettings.SigningBrush, (float)lowerLeftPoint.X + (i *((float)rectWidth / (Signing.Length - 1)))-
						xTypeSize.Width/2, (float)lowerLeftPoint.Y, xStringFormat);
				}
			}
			
			// Unlike in initWithXValues, the caption is drawn without xStringFormat, so it stays
			// horizontal even when the labels were switched to vertical text.
			Graph.DrawString(xMark, chartSettings.SigningFont, chartSettings.SigningBrush,
				(float)Graph.VisibleClipBounds.Width - Graph.MeasureString(xMark, chartSettings.SigningFont).Width,
				(float)Graph.VisibleClipBounds.Height - Graph.MeasureString(xMark, chartSettings.SigningFont).Height);
		}

		private void initWithYValues() 
		{
			double range = yMaxValue;
            double goodMin;
			measureStep(out goodStep, range, out goodMin);
			// For example, a maximum of 47 gives goodStep 5 and Ceiling(9.4) = 10 steps, so the
			// top line is labelled 50. Math.Max keeps one step when the maximum is 0.
			numberOfSteps = Math.Max(1, (int)(Math.Ceiling(range / goodStep)));
            // The loop runs numberOfSteps + 1 times, so both the bottom and top edges get a line
            // and a number.
            for (int i = 0; i <= numberOfSteps; i++)
            {
                Graph.DrawLine(chartSettings.GridColor,
                    (float)lowerLeftPoint.X, (float)(lowerLeftPoint.Y -
                    ((float)rectHeight / (float)numberOfSteps) * (float)i),
                    (float)lowerRightPoint.X, (float)(lowerRightPoint.Y - ((float)rectHeight / (float)numberOfSteps) * (float)i));
                // Each number is right-aligned against the rectangle's left edge and centred
                // vertically on its line.
                Graph.DrawString((goodStep * i).ToString(), chartSettings.SigningFont,
                    chartSettings.SigningBrush,
                    (float)lowerLeftPoint.X - Graph.MeasureString(((float)i * goodStep).ToString(), chartSettings.SigningFont).Width,
                    (float)(lowerLeftPoint.Y -
                    ((float)rectHeight / (float)numberOfSteps) * (float)i - (float)Graph.MeasureString(((float)i * goodStep).ToString(), chartSettings.SigningFont).Height / 2));
            }
            Graph.DrawString(yMark, chartSettings.SigningFont, chartSettings.SigningBrush, (float)Graph.VisibleClipBounds.X,
				(float)Graph.VisibleClipBounds.Y);
				
		}

		private void measureStep(out double goodStep, double range, out double goodMin)
		{
			double val = (1);
			// rest is a tenth of the range, which aims at about ten steps. For example, range 470
			// gives rest 47, which is divided twice to 0.47 with val 100, so goodStep = 100 * 0.5
			// = 50.
			double rest = (range / 10);

			if (rest > 1)
			{
				while (rest > 1)
				{
					rest = rest/10;
					val = val*10;
				}

				goodStep =(val * (Math.Round(rest, 1)));				
			}
			else if (rest > 0 && rest < Math.Pow(10, -1))
			{
				// Small ranges scale up instead: range 0.5 gives rest 0.05, which is multiplied
				// once to 0.5 with val 10, so goodStep = 0.05.
				while (rest < Math.Pow(10, -1))
				{
					rest = rest*10;
					val = val*10;
				}

				goodStep = ((Math.Round(rest, 1)) / val);
			}
			else
			{
				// Ranges from 1 to 10, and ranges of zero or below, get a step of 1.
				goodStep = 1;
			}

			// goodMin is the first multiple of goodStep at or above yMinValue, so a minimum of 12
			// with step 5 gives 15.
			goodMin = (Math.Ceiling(yMinValue / goodStep)) * goodStep;
		}

		private void initCornerPoints() 
		{
			// The left margin is the widest y number, and the top margin of one and a half text
			// heights leaves room for the y caption at the top-left.
			this.upperLeftPoint = new Point(
                (int)(yTypeSize.Width),
                (int)(1.5 * yTypeSize.Height));
			this.lowerLeftPoint = new Point(
                (int)(yTypeSize.Width),
                (int)(Height - ((xTypeSize.Height) + Graph.MeasureString(xMark, chartSettings.SigningFont).Height)));
			// The right edge lands at Width - 0.5 * yTypeSize.Width. For example, Width 400 and a
			// 30 px y label give edges at 30 and 385.
			this.lowerRightPoint = new Point((int)((int)lowerLeftPoint.X +(Width- (yTypeSize.Width * 1.5))), 
				(int)(Height  - ((xTypeSize.Height) + Graph.MeasureString(xMark, chartSettings.SigningFont).Height)));
		}

		private void getXDistance(out SizeF xSize)
		{
			SizeF uncompressedXSize;
			int longestStringLength;

			string longestString = "";
			longestStringLength = 0;
			if (this.hasXSignings) 
			{
				foreach (string s in  this.xSigning) 
				{
					if (s.Length > longestString.Length) 
					{
						longestString = s;
					}
				}

				longestStringLength = longestString.Length;
			}

			uncompressedXSize = Graph.MeasureString(longestString, chartSettings.SigningFont);
			
			// Labels longer than three characters switch the shared xStringFormat to vertical
			// text. The size is swapped so its height becomes the depth reserved under the
			// rectangle.
			if (longestStringLength > 3) 
			{
				xStringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
				xSize = new SizeF(uncompressedXSize.Height, uncompressedXSize.Width);
			}
			else
			{
				xSize = (SizeF)uncompressedXSize;
			}
		}

		private void getYDistance(out SizeF ySize, double min, double max)
		{
			string longestMinString = "";
			double yValue;

			foreach (double y in this.yValues)
			{
				yValue = (double)y;
				if (Convert.ToString(yValue).Length > longestMinString.Length)
					longestMinString = yValue.ToString();
			}
		
			setStringFormat(longestMinString, ref longestMinString);

			// The returned size is that of the maximum's text, so max 1250 measures "1250", which
			// becomes the left margin in initCornerPoints.
			longestMinString = max.ToString();
			ySize = Graph.MeasureString(longestMinString, chartSettings.SigningFont);
		}

		private void SetMaxValues(double[] Values, out double maxVal, out double minVal)
		{
			// The maximum starts at 0, so all-negative input reports 0, and the minimum scans down
			// from it. For example, {-3, -1} gives max 0 and min -3, and an empty array gives 0
			// for both.
			maxVal = 0; 
			double value;

			foreach (double y in Values)
			{
				value = (double)y;
				if (maxVal < value)
				{
					maxVal = value;
				}
			 
			}

			minVal = maxVal;
			double value1;
			foreach (double y in Values)
			{
				value1 = (double)y;
				if (minVal > value1)
				{
					minVal = value1;
				}
			 
			}

		}

		private void setStringFormat(string longestString, ref string DoubleToStringFormat) 
		{
            // Only a comma counts as the separator, and text without one leaves
            // DoubleToStringFormat unchanged.
            int pointLocation = longestString.IndexOf(',');
			
			int digitsBeforDecPoint = 0;
			int digitsAfterDecPoint = 0;

			if (pointLocation != -1) 
			{
				digitsBeforDecPoint = longestString.Substring(0, pointLocation).Length;
				digitsAfterDecPoint = longestString.Substring(pointLocation + 1, longestString.Length-pointLocation-1).Length;

				// The code appends one "0" per digit before the comma, then ".", then one "X" per
				// digit after it. For example, "12,5" passed as both arguments ends as "12,500.X".
				for (int i = 0; i < digitsBeforDecPoint; i++) 
				{
					DoubleToStringFormat = DoubleToStringFormat + "0";
				}
                DoubleToStringFormat = DoubleToStringFormat + ".";
				for (int i = 0; i < digitsAfterDecPoint; i++) 
				{
					DoubleToStringFormat = DoubleToStringFormat + "X";
				}
			}
		}
		#endregion

		#region global variables

		/// <summary>
		/// yMinValue and yMaxValue are set at the start of Execute, and numberOfSteps and goodStep
		/// are set at its end by initWithYValues.
		/// </summary>
		private double yMinValue, yMaxValue;
		private int numberOfSteps;
		private double goodStep;
		#endregion

	}
}
