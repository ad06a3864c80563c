/*
 * Checks the legend box that Statistics builds for its studies. Each row holds a study's text and
 * one formatted value per calculator, narrowed by SelectedSeries and ShowValues. When shown, the
 * legend takes width from the plot, and a click on a row toggles that study's constant lines. The
 * legend command's state follows the studies and LegendBox, and the command is removed on detach.
 */
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Statistical.Server;
using Xunit;

namespace SysaVo.ChartFX.Statistical.Tests
{
	public class LegendTests
	{
		private static Statistics Attach(out Chart chart)
		{
			chart = Host.NewChart(new double[,] { { 2, 4, 4, 4, 5, 5, 7, 9 }, { 3, 5, 6, 7, 7, 8, 9, 11 } });
			// The invariant culture settles the N4 formatting the rows are compared against.
			chart.Culture = CultureInfo.InvariantCulture;
			return Host.Attach(chart);
		}

		private static string[][] Rows(Statistics stats)
		{
			return stats.LegendBoxObj.Rows.Select(r => r.Value).ToArray();
		}

		[Fact]
		public void RowsShowTextsAndAValueColumnPerCalculator()
		{
			Chart chart;
			Statistics stats = Attach(out chart);
			stats.Studies.Add(StudyGroup.CentralTendencyMedian);
			stats.LegendBox = true;

			string[][] rows = Rows(stats);
			// The group adds a header row with no values, then its studies. B's median is (7 + 7)
			// / 2 and its range is 11 − 3.
			Assert.Equal(new[] { "Central Tendency", null, null }, rows[0]);
			Assert.Equal(new[] { "Median", "4.5000", "7.0000" }, rows[1]);
			Assert.Equal(new[] { "Range", "7.0000", "8.0000" }, rows[2]);

			chart.SetValues(new double[,] { { 1, 3 }, { 10, 20 } }, null);
			Assert.Equal(new[] { "Median", "2.0000", "15.0000" }, Rows(stats)[1]);

			// Selecting series 1 keeps only its value column.
			stats.SelectedSeries = 1;
			Assert.Equal(new[] { "Median", "15.0000" }, Rows(stats)[1]);

			stats.LegendBoxObj.ShowValues = false;
			Assert.Equal(new[] { "Median" }, Rows(stats)[1]);

			stats.LegendBoxObj.ShowValues = true;
			// A Value that has been set replaces the computed value in the row.
			stats.Studies[1].Value = 1;
			Assert.Equal(new[] { "Median", "1.0000" }, Rows(stats)[1]);
		}

		[Fact]
		public void TheLegendIsPaintedBesideThePlotAndAClickTogglesAConstantLine()
		{
			Chart chart;
			Statistics stats = Attach(out chart);
			StudyConstant mean = (StudyConstant)stats.Studies.Add(Analysis.Mean);
			mean.Color = Color.Magenta;
			mean.Bold = true;

			Host.Paint(chart, 500);
			int fullWidth = chart.AxisX.ValueToPixel(chart.AxisX.Max);
			stats.LegendBox = true;
			Bitmap bmp = Host.Paint(chart, 500);
			int plotRight = chart.AxisX.ValueToPixel(chart.AxisX.Max);
			// The legend must take more than 50 pixels from the plot's width.
			Assert.True(plotRight < fullWidth - 50);
			bool text = false;
			for (int x = plotRight + 20; x < 500; x++)
				for (int y = 0; y < 40; y++)
					text |= bmp.GetPixel(x, y).GetBrightness() < 0.3;
			Assert.True(text);

			// The study's row is the first one, 4 pixels below the top of the box, whose left
			// border is the first gray pixel right of the plot's.
			int left = plotRight + 2;
			while (bmp.GetPixel(left, 150).ToArgb() != Color.Gray.ToArgb())
				left++;
			// y = 8 is 4 pixels below the box top, inside the first row.
			MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, left + 20, 8, 0);
			Assert.True(((IMouseX)stats).MouseDown(click));
			Assert.True(mean.Visible);
			// The mean study draws one constant line per calculator.
			Assert.Equal(2, chart.ConstantLines.Count);
			Assert.True(((IMouseX)stats).MouseDown(click));
			Assert.False(mean.Visible);
			Assert.Empty(chart.ConstantLines);

			stats.LegendBox = false;
			Host.Paint(chart, 500);
			Assert.Equal(fullWidth, chart.AxisX.ValueToPixel(chart.AxisX.Max));
			// With the legend off, the same click is not handled.
			Assert.False(((IMouseX)stats).MouseDown(click));
		}

		[Fact]
		public void TheLegendCommandFollowsStudiesAndLegendBoxAndLeavesOnDetach()
		{
			Chart chart;
			Statistics stats = Attach(out chart);
			int id = stats.GetCommandID(StatisticsCommandID.LegendBox);
			Command command = chart.Commands[id];

			Assert.Equal("Statistics Legend Box", command.Text);
			Assert.Equal(new[] { id }, chart.Commands[CommandSets.AddIn].SubCommandID);
			Assert.Equal(id, chart.ToolBarObj[chart.ToolBarObj.Length - 1]);
			// The command stays disabled until a study exists, and Checked follows LegendBox.
			Assert.False(command.Enabled);
			stats.Studies.Add(Analysis.Mean);
			Assert.True(command.Enabled);
			stats.LegendBox = true;
			Assert.True(command.Checked);
			stats.Studies.Clear();
			stats.Studies.Add(Analysis.Median);
			stats.Studies.RemoveAt(0);
			stats.LegendBox = false;
			Assert.False(command.Checked);

			stats.Chart = null;
			Assert.Empty(chart.Commands[CommandSets.AddIn].SubCommandID);
			Assert.Equal(0, chart.ToolBarObj.Length);
			Assert.Null(chart.Extensions.Find(typeof(Statistics)));
		}
	}
}
