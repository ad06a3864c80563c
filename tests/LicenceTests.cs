/*
 * Setting Chart directly must throw a LicenseException and leave neither the Statistics nor the
 * chart attached.
 */
using System.ComponentModel;
using SysaVo.ChartFX.Statistical.Server;
using Xunit;

namespace SysaVo.ChartFX.Statistical.Tests
{
	public class LicenceTests
	{
		[Fact]
		public void AttachingThePublicWayIsRefusedAndLeavesNothingAttached()
		{
			Chart chart = Host.NewChart(new double[,] { { 1, 2, 3 } });
			Statistics stats = new Statistics();

			LicenseException e = Assert.Throws<LicenseException>(() => stats.Chart = chart);

			Assert.Contains("Statistical", e.Message);
			Assert.Null(stats.Chart);
			Assert.Null(chart.Extensions.Find(typeof(Statistics)));
		}
	}
}
