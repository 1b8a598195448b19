using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Drawing.Drawing2D;
using Charting.Configuration;
using Charting.Helpers;

namespace Charting
{
	///<summary>Represents a MultiLine-chart to be used as a chart in a chart frame</summary>
	public class MultiLineChart : Chart
	{
		string xMarking, yMarking;
		String[] xSigning, Legend;
		double[][] Values;
		SolidBrush[] brushes;
		CoordinateSystem coordinateSystem;
		ChartConfiguration chartSettings;

		///<summary>Creates a new MultiLineChart-object</summary>
		///<param name="Width">The width od the Chart</param>
		///<param name="Height">The height of the Chart</param>
		///<param name="xMarking">The labeling for the x-axis</param>
		///<param name="yMarking">The labeling for the y-axis</param>
		///<param name="xSigning">The markings for the x-Axis</param>
		///<param name="Values">The values of the plotpoints</param>
		///<param name="Legend">The labels of the plots</param>
		///<param name="LineColors">The brushes of the lines</param>
		///<param name="chartSettings">The settings the chart should have</param>
		public MultiLineChart(int Width, int Height, string xMarking, string yMarking, String[] xSigning,
			double[][] Values, String[] Legend, SolidBrush[] LineColors, ChartConfiguration chartSettings)
		{
			width = Width;
			height = Height;
			// Kept briefly; it is replaced by the padded copy a few lines below.
			this.Values = Values;
			this.chartSettings = chartSettings;
			this.xMarking = xMarking; this.xSigning = xSigning; this.yMarking = yMarking;
			bitmap = new Bitmap(width, height);
			graph = Graphics.FromImage(bitmap);
			graph.SmoothingMode = SmoothingMode.AntiAlias;
			rectF = new RectangleF(graph.VisibleClipBounds.Location, graph.VisibleClipBounds.Size);
			graph.FillRectangle(chartSettings.Background, rectF);
			this.Legend = Legend;
			// Pads every series with zeros to the length of the longest one, so all lines span the
			// same number of x steps.
			this.Values = fillUpWithNull(Values);


			// Brushes are generated when none are given or the count does not match the number of
			// series.
			if ((LineColors == null) || (LineColors.Length != Values.Length))
			{
				this.brushes = BasicHelpers.setBrushes(this.Values);
			}
			else
				this.brushes = LineColors;
		}

		///<summary>Creates a new MultiLineChart-object</summary>
		///<param name="Width">The width od the Chart</param>
		///<param name="Height">The height of the Chart</param>
		///<param name="xMarking">The labeling for the x-axis</param>
		///<param name="yMarking">The labeling for the y-axis</param>
		///<param name="Values">The values of the plotpoints</param>
		///<param name="Legend">The labels of the plots</param>
		///<param name="LineColors">The brushes of the lines</param>
		///<param name="chartSettings">TThe settings the chart should have</param>
		public MultiLineChart(int Width, int Height, string xMarking, string yMarking, double[][] Values,
			string[] Legend, SolidBrush[] LineColors, ChartConfiguration chartSettings)
			: this(Width, Height, xMarking, yMarking, null, Values, Legend, LineColors, chartSettings) { }
		
		///<summary>Creates a new MultiLineChart-object</summary>
		///<param name="Width">The width od the Chart</param>
		///<param name="Height">The height of the Chart</param>
		///<param name="Values">The values of the plotpoints</param>
		public MultiLineChart(int Width, int Height, double[][] Values)
			: this(Width, Height, "", "", null, Values, null, null, new ChartConfiguration()) { }

		///<summary>Creates a new MultiLineChart-object</summary>
		///<param name="Width">The width od the Chart</param>
		///<param name="Height">The height of the Chart</param>
		///<param name="xMarking">The labeling for the x-axis</param>
		///<param name="yMarking">The labeling for the y-axis</param>
		///<param name="Values">The values of the plotpoints</param>
		///<param name="Legend">The labels of the plots</param>
		public MultiLineChart(int Width, int Height, string xMarking, string yMarking, double[][] Values,
			string[] Legend) : this(Width, Height, xMarking, yMarking, null, Values, Legend, null, new ChartConfiguration()) { }

		///<returns>The MultiLineChart as a Bitmap byte array</returns>
		public override Byte[] Execute()
		{
			// Without a legend the lines are drawn straight onto the full bitmap; with one, only
			// the area above the legend is used.
			if (Legend == null)
				SetDimensions();
			else
				splitAndMergeBitmap();

			MemoryStream imageStream = new MemoryStream();
			bitmap.Save(imageStream, ImageFormat.Bmp);
			Byte[] bitmapData = new Byte[imageStream.Length];
			imageStream.Seek(0, System.IO.SeekOrigin.Begin);
			imageStream.Read(bitmapData, 0, (int)imageStream.Length);
			imageStream.Close();
			return bitmapData;
		}

		private void splitAndMergeBitmap()
		{
			Bitmap legendBitmap;
			Helpers.Legendizer legendizer = new Helpers.Legendizer(Legend, brushes, chartSettings);
			legendBitmap = legendizer.SplitUpBitmap(ref bitmap);
			width = legendBitmap.Width;
			height = legendBitmap.Height;
			graph.Dispose();
			graph = Graphics.FromImage(legendBitmap);
			graph.SmoothingMode = SmoothingMode.AntiAlias;
			// Draws axes and lines into the legend-free bitmap, which is then copied onto the top
			// of the full image.
			SetDimensions();
			graph.Dispose();
			graph = Graphics.FromImage(bitmap);
			graph.DrawImage(legendBitmap, 0, 0);
			graph.Dispose();
			legendBitmap.Dispose();
		}

		///<summary>Sets the coordinate system</summary>
		protected override void SetDimensions()
		{
			//if there are no xSignings the value from 0 to (Values.Length)
			//will be displayed in the chart.
			//Otherwise the xSignings will be displayed
			if ((xSigning == null) || (xSigning.Length != Values[0].Length))
				coordinateSystem = new CoordinateSystem(graph, xMarking, yMarking, getArrayWithHighestValue(), chartSettings);
			else
				coordinateSystem = new CoordinateSystem(graph, xMarking, yMarking, getArrayWithHighestValue(), xSigning, chartSettings);
			PointF[] points = null;
			//sets up the attributes of coordinateSystem so that
			//the intervals can be measured in the right way.
			coordinateSystem.Execute();
			//for every Line in the Values-matrix 
			for (int i = 0; i < Values.Length; i++)
			{
				init_LinePoints(Values[i], out points);
				// DrawLines needs at least two points; init_LinePoints always adds the origin, so
				// one value is enough.
				using (Pen pen = new Pen(brushes[i].Color))
					graph.DrawLines(pen, points);
			}
		}

		///<summary>Sets the AbscissaPoints as well as the OriginPoint of the Line in the 
		///Ordinate System given by the coordinateSystem-field.</summary>
		///<param name="oneLineValues">The Values of one Plot in the MultiLineChart</param>
		///<param name="Values">The Array of PointF which describes the PlotLine in the right matter</param>
		private void init_LinePoints(double[] oneLineValues, out PointF[] Values)
		{
			// One extra slot: each line starts at the lower-left corner of the axes.
			Values = new PointF[oneLineValues.Length + 1];
			double distanceX = 0, distanceY = 0;
			distanceX = coordinateSystem.LowerRightPoint.X - coordinateSystem.LowerLeftPoint.X;
			distanceY = coordinateSystem.LowerLeftPoint.Y - coordinateSystem.UpperLeftPoint.Y;
			//init the origin point of the graph
			Values[0] = new PointF((float)coordinateSystem.LowerLeftPoint.X, (float)coordinateSystem.LowerLeftPoint.Y);
			//the other points for the graph
			for (int i = 0; i < oneLineValues.Length; i++)
			{
				// X spreads the points evenly to the right edge. Y maps a value to pixels by axis
				// height / (steps * step). Example: height 200, 5 steps of 2 gives 20 px per unit,
				// so the value 3 sits 60 px above the axis.
				Values[i + 1] = new PointF((float)(coordinateSystem.LowerLeftPoint.X + (i + 1) * (distanceX / oneLineValues.Length)),
				(float)(coordinateSystem.LowerLeftPoint.Y - distanceY / coordinateSystem.NumberOfSteps
					/ coordinateSystem.GoodStep * oneLineValues[i]));
			}
		}

		///<returns>Returns the dataset containing the highest value
		///of the whole Values matrix of the MultiLineChart-object</returns>
		private double[] getArrayWithHighestValue()
		{
			// Starting at 0 means that if no value is above zero the method returns the first set.
			double highestValue = 0;
			double[] highestArray = Values[0];
			double selectedValue;
			//for each row in the matrix
			foreach (double[] valSet in Values)
			{
				// in each row for each column
				foreach (double val in valSet)
				{
					selectedValue = val;
					if (selectedValue > highestValue)
					{
						highestValue = selectedValue;
						highestArray = valSet;
					}

				}
			}
			return highestArray;
		}

		///<summary>Fills up all other default-datasets up with enough zero-values</summary>
		///<param name="oldValues">The dataset which needs to be filled up</param>
		///<returns>The new dataset containing updated values</returns>
		private double[][] fillUpWithNull(double[][] oldValues)
		{
			// Needs at least one series; an empty outer array fails on index 0.
			int max = oldValues[0].Length;
			for (int i = 1; i < oldValues.Length; i++)
			{
				if (max < oldValues[i].Length)
					max = oldValues[i].Length;
			}
			double[][] newValues = new double[oldValues.Length][];
			for (int i = 0; i < newValues.Length; i++)
			{
				newValues[i] = new double[max];
				for (int j = 0; j < newValues[i].Length; j++)
				{
					// New double arrays already start at zero, so this loop only makes the padding
					// explicit.
					newValues[i][j] = 0;	
				}
			}
			for (int i = 0; i < oldValues.Length; i++)
			{
				for (int j = 0; j < oldValues[i].Length; j++)
				{
					newValues[i][j] = oldValues[i][j];
				}
			}
			return newValues;
		}
	}
}
