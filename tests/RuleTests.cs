using System.Drawing;
using System.Linq;
using Charting.Configuration;
using Xunit;
using static Charting.Tests.ChartTests;

namespace Charting.Tests
{
	/// <summary>The rules the charts rest on: brushes and palette, the y axis step, and edge cases of single charts.</summary>
	public class RuleTests
	{
		[Theory]
		[InlineData(2, new[] { 0, 1, 0, 1, 1 })]
		[InlineData(3, new[] { 0, 1, 2, 0, 1 })]
		public void BrushesShorterThanTheValuesRepeatAndTheOddOneOutTakesTheMiddleBrush(int count, int[] expected)
		{
			Color[] colors = { Red, Green, Blue };
			double[] values = { 12, 37, 25, 8, 19 };
			Bitmap b = draw(new BarChart(400, 300, "Month", "Sales", values, brushes(colors.Take(count).ToArray())));
			CoordinateSystem axes = ChartTests.axes(400, 300, "Month", "Sales", values);

			for (int i = 0; i < values.Length; i++)
			{
				PointF middle = bar(axes, 5, i);
				Assert.True(same(colors[expected[i]], at(b, middle.X, middle.Y)), "bar " + i);
			}
		}

		[Fact]
		public void BarNumbersStandCentredUnderTheirBars()
		{
			double[] values = { 12, 37, 25, 8, 19 };
			Bitmap b = draw(new BarChart(400, 300, "Month", "Sales", values));
			CoordinateSystem axes = ChartTests.axes(400, 300, "Month", "Sales", values);
			int left = (int)axes.LowerLeftPoint.X, slot = (int)(axes.LowerRightPoint.X - axes.LowerLeftPoint.X) / 5, first = int.MaxValue, last = -1;

			for (int x = left + 2; x < left + slot - 2; x++)
			{
				for (int y = (int)axes.LowerLeftPoint.Y + 2; y < axes.LowerLeftPoint.Y + 15; y++)
				{
					if (!same(b.GetPixel(x, y), Color.White))
					{
						first = System.Math.Min(first, x);
						last = x;
					}
				}
			}

			Assert.True(last >= 0, "the first bar's number is under it");
			Assert.InRange((first + last) / 2.0, left + slot / 2.0 - slot / 8.0, left + slot / 2.0 + slot / 8.0);
		}

		[Fact]
		public void GeneratedPaletteRepeatsAfterTheHalvedValueCount()
		{
			Color[] palette = { Color.FromArgb(251, 177, 164), Color.FromArgb(207, 183, 139), Color.FromArgb(255, 189, 113),
				Color.FromArgb(180, 208, 150), Color.FromArgb(248, 223, 122), Color.FromArgb(243, 148, 63) };
			TubeChart chart = new TubeChart(1200, new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }, new ChartConfiguration());
			Bitmap b = draw(chart);

			for (int i = 0; i < 12; i++)
			{
				Assert.True(same(palette[i % 6], tubeSegment(b, chart.imageMap[i])), "segment " + i);
			}
		}

		[Theory]
		[InlineData(37, 4, 10)]
		[InlineData(0.5, 0.05, 10)]
		[InlineData(7, 1, 7)]
		public void YAxisStepIsAboutATenthOfTheMaximumRoundedToOneDigit(double maximum, double step, int steps)
		{
			CoordinateSystem axes = ChartTests.axes(400, 300, "", "", new double[] { maximum / 2, maximum });

			Assert.Equal(step, axes.GoodStep, 10);
			Assert.Equal(steps, axes.NumberOfSteps);
		}

		[Fact]
		public void PieLegendFontShrinksToNoLessThanOnePoint()
		{
			double[] values = Enumerable.Range(1, 25).Select(i => (double)i).ToArray();
			string[] legend = values.Select(v => "L" + v).ToArray();

			Assert.Equal(new Size(100, 100), draw(new PieChart(100, values, legend)).Size);
		}

		[Fact]
		public void FunnelChartWithoutValuesIsOnePixel()
		{
			Assert.Equal(new Size(1, 1), draw(new FunnelChart(300, 300, null)).Size);
		}

		[Fact]
		public void TubeChartMapsEachValueToItsShareOfTheTubeAndTheSelectedOneToFullHeight()
		{
			TubeChart chart = new TubeChart(500, null, 2, null, null, new double[] { 1, 3 }, new ChartConfiguration());
			draw(chart);
			int[] first = chart.imageMap[0], second = chart.imageMap[1];

			Assert.Equal(5, first[2]);
			Assert.Equal(first[0], second[2]);
			Assert.Equal(3, (double)(second[0] - second[2]) / (first[0] - first[2]), 1);
			Assert.True(second[1] < first[1] && second[3] > first[3], "the selected value stands taller");
		}
	}
}
