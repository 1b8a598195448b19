using System;
using System.Drawing;

namespace Charting
{
	/// <summary>
	/// Base for charts that draw into one bitmap; subclasses fill the fields and Execute returns
	/// the finished image as BMP bytes.
	/// </summary>
	public abstract class Chart
	{
		protected Graphics graph;
		protected int height, width;
		/// <summary>
		/// Only the subclasses use these values; PieChart and MultiLineChart keep their data in
		/// their own fields.
		/// </summary>
		protected double[] xValues, yValues;
		protected RectangleF rectF;
		protected Bitmap bitmap;

		///<summary>Used to do the calculations for the chart to be executed</summary>
		///<returns>The Chart as a Bitmap byte array</returns>
		public abstract Byte[] Execute();

		///<summary>Used to set the fields for the chart to be executed in the correct dimensions</summary>
		protected abstract void SetDimensions();
	}
}
