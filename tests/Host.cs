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
		internal static Chart NewChart(double[,] values, double[] xValues = null)
		{
			Chart chart = new Chart();
			chart.SetValues(values, xValues);
			return chart;
		}

		internal static Statistics Attach(Chart chart)
		{
			Statistics stats = new Statistics();
			((IRequiresDisplayInfo)stats).SetDisplayInfo(chart);
			chart.Extensions.Register(stats);
			stats.AttachLicensed(chart);
			((IExtensionX)stats).InitializeCommands(chart.Commands);
			stats.Gallery.Attach(chart.Extensions);
			return stats;
		}
	}
}
