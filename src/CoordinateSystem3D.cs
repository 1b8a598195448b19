using System;
using System.Drawing;

namespace Charting
{
	///<summary>Represents a CoordinateSystem3D-object intended to work for BarCharts</summary>
	public class CoordinateSystem3D
	{
		private string xMark, yMark;
		Graphics Graph;
		double[] xValues, yValues;
		SizeF xTypeSize, yTypeSize;
		int Height, Width, rectHeight, rectWidth;
		PointF upperLeftPoint, lowerLeftPoint, lowerRightPoint;
		StringFormat xStringFormat;
		string[] xSigning;
		bool hasXSignings;
		/// <summary>
		/// goodStep and numberOfSteps are only valid after Execute has run.
		/// </summary>
		double yMinValue, yMaxValue,  goodStep;
		int numberOfSteps;
		Charting.Configuration.ChartConfiguration chartSettings;
		Chart _parentChart;
		System.Globalization.NumberFormatInfo provider;

		///<summary>Gets/Sets the upperLeft-Origin of the CoordinateSystem3D</summary>
		public PointF UpperLeftPoint
		{
			get { return upperLeftPoint; }
			set { upperLeftPoint = value; }
		}

		///<summary>Gets/Sets the lowerLeft-Origin of the CoordinateSystem3D</summary>
		public PointF LowerLeftPoint
		{
			get { return lowerLeftPoint; }
			set { lowerLeftPoint = value; }
		}

		///<summary>Gets/Sets the lowerRight-Origin of the CoordinateSystem3D</summary>
		public PointF LowerRightPoint
		{
			get { return lowerRightPoint; }
			set { lowerRightPoint = value; }
		}

		///<summary>Gets the number of steps of the CoordinateSystem3D</summary>
		public int NumberOfSteps
		{
			get { return numberOfSteps; }
		}

		///<summary>Gets the good step-size of the gridding</summary>
		public double GoodStep
		{
			get { return goodStep; }
		}

		///<summary>Gets/Sets the chart to which the CoordinateSysem belongs</summary>
		public Chart ParentChart
		{
			get { return _parentChart; }
			set { _parentChart = value; }
		}

		#region constructors

		///<summary>Creates a new CoordinateSystem3D-object</summary>
		///<param name="Graph">The Graphics-object to be used with the system</param>
		///<param name="yValues">The values of the y-axis</param>
		public CoordinateSystem3D(Graphics Graph, string xMark, string yMark, double[] yValues, Charting.Configuration.ChartConfiguration chartSettings)
		{
			this.Graph = Graph;
			this.xMark = xMark; this.yMark = yMark;
			this.yValues = yValues;
			Height = (int)Graph.VisibleClipBounds.Height; Width = (int)Graph.VisibleClipBounds.Width;
			this.chartSettings = chartSettings;
			// Positions 1 to n for the default x labels when no signings are given.
			xValues = new double[yValues.Length];
			for (int i = 0; i < this.yValues.Length; i++)
			{
				xValues[i] = (i + 1);
			}
			hasXSignings = false;
			xStringFormat = new StringFormat();
		}

		///<summary>Creates a new CoordinateSystem3D-object</summary>
		///<param name="Graph">The Graphics-object to be used with the system</param>
		///<param name="yValues">The values of the y-axis</param>
		///<param name="xMark">The signing of the x-Axis</param>
		///<param name="yMark">The signing of the y-Axis</param>
		///<param name="xSigning">The values of the x-Axis</param>
		public CoordinateSystem3D(Graphics Graph, string xMark, string yMark, double[] yValues, string[] xSigning, Charting.Configuration.ChartConfiguration chartSettings)
		{
			this.Graph = Graph;
			this.xMark = xMark; this.yMark = yMark;
			this.yValues = yValues;
			Height = (int)Graph.VisibleClipBounds.Height; Width = (int)Graph.VisibleClipBounds.Width;
			this.xSigning = xSigning;
			this.chartSettings = chartSettings;
			// Signings are used only when there are two or more, else the axis is numbered; a null
			// array throws here.
			xValues = new double[yValues.Length];
			if (this.xSigning.Length > 1)
				hasXSignings = true;
			xStringFormat = new StringFormat();
		}

		#endregion

		///<summary>Used to execute the CoordinateSystem (initializes all fields and draws the whole Axis)</summary>
		public void Execute()
		{
			// Digits and separator are set, but the labels below use ToString without this
			// provider.
			provider = new System.Globalization.NumberFormatInfo();
			provider.NumberDecimalDigits = 2;
			provider.NumberDecimalSeparator = ",";
			// Note the output order: yMaxValue is filled first, then yMinValue.
			SetMaxValues(yValues, out yMaxValue, out yMinValue);

			if (hasXSignings)
				getXDistance(out xTypeSize);
			else
				xTypeSize = Graph.MeasureString(xValues.Length.ToString(), chartSettings.SigningFont);

			getYDistance(out yTypeSize, yMinValue, yMaxValue);

			// The corners depend on both label sizes, so the measuring steps must run first.
			initCornerPoints();
			drawCoordinateRectangle();
			if (hasXSignings)
				initWithXSigning(xSigning);
			else
				initWithXValues();

			initWithYValues();
		}

		///<summary>Used to draw the rectangular Axis, if the CoordinateSystem3D-Object</summary>
		private void drawCoordinateRectangle()
		{
			// Outlines the front axes plus a copy offset 10 px up and right, which gives the 3D
			// depth.
			PointF[] polygonPoints = new PointF[] { lowerLeftPoint, upperLeftPoint, 
				new PointF(upperLeftPoint.X + 10, upperLeftPoint.Y - 10), new PointF(lowerLeftPoint.X + 10, lowerLeftPoint.Y - 10), lowerLeftPoint,
				lowerRightPoint, new PointF(lowerRightPoint.X + 10, lowerRightPoint.Y - 10),
				new PointF(lowerLeftPoint.X + 10, lowerLeftPoint.Y - 10), lowerLeftPoint };

			// rectWidth and rectHeight are set here; the label methods called after this depend on
			// them.
			rectWidth = (int)lowerRightPoint.X - (int)lowerLeftPoint.X;
			rectHeight = (int)lowerLeftPoint.Y - (int)upperLeftPoint.Y;

			Graph.FillPolygon(chartSettings.ChartBackground, polygonPoints);
			Graph.DrawPolygon(chartSettings.GridColor, polygonPoints);
		}

		///<summary>Initializes the 0-Axis of the coordinateSystem displaying numbers from 0 to Value-length</summary>
		private void initWithXValues()
		{
			if (_parentChart != null && _parentChart.GetType() == typeof(BarChart))
			{
				for (int i = 0; i < xValues.Length; i++)
				{
					Graph.DrawString((i + 1).ToString(), chartSettings.SigningFont, chartSettings.SigningBrush, (float)lowerLeftPoint.X + (i + 1) * (int)(rectWidth / xValues.Length) - (int)(rectWidth / xValues.Length) / 2 - xTypeSize.Width / 2, (float)lowerLeftPoint.Y, xStringFormat);
				}
				return;
			}
			else
			{
				// Labels 0 to n inclusive, with each number centred under its tick.
				for (int i = 0; i <= xValues.Length; i++)
				{
					Graph.DrawString(i.ToString(), chartSettings.SigningFont, chartSettings.SigningBrush, ((float)lowerLeftPoint.X + i * ((float)rectWidth / xValues.Length) - xTypeSize.Width / 2), (float)lowerLeftPoint.Y, xStringFormat);
				}
			}
			Graph.DrawString(xMark, chartSettings.SigningFont, chartSettings.SigningBrush, Graph.VisibleClipBounds.Width - Graph.MeasureString(xMark, chartSettings.SigningFont).Width, Graph.VisibleClipBounds.Height - Graph.MeasureString(xMark, chartSettings.SigningFont).Height, xStringFormat);
		}

		///<summary>Initializes the 0-Axis of the coordinateSystem displaying the given strings at 0-Axis</summary>
		///<param name="Signing">The strings to be displayed at the 0-Axis</param>
		private void initWithXSigning(string[] Signing)
		{
			if (_parentChart != null && _parentChart.GetType() == typeof(BarChart3D))
			{
				for (int i = 0; i < Signing.Length; i++)
				{
					Graph.DrawString(Signing[i], chartSettings.SigningFont, chartSettings.SigningBrush, (float)lowerLeftPoint.X + (i + 1) * (int)(rectWidth / Signing.Length) - (int)(rectWidth / Signing.Length) / 2 - xTypeSize.Width / 2, lowerLeftPoint.Y, xStringFormat);
				}
			}
			else
			{
				for (int i = 0; i < Signing.Length; i++)
				{
					// Grid lines are spaced by xValues.Length - 1, but the labels are spaced by
					// Signing.Length.
					Graph.DrawLine(chartSettings.GridColor, (float)lowerLeftPoint.X + (float)(i * ((float)rectWidth / (xValues.Length - 1))),
						(float)lowerLeftPoint.Y,
						(float)lowerLeftPoint.X + (float)(i * ((float)rectWidth / (xValues.Length - 1))),
						(float)upperLeftPoint.Y);
					Graph.DrawString(Signing[i], chartSettings.SigningFont, chartSettings.SigningBrush, (float)lowerLeftPoint.X + (i + 1) * (int)(rectWidth / Signing.Length) - xTypeSize.Width / 2, lowerLeftPoint.Y, xStringFormat);
				}
			}
			Graph.DrawString(xMark, chartSettings.SigningFont, chartSettings.SigningBrush, Graph.VisibleClipBounds.Width - Graph.MeasureString(xMark, chartSettings.SigningFont).Width, Graph.VisibleClipBounds.Height - Graph.MeasureString(xMark, chartSettings.SigningFont).Height);
		}

		///<summary>Initializes the numbers displayed at the yAxis</summary>
		private void initWithYValues()
		{
			double goodMin = 0, goodMax = 0;
			goodMin = yMinValue;
			goodMax = yMaxValue;
			measureStep(out goodStep, goodMax, out goodMin);

			// Rounds up so the top tick is at or above the maximum. Example: max 47 with step 5
			// gives 10 steps, topping out at 50.
			numberOfSteps = Math.Max(1, (int)Math.Ceiling(goodMax / goodStep));
			for (int i = 0; i <= numberOfSteps; i++)
			{
				Graph.DrawString((goodStep * i).ToString(), chartSettings.SigningFont, chartSettings.SigningBrush, (float)lowerLeftPoint.X -
					Graph.MeasureString(((double)i * goodStep).ToString(), chartSettings.SigningFont).Width, (float)lowerLeftPoint.Y - (float)((float)rectHeight / numberOfSteps * i) -
					Graph.MeasureString(((double)i * goodStep).ToString(), chartSettings.SigningFont).Height / 2);
			}
			Graph.DrawString(yMark, chartSettings.SigningFont, chartSettings.SigningBrush, Graph.VisibleClipBounds.X, Graph.VisibleClipBounds.Y);
		}

		///<summary>Calculates a good step to measure the y-Axis with</summary>
		///<param name="goodStep">The calculated step size</param>
		///<param name="range">The range to be divided into steps</param>
		///<param name="goodMin">The minimum value rounded up to a whole step</param>
		private void measureStep(out double goodStep, double range, out double goodMin)
		{
			// Scales range / 10 into 0.1 to 1, rounds to one decimal, then scales back. Example:
			// range 470 gives val 47, then 0.47 with dec 100, so the step is 50.
			double dec = 1;
			double val = range / 10d;
			if (val > 1)
			{
				while (val > 1)
				{
					val /= 10;
					dec *= 10;
				}

				// If rounding gives 0 (for example val 0.04 becoming 0.0), the step becomes 0 and
				// the step count divides by zero.
				goodStep = dec * Math.Round(val, 1);
			}
			else if (val > 0 && val < 0.1)
			{
				while (val < 0.1)
				{
					val *= 10;
					dec *= 10;
				}
				goodStep = Math.Round(val, 1) / dec;
			}
			else
			{
				goodStep = 1;
			}
			goodMin = (Math.Ceiling(yMinValue / goodStep) * goodStep);
		}

		///<summary>Initializes the upperLeft-, lowerLeft- and lowerRight-corners of the rectangular Axis</summary>
		private void initCornerPoints()
		{

			// The left margin is the width of the widest y label; the top margin is 1.5 label
			// heights.
			upperLeftPoint = new Point((int)yTypeSize.Width, (int)(1.5 * yTypeSize.Height));
			lowerLeftPoint = new Point((int)yTypeSize.Width, (int)(Height - (xTypeSize.Height + Graph.MeasureString(xMark, chartSettings.SigningFont).Height)));
			lowerRightPoint = new Point((int)(lowerLeftPoint.X + (Width - 1.5 * yTypeSize.Width)),
				(int)(Height - (xTypeSize.Height + Graph.MeasureString(xMark, chartSettings.SigningFont).Height)));

		}

		///<summary>Gets the Size of the x-Axis numbers or the given Signings</summary>
		///<param name="xSize">The size of the longest x-axis signing</param>
		private void getXDistance(out SizeF xSize)
		{
			SizeF size;
			int maxLength;
			string temp = "";
			maxLength = 0;
			if (hasXSignings)
			{
				foreach (String str in xSigning)
				{
					if (str.Length > temp.Length)
						temp = str;
				}
				maxLength = temp.Length;
			}
			size = Graph.MeasureString(temp, chartSettings.SigningFont);
			// Signings longer than 3 characters are drawn vertically, so their width and height
			// are swapped for layout.
			if (maxLength > 3)
			{
				xStringFormat.FormatFlags = StringFormatFlags.DirectionVertical;
				xSize = new SizeF(size.Height, size.Width);
			}
			else
			{
				xSize = size;
			}
		}

		///<summary> Gets the size of the y-axis numbers</summary>
		///<param name="ySize">The size of the y-axis numbers</param>
		///<param name="min">The min value, which will be being displayed at the y-axis</param>
		///<param name="max">The max value which will be displayed at the y-axis</param>
		private void getYDistance(out SizeF ySize, double min, double max)
		{
			string longestString = "";
			double val;
			foreach (double tempVal in yValues)
			{
				val = (double)tempVal;
				if (Convert.ToString(val).Length > longestString.Length)
					longestString = val.ToString();
			}
			string DoubleToStringFormat = "";
			setStringFormat(longestString, ref DoubleToStringFormat);
			// Only the maximum value's text sets the y label width; the format computed above is
			// not used.
			longestString = max.ToString();
			ySize = Graph.MeasureString(longestString, chartSettings.SigningFont);
		}

		///<summary>Gets the minimum and maximum value in the given data</summary>
		///<param name="Values">The values from which the maximum and minimum will be evaluated</param>
		///<param name="maxVal">The maximum value in the dataset</param>
		///<param name="minVal">The minimum value in the dataset</param>
		private void SetMaxValues(double[] Values, out double maxVal, out double minVal)
		{
			double val;
			maxVal = 0;
			//get max value
			foreach (double temp in Values)
			{
				val = (double)temp;
				if (maxVal < val)
					maxVal = val;
			}
			//get min value
			minVal = maxVal;
			double tempVal;
			foreach (double temp in Values)
			{
				tempVal = (double)temp;
				if (minVal > tempVal)
				{
					minVal = tempVal;
				}
			}
		}

		///<summary>Sets the StringFormat for the numbers displayed at the y-axis</summary>
		///<param name="longestString">The longest string from the values at the y-axis</param>
		///<param name="DoubleToStringFormat">The format the string should have to display in a correct way</param>
		private void setStringFormat(string longestString, ref string DoubleToStringFormat)
		{
			// Looks for a comma as the decimal separator, so it depends on the current culture's
			// number format.
			int index = longestString.IndexOf(',');
			int intDigits = 0; int decimals = 0;
			if (index != -1)
			{
				intDigits = longestString.Substring(0, index).Length;
				decimals = longestString.Substring(index + 1, longestString.Length - index - 1).Length;
				for (int i = 0; i < intDigits; i++)
				{
					DoubleToStringFormat = DoubleToStringFormat + "0";
				}
				DoubleToStringFormat = DoubleToStringFormat + ".";
				for (int i = 0; i < decimals; i++)
				{
					DoubleToStringFormat = DoubleToStringFormat + "X";
				}
			}
		}
	}
}
