using System;
using System.IO;

namespace Charting.Example
{
	/// <summary>
	/// Draws one chart of each kind and writes them as .bmp files into the folder given as the
	/// first argument.
	/// </summary>
	public class Program
	{
		public static void Main(string[] args)
		{
			string folder = args.Length > 0 ? args[0] : ".";
			Directory.CreateDirectory(folder);

			string[] months = new string[] { "Jan", "Feb", "Mar", "Apr", "May" };
			double[] sales = new double[] { 12, 37, 25, 8, 19 };
			double[][] lines = new double[][] { sales, new double[] { 5, 9, 30, 14, 22 } };
			string[] costs = new string[] { "Rent", "Food", "Travel" };
			double[] amounts = new double[] { 250, 120, 80 };

			save(folder, "bar", new BarChart(400, 300, "Month", "Sales", months, sales).Execute());
			save(folder, "bar3d", new BarChart3D(400, 300, "Month", "Sales", months, sales).Execute());
			save(folder, "line", new LineChart(400, 300, "Month", "Sales", months, sales).Execute());
			save(folder, "multiline", new MultiLineChart(400, 300, "Month", "Sales", lines, new string[] { "2025", "2026" }).Execute());
			save(folder, "pie", new PieChart(300, amounts, costs).Execute());
			save(folder, "pie3d", new PieChart3D(300, amounts, costs).Execute());
			save(folder, "funnel", new FunnelChart(300, 300, sales, months).Execute());
			save(folder, "tube", new TubeChart(500, costs, amounts, new Configuration.ChartConfiguration()).Execute());
		}

		private static void save(string folder, string name, byte[] bitmap)
		{
			string path = Path.Combine(folder, name + ".bmp");
			File.WriteAllBytes(path, bitmap);
			Console.WriteLine(path);
		}
	}
}
