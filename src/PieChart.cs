using System;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;

namespace Charting
{
	///<summary>Represents a pie chart to be used as a chart in a chart frame</summary>
	public class PieChart : Chart
	{
		private float diameter;
		private float xPosition, yPosition;

		String[] Legend;
		double[] Values;
		SolidBrush[] brushes;
		Configuration.ChartConfiguration chartSettings;

		///<summary>Used to calculate the x- and y-Position of the pie-chart drawing and to draw its slices</summary>
		private void drawChart()
		{
			// Centres the pie square inside the current drawing area; callers must set width,
			// height and diameter first.
			xPosition = (width - diameter) / 2.0f;
			yPosition = (height - diameter) / 2.0f;
			float val = 0.0f;
			float degrees = 0.0f;
			
			for (int i = 0; i < Values.Length; i++)
			{
				// Values already hold degrees (see SetDimensions), so each slice starts where the
				// last ended and the sweep adds up to 360.
				degrees = (float)Values[i];
				graph.FillPie(brushes[i], xPosition, yPosition, diameter, diameter, val, degrees);
				graph.DrawPie(Pens.Black, xPosition, yPosition, diameter, diameter, val, degrees);
				val += degrees;
			}			
		}

		///<summary>Creates a new PieChart-object</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		///<param name="Legend">The labels of the PieChart</param>
		public PieChart(int Width, double[] Values, String[] Legend)
			: this(Width, Values, Legend, null, new Charting.Configuration.ChartConfiguration()) { }

		///<summary>Creates a new PieChart-object</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		///<param name="Legend">The labels of the PieChart</param>
		///<param name="brushes">The brushes of the the PieChart</param>
		public PieChart(int Width, double[] Values, String[] Legend, SolidBrush[] brushes)
			: this(Width, Values, Legend, brushes, new Charting.Configuration.ChartConfiguration()) { }

		///<summary>Creates a new PieChart-object</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		///<param name="Legend">The labels of the PieChart</param>
		///<param name="chartSettings">The settings the chart should have</param>
		public PieChart(int Width, double[] Values, String[] Legend, Configuration.ChartConfiguration chartSettings)
			: this(Width, Values, Legend, null, chartSettings) { }

		///<summary>Creates a new PieChart-object</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		///<param name="Legend">The labels of the PieChart</param>
		///<param name="brushes">The brushes of the the PieChart</param>
		///<param name="chartSettings">The settings of the Chart</param>
		public PieChart(int Width, double[] Values, String[] Legend, SolidBrush[] brushes, Configuration.ChartConfiguration chartSettings)
		{
			this.Values = Values;
			width = Width;
			this.chartSettings = chartSettings;
			// Must run before the brush setup because it replaces Values with degree values; brush
			// helpers only see the converted array.
			SetDimensions();
			if (brushes == null)
			{
				this.brushes = new SolidBrush[Values.Length];
				this.brushes = Helpers.BasicHelpers.setBrushes(Values);
			}
			else if (brushes.Length != Values.Length)
				this.brushes = Helpers.BasicHelpers.InsertMissingBrushes(brushes, Values);
			else
				this.brushes = brushes;
			// The bitmap is square: the height follows the width.
			bitmap = new Bitmap(width, width);
			graph = Graphics.FromImage(bitmap);
			graph.SmoothingMode = SmoothingMode.AntiAlias;
			// A legend is kept only when it has one label per value; otherwise generated labels
			// are used.
			if ((Legend != null) && (Legend.Length == Values.Length))
			{
				this.Legend = Helpers.BasicHelpers.generateLegendWithParenthesis(Legend, Values);
				// Shrinks the font when the labels, at about two font heights each, would take
				// more than half the width. Example: width 400, 5 labels, size 30 gives 300 > 200,
				// so the new size is (200 - 10) / 10 = 19. The size never goes below 1.
				if (chartSettings.SigningFont.Size * 2f * Legend.Length > width / 2)
					chartSettings.SigningFont = new Font(chartSettings.SigningFont.FontFamily,
						Math.Max(1, (width / 2 - Legend.Length * 2) / (2 * Legend.Length)));
			}
			else
			{
				this.Legend = Helpers.BasicHelpers.generateLegend(Values, "");
				diameter = width - 5;
			}
			RectangleF rectF = new RectangleF(graph.VisibleClipBounds.Location, graph.VisibleClipBounds.Size);
			graph.FillRectangle(this.chartSettings.Background, rectF);
		}

		///<summary>Creates a new PieChart-object without any labels</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		public PieChart(int Width, double[] Values)
			: this(Width, Values, null, null, new Charting.Configuration.ChartConfiguration()) {  }

		///<summary>Creates a new PieChart-object without any labels</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		///<param name="chartSettings">The settings of the Chart</param>
		public PieChart(int Width, double[] Values, Configuration.ChartConfiguration chartSettings)
			: this(Width, Values, null, null, chartSettings) { }

		///<summary>Creates a new PieChart-object without any labels</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		///<param name="brushes">The brushes the chart should be using.</param>
		public PieChart(int Width, double[] Values, SolidBrush[] brushes) :
			this(Width, Values, null, brushes, new Charting.Configuration.ChartConfiguration()) { }

		///<summary>Creates a new PieChart-object without any labels</summary>
		///<param name="width">Represents the width of the bitmap</param>
		///<param name="Values">The plotpoints of the PieChart</param>
		///<param name="brushes">The brushes the chart should be using.</param>
		///<param name="chartSettings">The settings of the Chart</param>
		public PieChart(int Width, double[] Values, SolidBrush[] brushes, Configuration.ChartConfiguration chartSettings)
			: this(Width, Values, null, brushes, chartSettings) { }

		///<returns>The PieChart as a Bitmap byte array</returns>
		public override byte[] Execute()
		{
			// Must run before saving, because the pie itself is drawn only here, onto the area
			// above the legend.
			splitAndMergeBitmap();
			MemoryStream imageStream = new MemoryStream();
			bitmap.Save(imageStream, ImageFormat.Bmp);
			// The bitmap is disposed here, so Execute can be called only once per instance.
			bitmap.Dispose();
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
			// Draws the legend into the bottom of bitmap and returns a blank bitmap for the area
			// above it.
			legendBitmap = legendizer.SplitUpBitmap(ref bitmap);
			width = legendBitmap.Width;
			height = legendBitmap.Height;
			graph.Dispose();
			graph = Graphics.FromImage(legendBitmap);
			// Leaves a 10-pixel margin so the pie fits inside the chart area's height.
			diameter = height - 10;
			drawChart();
			// The chart area is copied onto the top of the full bitmap; the legend stays below it.
			graph.Dispose();
			graph = Graphics.FromImage(bitmap);
			graph.DrawImage(legendBitmap, 0, 0);
			graph.Dispose();
			legendBitmap.Dispose();
		}

		///<summary>Converts the values of the PieChart to the correct values between 0 and 360</summary>
		protected override void SetDimensions()
		{
			double tempVal;
			double conversionFactor = 0.0;
			double sum = 0.0;
			foreach (double val in Values)
			{
				tempVal = (double)val;
				sum += tempVal;
			}
			conversionFactor = 360 / sum;
			double[] temp = new double[Values.Length];
			for (int i = 0; i < Values.Length; i++)
			{
				temp[i] = conversionFactor * Values[i];
			}

			this.Values = temp;
		}
	}
}
