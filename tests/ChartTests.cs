using System;
using System.Drawing;
using System.IO;
using Charting.Configuration;
using Xunit;

// libgdiplus draws text unreliably from several threads at once, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Charting.Tests
{
	/// <summary>
	/// One test a chart: each is drawn through its public constructor and Execute, read back from
	/// the BMP bytes, and checked where the drawing code puts a colour.
	/// </summary>
	public class ChartTests
	{
		internal static readonly Color Red = Color.FromArgb(255, 0, 0), Green = Color.FromArgb(0, 160, 0), Blue = Color.FromArgb(0, 0, 255);

		internal static SolidBrush[] brushes(params Color[] colors)
		{
			return Array.ConvertAll(colors, c => new SolidBrush(c));
		}

		internal static Bitmap draw(Chart chart)
		{
			return new Bitmap(new MemoryStream(chart.Execute()));
		}

		internal static bool same(Color a, Color b)
		{
			return a.R == b.R && a.G == b.G && a.B == b.B;
		}

		internal static Color at(Bitmap b, double x, double y)
		{
			return b.GetPixel((int)Math.Round(x), (int)Math.Round(y));
		}

		/// <summary>The axes a chart of this size and these values lays out, run on a bitmap of its own.</summary>
		internal static CoordinateSystem axes(int width, int height, string xMark, string yMark, double[] values)
		{
			CoordinateSystem axes = new CoordinateSystem(Graphics.FromImage(new Bitmap(width, height)), xMark, yMark, values, new ChartConfiguration());
			axes.Execute();
			return axes;
		}

		internal static PointF bar(CoordinateSystem axes, int count, int i)
		{
			float slot = (axes.LowerRightPoint.X - axes.LowerLeftPoint.X) / count;
			return new PointF(axes.LowerLeftPoint.X + (i + 0.5f) * slot, axes.LowerLeftPoint.Y - 3);
		}

		internal static PointF point(CoordinateSystem axes, double x, double value)
		{
			float height = axes.LowerLeftPoint.Y - axes.UpperLeftPoint.Y;
			return new PointF(axes.LowerLeftPoint.X + (float)x * (axes.LowerRightPoint.X - axes.LowerLeftPoint.X),
				axes.LowerLeftPoint.Y - (float)(height / axes.NumberOfSteps / axes.GoodStep * value));
		}

		/// <summary>A thin anti-aliased line of a pure colour leaves that channel well above the others near its points.</summary>
		internal static bool lineNear(Bitmap b, PointF p, Func<Color, int> channel)
		{
			for (int x = (int)p.X - 2; x <= (int)p.X + 2; x++)
			{
				for (int y = (int)p.Y - 2; y <= (int)p.Y + 2; y++)
				{
					Color c = b.GetPixel(x, y);
					if (channel(c) - (c.R + c.G + c.B - channel(c)) / 2 > 80)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>The first row from the top at which a column leaves the white background.</summary>
		internal static int firstDrawn(Bitmap b, int x, int from)
		{
			int y = from;
			while (same(b.GetPixel(x, y), Color.White))
			{
				y++;
			}
			return y;
		}

		internal static void assertShade(Color expectedHueOf, double brightness, Color actual)
		{
			Assert.Equal(brightness, actual.GetBrightness(), 2);
			double hue = Math.Abs(actual.GetHue() - expectedHueOf.GetHue());
			Assert.InRange(Math.Min(hue, 360 - hue), 0, 2);
		}

		[Fact]
		public void BarChart_FillsEachBarInTheAlternatingColours()
		{
			double[] values = { 12, 37, 25, 8, 19 };
			Bitmap b = draw(new BarChart(400, 300, "Month", "Sales", values));
			CoordinateSystem axes = ChartTests.axes(400, 300, "Month", "Sales", values);

			Assert.Equal(new Size(400, 300), b.Size);
			ComplexChartConfiguration settings = new ComplexChartConfiguration();
			for (int i = 0; i < values.Length; i++)
			{
				Color expected = i % 2 == 0 ? settings.OddColor.Color : settings.EvenColor.Color;
				PointF middle = bar(axes, 5, i);
				Assert.True(same(expected, at(b, middle.X, middle.Y)), "bar " + i);
			}
		}

		[Fact]
		public void BarChart3D_ShadesTheTopAndRightFacesOfTheFrontColour()
		{
			double[] values = { 12, 37, 25, 8, 19 };
			Bitmap b = draw(new BarChart3D(400, 300, "Month", "Sales", values));
			CoordinateSystem axes = ChartTests.axes(400, 300, "Month", "Sales", values);
			Color front = new ComplexChartConfiguration().OddColor.Color;
			PointF last = bar(axes, 5, 4), top = point(axes, 0, 19);

			Assert.Equal(new Size(400, 300), b.Size);
			Assert.True(same(front, at(b, last.X, last.Y)));
			assertShade(front, 0.45, at(b, last.X + 5, top.Y - 5));
			assertShade(front, 0.5, at(b, axes.LowerRightPoint.X + 3, (top.Y + axes.LowerLeftPoint.Y) / 2));
		}

		[Fact]
		public void LineChart_DrawsTheLineThroughEachValue()
		{
			double[] values = { 12, 37, 25, 8, 19 };
			ChartConfiguration settings = new ChartConfiguration();
			settings.DrawingPen = new Pen(Red, 5);
			Bitmap b = draw(new LineChart(400, 300, "Month", "Sales", values, settings));
			CoordinateSystem axes = ChartTests.axes(400, 300, "Month", "Sales", values);

			Assert.Equal(new Size(400, 300), b.Size);
			for (int i = 0; i < values.Length - 1; i++)
			{
				PointF from = point(axes, i / 4.0, values[i]), to = point(axes, (i + 1) / 4.0, values[i + 1]);
				Assert.True(same(Red, at(b, (from.X + to.X) / 2, (from.Y + to.Y) / 2)), "segment " + i);
			}
		}

		[Fact]
		public void MultiLineChart_DrawsEachLineInItsColourFromTheOrigin()
		{
			double[][] values = { new double[] { 12, 37, 25, 8, 19 }, new double[] { 5, 9, 30, 14, 22 } };
			Bitmap b = draw(new MultiLineChart(400, 300, "Month", "Sales", values, null, brushes(Red, Blue), new ChartConfiguration()));
			CoordinateSystem axes = ChartTests.axes(400, 300, "Month", "Sales", values[0]);

			Assert.Equal(new Size(400, 300), b.Size);
			for (int i = 0; i < 5; i++)
			{
				Assert.True(lineNear(b, point(axes, (i + 1) / 5.0, values[0][i]), c => c.R), "red point " + i);
				Assert.True(lineNear(b, point(axes, (i + 1) / 5.0, values[1][i]), c => c.B), "blue point " + i);
			}
		}

		[Fact]
		public void PieChart_DrawsEachValueAsItsShareOf360DegreesAboveTheLegend()
		{
			Bitmap b = draw(new PieChart(300, new double[] { 1, 1, 2 }, new string[] { "A", "B", "C" }, brushes(Red, Green, Blue)));
			int top = firstDrawn(b, 150, 0), bottom = top;
			while (!same(b.GetPixel(150, bottom + 1), Color.White))
			{
				bottom++;
			}
			double r = (bottom - top) / 4.0, cy = (top + bottom) / 2.0;

			Assert.Equal(new Size(300, 300), b.Size);
			Assert.True(same(Red, at(b, 150 + r * Math.Cos(Math.PI / 4), cy + r * Math.Sin(Math.PI / 4))));
			Assert.True(same(Green, at(b, 150 - r * Math.Cos(Math.PI / 4), cy + r * Math.Sin(Math.PI / 4))));
			Assert.True(same(Blue, at(b, 150, cy - r)));
			Assert.True(same(Red, b.GetPixel(9, firstDrawn(b, 9, bottom + 1) + 4)), "first swatch of the legend");
		}

		/// <summary>The top face of a 400 pixel PieChart3D: its ellipse is 340 by 186 pixels, centred across.</summary>
		internal static Color pieTop(Bitmap b, double degrees)
		{
			double cy = firstDrawn(b, 200, 0) + 93, angle = degrees * Math.PI / 180;
			return at(b, 200 + 40 * Math.Cos(angle), cy + 40 * Math.Sin(angle));
		}

		[Fact]
		public void PieChart3D_DrawsTheSlicesOnTopAndTheirShadeOnTheRim()
		{
			Bitmap b = draw(new PieChart3D(400, new double[] { 250, 120, 80 }, new string[] { "Rent", "Food", "Travel" }, brushes(Red, Green, Blue)));

			Assert.Equal(new Size(400, 400), b.Size);
			Assert.True(same(Red, pieTop(b, 100)));
			Assert.True(same(Green, pieTop(b, 248)));
			Assert.True(same(Blue, pieTop(b, 328)));
			assertShade(Red, 0.45, b.GetPixel(220, firstDrawn(b, 200, 0) + 206));
		}

		[Fact]
		public void FunnelChart_FillsTheTopSegmentAndShadesItsShadow()
		{
			Bitmap b = draw(new FunnelChart(300, 300, new double[] { 12, 37, 25, 8, 19 }, null, brushes(Red, Green, Red, Green, Blue)));

			Assert.Equal(new Size(300, 300), b.Size);
			Assert.True(same(Blue, b.GetPixel(145, 10)));
			assertShade(Blue, 0.2, b.GetPixel(290, 13));
		}

		/// <summary>Inside a segment that is not selected, one horizontal radius right of its middle: past the grey left end.</summary>
		internal static Color tubeSegment(Bitmap b, int[] area)
		{
			return b.GetPixel((area[0] + area[2]) / 2 + 3 * (area[3] - area[1]) / 16, (area[1] + area[3]) / 2);
		}

		[Fact]
		public void TubeChart_FillsEachSegmentWithItsBrush()
		{
			TubeChart chart = new TubeChart(500, new string[] { "A", "B", "C" }, brushes(Red, Green, Blue), new double[] { 1, 2, 3 }, new ChartConfiguration());
			Bitmap b = draw(chart);

			Assert.Equal(new Size(500, 150), b.Size);
			Color[] expected = { Red, Green, Blue };
			for (int i = 0; i < 3; i++)
			{
				Assert.True(same(expected[i], tubeSegment(b, chart.imageMap[i])), "segment " + i);
			}
		}
	}
}
