using System;
using System.Drawing;

namespace Charting.Helpers
{
	/// <summary>
	/// Draws a row-wrapping colour legend at the bottom of a chart bitmap and hands back a blank
	/// bitmap for the chart area.
	/// </summary>
	public class Legendizer
	{
		int width, height;
		string[] Legend;
		SolidBrush[] brushes;
		Bitmap legendPart, source;
		Charting.Configuration.ChartConfiguration chartSettings;
		float space = 5;

		///<summary>Initializes a new instance of <see cref="Legendizer"/></summary>
		/// <param name="Legend">A list of strings with labels for the <see cref="brushes"/></param>
		/// <param name="brushes">The brushes for the chart</param>
		/// <param name="chartSettings">The settings used to draw the legend</param>
		public Legendizer(String[] Legend, SolidBrush[] brushes, Charting.Configuration.ChartConfiguration chartSettings)
		{
			this.chartSettings = chartSettings;
			this.Legend = Legend;
			this.brushes = brushes;
		}

		///<summary>Draws the legend at the bottom of the source bitmap</summary>
		///<returns>A new Bitmap for the chart area above the legend</returns>
		public Bitmap SplitUpBitmap(ref Bitmap source)
		{
			this.source = source;
			this.width = source.Width;
			// Measuring needs this.source, so it must be assigned first.
			Graphics measureGraph = Graphics.FromImage(source);
			this.height = (int)getLabelHeight(Legend, measureGraph, chartSettings);
			measureGraph.Dispose();

			this.legendPart = new Bitmap(width, height);

			Graphics legendGraph = Graphics.FromImage(legendPart);
			performLabeling(legendGraph);
			legendGraph.Dispose();
			Graphics PieChartGraph = Graphics.FromImage(this.source);

			// Draws the legend in place on the caller's bitmap; the ref argument is never
			// reassigned.
			PieChartGraph.DrawImage(legendPart, 0, source.Height - height);
			PieChartGraph.Dispose();
			Bitmap chartBitmap = new Bitmap(source.Width, source.Height - height);
			return chartBitmap;
		}

		///<summary>Paints/appends the legend in the right colors at the bottom of the chart bitmap</summary>
		private void performLabeling(Graphics graph)
		{
			float colorSize, LabelHeight, labelSize; ;
			float tempWidth = 0;
			labelSize = space;
			float lastBottomPos = space;
			float topPos = space;

			colorSize = chartSettings.SigningFont.Size;
			//space for the color

			LabelHeight = graph.MeasureString(Legend[0], chartSettings.SigningFont).Height;
			for (int i = 0; i < Legend.Length; i++)
			{
				tempWidth = colorSize + space + graph.MeasureString(Legend[i], chartSettings.SigningFont).Width + space;
				// Starts a new row when the entry would reach the bitmap width; each entry is a
				// swatch, a space, the text and a space.
				if (labelSize + tempWidth  < width)
				{
					lastBottomPos = labelSize;
					labelSize += tempWidth;
				}
				else
				{
					lastBottomPos = space;
					labelSize = space + tempWidth;
					topPos += LabelHeight + space;
				}
				graph.FillRectangle(brushes[i], lastBottomPos, topPos + (LabelHeight - colorSize) / 2, colorSize, colorSize);//display color
				graph.DrawRectangle(chartSettings.DrawingPen, lastBottomPos, topPos + (LabelHeight - colorSize) / 2, colorSize, colorSize);
				lastBottomPos += colorSize;
				lastBottomPos += space;
				graph.DrawString(Legend[i], chartSettings.SigningFont, chartSettings.SigningBrush, lastBottomPos, topPos);//display text
			}
		}

		///<returns>The labelheight of the entire Legend</returns>
		private float getLabelHeight(String[] Legend, Graphics graph, Charting.Configuration.ChartConfiguration chartSettings)
		{
			float labelHeight, tempWidth;
			float labelSize = this.space;
			tempWidth = 0;
			float colorSize = this.chartSettings.SigningFont.Size;
			labelHeight = this.space + (graph.MeasureString(Legend[0], this.chartSettings.SigningFont).Height) + this.space;
			foreach (String label in Legend)
			{
				tempWidth = colorSize + space;//space for the color
				tempWidth += graph.MeasureString(label, this.chartSettings.SigningFont).Width + space;
				labelSize += tempWidth;
				// Adds a row when the entry would reach the source width, by the same rule as
				// performLabeling.
				if (labelSize >= source.Width)
				{
					labelSize = space + tempWidth;
					labelHeight += graph.MeasureString(label, this.chartSettings.SigningFont).Height;
					labelHeight += space;
				}
			}
			return labelHeight;
		}
	}
}
