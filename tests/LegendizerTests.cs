using System.Drawing;
using Charting.Configuration;
using Charting.Helpers;
using Xunit;
using static Charting.Tests.ChartTests;

namespace Charting.Tests
{
	public class LegendizerTests
	{
		[Fact]
		public void TheLegendBandHoldsEveryRowItWrapsInto()
		{
			string[] legend = { "Rent (10)", "Food (11)", "Travel (12)" };
			for (int width = 150; width <= 320; width++)
			{
				Bitmap b = new Bitmap(width, 200);
				Graphics.FromImage(b).Clear(Color.White);
				int top = new Legendizer(legend, brushes(Red, Green, Blue), new ChartConfiguration()).SplitUpBitmap(ref b).Height;

				bool found = false;
				for (int y = top; y < 200 && !found; y++)
				{
					for (int x = 0; x < width && !found; x++)
					{
						found = same(Blue, b.GetPixel(x, y));
					}
				}
				Assert.True(found, "the last swatch at width " + width);
			}
		}
	}
}
