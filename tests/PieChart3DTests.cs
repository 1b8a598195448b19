using System.Drawing;
using Xunit;
using static Charting.Tests.ChartTests;

namespace Charting.Tests
{
	public class PieChart3DTests
	{
		[Theory]
		[InlineData(new double[] { 1, 1, 3 }, new double[] { 36, 108, 252 })]
		[InlineData(new double[] { 80, 10, 10 }, new double[] { 144, 306, 342 })]
		public void EverySliceIsDrawnOnTopWithItsBrushWhereverTheBoundaryNearest270Lies(double[] values, double[] middles)
		{
			Color[] colors = { Red, Green, Blue };
			Bitmap b = draw(new PieChart3D(400, values, null, brushes(colors)));

			for (int i = 0; i < values.Length; i++)
			{
				Assert.True(same(colors[i], pieTop(b, middles[i])), "slice " + i);
			}
		}
	}
}
