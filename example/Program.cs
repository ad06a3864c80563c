using System;
using System.ComponentModel;
using SysaVo.ChartFX;
using SysaVo.ChartFX.Statistical.Server;

namespace SysaVo.ChartFX.Statistical.Example
{
	/// <summary>
	/// Does the host's part: a chart with two series, and the extension attached to it the public
	/// way. The stand-in chart holds no licence, so the attach is refused.
	/// </summary>
	internal static class Program
	{
		private static int Main()
		{
			Chart chart = new Chart();
			chart.SetValues(new double[,] { { 3, 5, 4, 6, 7 }, { 2, 4, 5, 3, 6 } }, null);

			Statistics statistics = new Statistics();
			try
			{
				statistics.Chart = chart;
				Console.WriteLine("Attached.");
			}
			catch (LicenseException e)
			{
				Console.WriteLine("Refused: " + e.Message);
			}
			Console.WriteLine("The chart holds a Statistics extension: " + (chart.Extensions.Find(typeof(Statistics)) != null));
			return 0;
		}
	}
}
