/*
 * Renders a line chart into a bitmap and returns it as BMP bytes. The constructor creates the
 * bitmap, fills the background and builds a CoordinateSystem, with text labels when xSigning is
 * given and numbered positions otherwise. Execute has SetDimensions draw the axes and turn each
 * value into a pixel point from the coordinate system's corners and scale. It then draws the
 * polyline over the axes and encodes the image.
 */
using System;

namespace Charting
{
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.IO;
	using Configuration;

	public class LineChart : Chart
	{
		#region global variables
		private PointF[] linePoints;
		#endregion

		#region attributes
		private ChartConfiguration chartSettings;
		private CoordinateSystem coordinateSystem;
		#endregion

		#region constructors
		/// <summary>
		/// Every other constructor chains here, passing a new ChartConfiguration or null labels and
		/// captions where none are given.
		/// </summary>
		public LineChart(int Width, int Height,
			string xMarking, string yMarking,
			string[] xSigning, double[] YValues, ChartConfiguration chartSettings)
		{
			yValues = YValues;
			height = Height;
			width = Width;

			this.chartSettings = chartSettings;
			
			bitmap = new Bitmap(Width, Height);
			graph = Graphics.FromImage(bitmap);
			graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			rectF = new RectangleF(graph.VisibleClipBounds.Location, graph.VisibleClipBounds.Size);

			graph.FillRectangle(chartSettings.Background, rectF);

			this.xValues = new double[yValues.Length];
			int i;
			for (i = 0; i < yValues.Length; i++)
			{
				xValues[i] = i;
			}

			if (xSigning != null) 
			{
				coordinateSystem = new CoordinateSystem(graph, xMarking, yMarking, yValues, xSigning, chartSettings);
			}
			else 
			{
				coordinateSystem = new CoordinateSystem(graph, xMarking, yMarking, yValues, chartSettings);
			}
		}

		public LineChart(int Width, int Height,
			string xMarking, string yMarking,
			double[] YValues) : this(Width, Height, xMarking, yMarking, null, YValues, new ChartConfiguration())
		{
		}

		public LineChart(int Width, int Height,
			string xMarking, string yMarking,
			string[] xSigning, double[] YValues) : this(Width, Height, xMarking, yMarking, xSigning, YValues, new ChartConfiguration())
		{
		}

		public LineChart(int Width, int Height,
			string xMarking, string yMarking,
			double[] YValues, ChartConfiguration chartSettings) : this(Width, Height, xMarking, yMarking, null, YValues, chartSettings)
		{
		}

		public LineChart(int Width, int Height,
			string[] xSigning, double[] YValues) : this(Width, Height, null, null, xSigning, YValues, new ChartConfiguration())
		{
		}
		#endregion

		#region mehods
		public override byte[] Execute()
		{
			SetDimensions();
			
			// DRAW LINES; a single value makes no line.
			if (linePoints.Length > 1)
			{
				graph.DrawLines(chartSettings.DrawingPen, linePoints);
			}

			// CREATE BYTE STREAM

			MemoryStream ms = new MemoryStream();
			// The image is encoded as BMP into memory and copied into an array sized to the stream
			// length.
			bitmap.Save(ms, ImageFormat.Bmp);
			byte[] Image = new byte[ms.Length];
			
			ms.Seek(0, System.IO.SeekOrigin.Begin);
			ms.Read(Image, 0, (int)ms.Length);
			ms.Close();
			return Image;
		}

		protected override void SetDimensions()
		{
			double x_max, x_min;
			SetMaxValues(this.xValues, out x_max, out x_min);
			double y_max, y_min;
			SetMaxValues(this.yValues, out y_max, out y_min);

			// ParentChart must be set before Execute so the coordinate system sees a LineChart and
			// uses the line layout rather than the bar layout.
			this.coordinateSystem.ParentChart = this;

			try 
			{
				this.coordinateSystem.Execute();
			}
			catch (Exception ex)
			{
				// The new exception carries the inner exception's full text, stack trace included,
				// as its message.
				throw new Exception(ex.ToString());
			}

			// Points are computed only after coordinateSystem.Execute, because they read the
			// corners and scale it sets.
			init_LinePoints(x_max, x_min, y_max, y_min, out linePoints);
		}

		/// <summary>
		/// Point i sits at i / (n - 1) of the rectangle width, and the height uses (rectHeight /
		/// NumberOfSteps) / GoodStep pixels per unit. For example, rectHeight 300 with 10 steps of
		/// 5 gives 6 px per unit, so 47 lands 282 px above the bottom edge.
		/// </summary>
		private void init_LinePoints(double x_max, double x_min, double y_max, double y_min, out PointF[] Values)
		{
			Values = new PointF[this.xValues.Length];
			
			double rectWidth = coordinateSystem.LowerRightPoint.X - coordinateSystem.LowerLeftPoint.X;
			double rectHeight = coordinateSystem.LowerLeftPoint.Y - coordinateSystem.UpperLeftPoint.Y;
			int i;
			for (i = 0; i < this.xValues.Length; i++) 
			{
				Values[i] = new PointF(
					(float)coordinateSystem.LowerLeftPoint.X + (float)(i*(rectWidth /(this.xValues.Length-1))), 
					(float)(coordinateSystem.LowerLeftPoint.Y - ((rectHeight / coordinateSystem.NumberOfSteps) / coordinateSystem.GoodStep * this.yValues[i])));
			}
	
		}
		
		protected void SetMaxValues(double[] Values, out double maxVal, out double minVal)
		{
			// The maximum starts at 0 and the minimum scans down from it, so empty input gives 0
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
	#endregion

	}
}
