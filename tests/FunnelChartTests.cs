using System.Drawing;
using System.Linq;
using Charting.Configuration;
using Xunit;
using static Charting.Tests.ChartTests;

namespace Charting.Tests
{
	public class FunnelChartTests
	{
		private static readonly double[] values = { 12, 37, 25, 8, 19 };

		[Fact]
		public void SegmentsStandApartByTheDefaultSpace()
		{
			Bitmap b = draw(new FunnelChart(300, 300, values, null, brushes(Red, Green, Red, Green, Blue)));
			int y = 6;
			while (same(Blue, b.GetPixel(145, y)))
			{
				y++;
			}

			Assert.Contains(Color.White.ToArgb(), new[] { y, y + 1, y + 2, y + 3 }.Select(row => b.GetPixel(145, row).ToArgb()));
		}

		[Fact]
		public void FractionalValuesFillTheFunnelToItsTop()
		{
			Bitmap b = draw(new FunnelChart(300, 300, new double[] { 1.5, 1.5, 1.5 }, null, brushes(Red, Green, Blue)));

			Assert.True(same(Blue, b.GetPixel(145, 10)));
		}

		[Fact]
		public void AnAlternatingFunnelsLegendTakesTheSegmentsColours()
		{
			FunnelChart chart = new FunnelChart(300, 300, new double[] { 12, 37, 25, 8 });
			chart.Alternating = true;
			Bitmap b = draw(chart);
			Color even = new ComplexChartConfiguration().EvenColor.Color;

			Assert.Contains(even.ToArgb(), Enumerable.Range(0, 300).Select(y => b.GetPixel(9, y).ToArgb()));
		}
	}
}
