using System;
using System.Drawing;
using System.Threading.Tasks;
using Charting.Configuration;
using Xunit;
using static Charting.Tests.ChartTests;

namespace Charting.Tests
{
	/// <summary>The axes under the bar and line charts, at the edges of their input: nothing above zero, one value, one label.</summary>
	public class AxisTests
	{
		private static readonly Size size = new Size(400, 300);

		/// <summary>Runs the drawing on a task of its own, so that an endless loop fails the test instead of hanging the run.</summary>
		private static T within<T>(Func<T> run)
		{
			Task<T> task = Task.Run(run);
			Assert.True(task.Wait(20000), "drawn in time");
			return task.Result;
		}

		private static CoordinateSystem3D axes3D(double[] values, Chart parent)
		{
			CoordinateSystem3D axes = new CoordinateSystem3D(Graphics.FromImage(new Bitmap(400, 300)), "", "", values, new ChartConfiguration());
			axes.ParentChart = parent;
			axes.Execute();
			return axes;
		}

		[Fact]
		public void ValuesNoneAboveZeroGiveOneStepOfOne()
		{
			double[] values = { 0, -4 };
			CoordinateSystem axes = within(() => ChartTests.axes(400, 300, "", "", values));
			CoordinateSystem3D axes3D = within(() => AxisTests.axes3D(values, null));

			Assert.Equal(new double[] { 1, 1, 1, 1 }, new double[] { axes.GoodStep, axes.NumberOfSteps, axes3D.GoodStep, axes3D.NumberOfSteps });
			Assert.Equal(size, within(() => draw(new MultiLineChart(400, 300, new double[][] { new double[] { 0, 0 } }))).Size);
		}

		[Fact]
		public void OneLabelLeavesTheAxisNumbered()
		{
			double[] values = { 12, 37, 25 };
			string[] one = { "Jan" };

			Assert.Equal(new LineChart(400, 300, "", "", values).Execute(), new LineChart(400, 300, "", "", one, values).Execute());
			Assert.Equal(new BarChart3D(400, 300, "", "", values).Execute(), new BarChart3D(400, 300, "", "", one, values).Execute());
		}

		[Fact]
		public void OneValueIsDrawnFromTheLeftEdge()
		{
			double[] one = { 5 };
			Bitmap line = draw(new LineChart(400, 300, "", "", one));
			CoordinateSystem axes = ChartTests.axes(400, 300, "", "", one);
			axes3D(one, new BarChart(400, 300, "", "", one));

			Assert.True(same(new ChartConfiguration().GridColor.Color, at(line, axes.LowerLeftPoint.X, (axes.LowerLeftPoint.Y + axes.UpperLeftPoint.Y) / 2)));
			Assert.Equal(size, draw(new BarChart(400, 300, "", "", one)).Size);
		}
	}
}
