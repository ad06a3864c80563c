/*
 * Checks the studies held in Statistics.Studies. It covers the text each study's cell draws for a
 * calculator index. It also covers how interactive studies become constant lines, stripes, a
 * z-score axis and painted lines while Visible, follow data changes, and go away when hidden or
 * removed. Adding a group expands it into a header and its member studies.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using SysaVo.ChartFX.Statistical.Server;
using Xunit;

namespace SysaVo.ChartFX.Statistical.Tests
{
	public class StudiesTests
	{
		/// <summary>
		/// A has mean 5 and sample variance 32/7; B has mean 7.
		/// </summary>
		private static readonly double[,] AB = { { 2, 4, 4, 4, 5, 5, 7, 9 }, { 3, 5, 6, 7, 7, 8, 9, 11 } };

		private static Statistics Attach(double[,] values, out Chart chart)
		{
			chart = Host.NewChart(values);
			chart.Culture = CultureInfo.InvariantCulture;
			return Host.Attach(chart);
		}

		private static string Cell(Study study, int calc)
		{
			return ((IStudyItem)study).Draw(calc);
		}

		private static void AssertPixel(Bitmap bmp, Color color, int x, int y)
		{
			Assert.Equal(color.ToArgb(), bmp.GetPixel(x, y).ToArgb());
		}

		[Fact]
		public void GroupRowsShowTextsAndValuesOfEachCalculator()
		{
			Chart chart;
			Statistics stats = Attach(AB, out chart);
			stats.Studies.Add(StudyGroup.CentralTendencyMean);
			stats.Studies.Add(StudyGroup.XYCorrelation);

			// Variance is the fifth study added, index 4, after the header, Mean, Range and
			// Standard Deviation.
			Assert.Equal(new[] { "Central Tendency", "Mean", "Range", "Standard Deviation", "Variance", "Standard Error", "Skewness", "Kurtosis", "Z-Scores", "Error Bars", "X/Y Correlation" },
				stats.Studies.Cast<Study>().Take(11).Select(s => s.Text));
			Study mean = stats.Studies.Find(StudyType.Analysis, (int)Analysis.Mean);
			Assert.Equal("5.0000", Cell(mean, 0));
			Assert.Equal("7.0000", Cell(mean, 1));
			Assert.Equal((32.0 / 7).ToString("N4", CultureInfo.InvariantCulture), Cell(stats.Studies[4], 0));

			// A's regression against 1..8 reaches 99.9096% (scipy.stats.linregress).
			StudyTest fTest = (StudyTest)stats.Studies.Find(StudyType.Test, (int)Test.RegressionFTest);
			// Cells show Passed or Failed unless ShowConfidence asks for the percentage.
			Assert.Equal("Passed", Cell(fTest, 0));
			fTest.ShowConfidence = true;
			Assert.Equal("99.9096%", Cell(fTest, 0));
			fTest.ShowConfidence = false;
			Assert.Equal("Passed", Cell(fTest, 0));

			mean.Decimals = 1;
			mean.Value = 3;
			// A set Value and Decimals override the calculated mean for every calculator.
			Assert.Equal("3.0", Cell(mean, 1));
			Assert.Null(stats.Studies.Find(StudyType.Analysis, (int)Analysis.Median));
		}

		[Fact]
		public void EveryStudyIdHasATextInTheStringTable()
		{
			Chart chart;
			Statistics stats = Attach(AB, out chart);
			foreach (Analysis a in Enum.GetValues(typeof(Analysis)))
				stats.Studies.Add(a);
			foreach (AnalysisMulti a in Enum.GetValues(typeof(AnalysisMulti)))
				stats.Studies.Add(a);
			foreach (Test t in Enum.GetValues(typeof(Test)))
				stats.Studies.Add(t);
			foreach (TestMulti t in Enum.GetValues(typeof(TestMulti)))
				stats.Studies.Add(t);
			foreach (DistributionFormula d in Enum.GetValues(typeof(DistributionFormula)))
				stats.Studies.Add(d);
			foreach (StudyGroup g in Enum.GetValues(typeof(StudyGroup)))
				stats.Studies.Add(g);

			foreach (Study s in stats.Studies)
				Assert.False(string.IsNullOrEmpty(s.Text) || s.Text == s.ID.ToString(), s.ID.ToString());
		}

		[Fact]
		public void TestCellsFollowTheConfidence()
		{
			// 1, 3, 2, 5, 3, 4, 6, 4 against 1..8 reaches 95.91% (scipy.stats.linregress).
			Chart chart;
			Statistics stats = Attach(new double[,] { { 1, 3, 2, 5, 3, 4, 6, 4 } }, out chart);
			StudyTest t = stats.Studies.Add(Test.RegressionTTest);

			// Confidence is given in percent: 95.91 passes at 90 and fails at 99.
			stats.Confidence = 90;
			Assert.Equal("Passed", Cell(t, 0));
			stats.Confidence = 99;
			Assert.Equal("Failed", Cell(t, 0));
		}

		[Fact]
		public void ConstantLinesFollowTheDataAndLeaveWhenHidden()
		{
			Chart chart;
			Statistics stats = Attach(AB, out chart);
			StudyConstant mean = (StudyConstant)stats.Studies.Add(Analysis.Mean);

			mean.Visible = true;
			// There is one constant line per calculator, at A's mean 5 and B's mean 7.
			Assert.Equal(new double[] { 5, 7 }, chart.ConstantLines.Select(l => l.Value));
			chart.SetValues(new double[,] { { 1, 3 }, { 10, 20 } }, null);
			Assert.Equal(new double[] { 2, 15 }, chart.ConstantLines.Select(l => l.Value));
			Assert.Equal(2, chart.ConstantLines.Count);

			mean.Visible = false;
			Assert.Empty(chart.ConstantLines);
			mean.Visible = true;
			// Removing a visible study removes its lines as well.
			stats.Studies.Remove(mean);
			Assert.Empty(chart.ConstantLines);
		}

		[Fact]
		public void StripesAndTheZScoreAxisComeAndGoWithVisible()
		{
			Chart chart;
			Statistics stats = Attach(AB, out chart);
			stats.SampleData = false;
			StudyStripe sigma = (StudyStripe)stats.Studies.Add(Analysis.Sigma1);
			StudyStripe lower = (StudyStripe)stats.Studies.Add(Analysis.LowerQuartile);
			StudyZScores z = (StudyZScores)stats.Studies.Add(Analysis.ZScores);

			sigma.Visible = true;
			lower.Visible = true;
			z.Visible = true;
			// A: mean 5, population sigma 2, lower quartile 4.
			Assert.Equal(3, chart.Stripes[0].From, 10);
			Assert.Equal(7, chart.Stripes[0].To, 10);
			Assert.Equal(double.NegativeInfinity, chart.Stripes[2].From);
			Assert.Equal(4, chart.Stripes[2].To, 10);
			// Two stripe studies over two calculators give four stripes. Index 2 is A's quartile
			// stripe, which is open downwards.
			Assert.Equal(4, chart.Stripes.Count);
			int zAxis = chart.Axis.Count - 1;
			Assert.True(chart.Axis[zAxis].Visible);
			// The z axis maps the value axis through A's mean and sigma: (0 − 5) / 2 = −2.5.
			Assert.Equal(-2.5, chart.Axis[zAxis].Min, 10);
			// Before any paint, the value axis is scaled to the data, 0..11.
			Assert.Equal(3, chart.Axis[zAxis].Max, 10);
			// A value axis from 1 starts the scores at z(1) = -2.
			chart.Axis[0].Min = 1;
			// Series is set again after the axis change, and the minimum then follows it: (1 − 5)
			// / 2.
			z.Series = 0;
			Assert.Equal(-2, chart.Axis[zAxis].Min, 10);

			stats.Studies.Clear();
			Assert.Empty(chart.Stripes);
			// Clear removes every stripe and hides the z axis.
			Assert.False(chart.Axis[zAxis].Visible);
		}

		[Fact]
		public void DrawnStudiesShowInThePaintedChart()
		{
			// A straight line, 2x + 1, is its own regression line and LOWESS curve.
			Chart chart;
			Statistics stats = Attach(new double[,] { { 3, 5, 7, 9, 11, 13, 15, 17 } }, out chart);
			StudyLine regression = (StudyLine)stats.Studies.Add(Analysis.RegressionLine);
			StudyLine lowess = (StudyLine)stats.Studies.Add(Analysis.Lowess);
			StudyFormula formula = stats.Studies.Add(DistributionFormula.Custom);
			StudyErrorBars bars = (StudyErrorBars)stats.Studies.Add(Analysis.ErrorBars);
			StudyConstant mean = (StudyConstant)stats.Studies.Add(Analysis.Mean);
			StudyStripe upper = (StudyStripe)stats.Studies.Add(Analysis.UpperQuartile);
			foreach (StudyLine line in new[] { regression, lowess, formula, bars })
				line.LineWidth = 3;
			regression.Color = Color.Red;
			formula.Color = Color.Blue;
			formula.Formula = x => 16;
			bars.Color = Color.Lime;
			bars.FixedValue = 1;
			mean.Color = Color.Magenta;
			mean.LineWidth = 3;
			upper.Color = Color.Black;

			regression.Visible = formula.Visible = bars.Visible = mean.Visible = upper.Visible = true;
			Bitmap bmp = Host.Paint(chart);
			Func<double, int> px = chart.AxisX.ValueToPixel, py = chart.Axis[0].ValueToPixel;
			// On 2x + 1, x = 2.5 gives 6. The formula draws 16 everywhere. Point 6 has the value
			// 13, and its bar of ±1 covers 13.5. The mean of 3..17 is 10.
			AssertPixel(bmp, Color.Red, px(2.5), py(6));
			AssertPixel(bmp, Color.Blue, px(1.5), py(16));
			AssertPixel(bmp, Color.Lime, px(6), py(13.5));
			AssertPixel(bmp, Color.Magenta, px(1.5), py(10));
			// The stripe takes the study's colour at alpha 64. The pixel at 16.5 lies above the
			// upper quartile 13 + 0.25 · 2 = 13.5, so it is tinted.
			Assert.Equal(Color.FromArgb(64, Color.Black).ToArgb(), chart.Stripes[0].Color.ToArgb());
			Assert.True(bmp.GetPixel(px(1.5), py(16.5)).R < 255);

			regression.Visible = false;
			lowess.Color = Color.Red;
			lowess.Visible = true;
			// A straight line is its own LOWESS curve, so that curve covers the same pixel.
			AssertPixel(Host.Paint(chart), Color.Red, px(2.5), py(6));
		}

		[Fact]
		public void StudyChangedIsRaisedWhenASettingChanges()
		{
			Chart chart;
			Statistics stats = Attach(AB, out chart);
			StudyErrorBars bars = (StudyErrorBars)stats.Studies.Add(Analysis.ErrorBars);
			Study changed = null;
			stats.StudyChanged += (s, e) => changed = e.Study;

			// Changing a setting raises StudyChanged with the study it belongs to.
			bars.MarkerSize = 6;
			Assert.Same(bars, changed);
		}

		[Fact]
		public void AChartWithNoDataGivesBlankCells()
		{
			Chart chart;
			Statistics stats = Attach(new double[0, 0], out chart);
			foreach (StudyGroup g in Enum.GetValues(typeof(StudyGroup)))
				stats.Studies.Add(g);
			foreach (Study s in stats.Studies) {
				// For calculator −1 on an empty chart, every cell must be blank.
				Assert.True(string.IsNullOrWhiteSpace(Cell(s, -1)), s.Text);
				StudyInteractive i = s as StudyInteractive;
				// Every other interactive study is shown, so the paint below has to handle them
				// with no data.
				if (i != null && !(i is StudyZScores))
					i.Visible = true;
			}
			Host.Paint(chart);
		}
	}
}
