using System.Drawing;
using Charting.Configuration;
using Xunit;
using static Charting.Tests.ChartTests;

namespace Charting.Tests
{
	public class MultiLineChartTests
	{
		private static readonly double[][] values = { new double[] { 12, 37, 25, 8, 19 }, new double[] { 5, 9, 30, 14, 22 } };

		[Fact]
		public void XLabelsForEveryPointOfALineAreDrawn()
		{
			string[] months = { "Jan", "Feb", "Mar", "Apr", "May" };

			Assert.NotEqual(new MultiLineChart(400, 300, "", "", null, values, null, null, new ChartConfiguration()).Execute(),
				new MultiLineChart(400, 300, "", "", months, values, null, null, new ChartConfiguration()).Execute());
		}

		[Fact]
		public void AxisLabelsAreDrawnOnceAsOnTheLineChart()
		{
			double[] line = values[0];
			Bitmap multi = draw(new MultiLineChart(400, 300, "Month", "Sales", new double[][] { line }, null));
			Bitmap single = draw(new LineChart(400, 300, "Month", "Sales", line));
			float axis = axes(400, 300, "Month", "Sales", line).LowerLeftPoint.X;

			for (int x = 0; x < axis - 1; x++)
			{
				for (int y = 0; y < 300; y++)
				{
					Assert.Equal(single.GetPixel(x, y), multi.GetPixel(x, y));
				}
			}
		}
	}
}
