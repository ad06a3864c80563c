using System.Drawing;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Statistical.Server;

namespace SysaVo.ChartFX.Statistical.Tests
{
	/// <summary>
	/// Does what the host does once an attach has passed the licence check; the check itself stays
	/// in force for every public attach.
	/// </summary>
	internal static class Host
	{
		internal static double[,] Rows(params double[][] series)
		{
			double[,] values = new double[series.Length, series[0].Length];
			for (int s = 0; s < series.Length; s++)
				for (int p = 0; p < series[s].Length; p++)
					values[s, p] = series[s][p];
			return values;
		}

		internal static Bitmap Paint(Chart chart, int width = 400)
		{
			Bitmap bmp = new Bitmap(width, 300);
			using (Graphics g = Graphics.FromImage(bmp))
				chart.PaintChart(g, new Rectangle(0, 0, width, 300));
			return bmp;
		}

		internal static Chart NewChart(double[,] values, double[] xValues = null)
		{
			Chart chart = new Chart();
			chart.SetValues(values, xValues);
			return chart;
		}

		/// <summary>
		/// Attaches a new Statistics, or one read from a copied chart, which holds its galleries
		/// already.
		/// </summary>
		internal static Statistics Attach(Chart chart, Statistics copy = null)
		{
			Statistics stats = copy ?? new Statistics();
			if (copy != null)
				stats.Gallery.Attach(chart.Extensions);
			((IRequiresDisplayInfo)stats).SetDisplayInfo(chart);
			chart.Extensions.Register(stats);
			stats.AttachLicensed(chart);
			((IExtensionX)stats).InitializeCommands(chart.Commands);
			if (copy == null)
				stats.Gallery.Attach(chart.Extensions);
			return stats;
		}
	}
}
