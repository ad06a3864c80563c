/*
 * Checks the numbers the calculators give for fixed series. Each test builds a chart through Host,
 * attaches a Statistics object and reads its Calculators: one Calculator per series, plus a
 * CalculatorMulti over all of them. Get returns one analysis value. PerformTest returns a
 * confidence, or a pass/fail answer when given a level. SampleData, Freeze, IgnoredSeries and the
 * Usl and Lsl limits are set before reading, and SaveState and LoadState round-trip the results
 * through a stream.
 */
using System;
using System.IO;
using SysaVo.ChartFX.Statistical.Server;
using Xunit;

namespace SysaVo.ChartFX.Statistical.Tests
{
	/// <summary>
	/// Expected values are hand-worked from the series below (A: mean 5, squared deviations 32,
	/// Sxy against 1..8 is 34, Sxx 42) unless a comment says they come from scipy.stats.
	/// </summary>
	public class EngineTests
	{
		private static readonly double[] A = { 2, 4, 4, 4, 5, 5, 7, 9 };
		/// <summary>
		/// B has mean 7 and squared deviations 42, so its sample variance is 42 / 7 = 6.
		/// </summary>
		private static readonly double[] B = { 3, 5, 6, 7, 7, 8, 9, 11 };
		/// <summary>
		/// The NaN points are left out of every result, so C counts 6 values with mean 3 and
		/// squared deviations 10.
		/// </summary>
		private static readonly double[] C = { 1, 3, 2, 4, 3, 5, double.NaN, double.NaN };

		private static Statistics Attach(params double[][] series)
		{
			// Each series becomes a row of one chart, so calculator i reads series i unless series
			// are ignored.
			return Host.Attach(Host.NewChart(Host.Rows(series)));
		}

		[Fact]
		public void DescriptiveStatisticsWithPopulationFormulas()
		{
			Statistics stats = Attach(A);
			// SampleData is on unless cleared, so it is turned off here to divide by n: 32 / 8 =
			// 4.
			stats.SampleData = false;
			Calculator c = stats.Calculators[0];

			Assert.Equal(8, c.Get(Analysis.Count));
			Assert.Equal(2, c.Get(Analysis.Min));
			Assert.Equal(9, c.Get(Analysis.Max));
			Assert.Equal(40, c.Get(Analysis.Sum));
			// The sorted values have 4 and 5 in the middle, and their average is 4.5.
			Assert.Equal(4.5, c.Get(Analysis.Median));
			Assert.Equal(5, c.Get(Analysis.Mean));
			Assert.Equal(4, c.Get(Analysis.Mode));
			Assert.Equal(4, c.Get(Analysis.Variance), 10);
			Assert.Equal(2, c.Get(Analysis.StandardDeviation), 10);
			Assert.Equal(0.4, c.Get(Analysis.CoefficientOfVariation), 10);
			Assert.Equal(2 / Math.Sqrt(8), c.Get(Analysis.StandardError), 10);
			// These quartiles match interpolation at position (n − 1) · p of the sorted values:
			// 1.75 gives 4, and 5.25 gives 5 + 0.25 · 2 = 5.5.
			Assert.Equal(4, c.Get(Analysis.LowerQuartile), 10);
			Assert.Equal(5.5, c.Get(Analysis.UpperQuartile), 10);
			Assert.Equal(1.5, c.Get(Analysis.IQR), 10);
			Assert.Equal(7, c.Get(Analysis.Range));
			// z = -1.5, -0.5 x3, 0, 0, 1, 2: mean of z^3 and of z^4, less 3.
			Assert.Equal(5.25 / 8, c.Get(Analysis.Skewness), 10);
			Assert.Equal(22.25 / 8 - 3, c.Get(Analysis.Kurtosis), 10);
			// Get gives NaN for RegressionLine even with eight values.
			Assert.True(double.IsNaN(c.Get(Analysis.RegressionLine)));
		}

		[Fact]
		public void SampleFormulasDifferFromPopulationOnes()
		{
			Calculator c = Attach(A).Calculators[0];

			// With SampleData left on, the divisor is n − 1: 32 / 7, and the covariance against
			// the point numbers is 34 / 7.
			Assert.Equal(32.0 / 7, c.Get(Analysis.Variance), 10);
			Assert.Equal(34.0 / 7, c.Get(Analysis.Covariance), 10);
			// scipy.stats.skew and kurtosis with bias=False.
			Assert.Equal(0.8184875533567996, c.Get(Analysis.Skewness), 10);
			Assert.Equal(0.9406249999999998, c.Get(Analysis.Kurtosis), 10);
		}

		[Fact]
		public void RegressionAgainstPointNumbersAndXValues()
		{
			Calculator c = Attach(A).Calculators[0];
			// Point numbers 1..8 have mean 4.5 and Sxx 42. SSR is Sxy² / Sxx = 1156 / 42, about
			// 27.52, and MSE divides the rest of 32 by n − 2 = 6.
			double m = 34.0 / 42, ssr = 34.0 * 34 / 42, mse = (32 - ssr) / 6;

			Assert.Equal(m, c.Get(Analysis.LinearRegressionM), 10);
			// The intercept uses a mean x of 4.5, so point numbers start at 1, not at 0.
			Assert.Equal(5 - m * 4.5, c.Get(Analysis.LinearRegressionB), 10);
			Assert.Equal(34 / Math.Sqrt(42 * 32), c.Get(Analysis.PearsonCorrelationCoefficient), 10);
			Assert.Equal(ssr / 32, c.Get(Analysis.CoefficientOfDetermination), 10);
			Assert.Equal(ssr, c.Get(Analysis.SSR), 10);
			// With one predictor MSR equals SSR.
			Assert.Equal(ssr, c.Get(Analysis.MSR), 10);
			Assert.Equal(32 - ssr, c.Get(Analysis.SSE), 10);
			Assert.Equal(32, c.Get(Analysis.SST), 10);
			Assert.Equal(mse, c.Get(Analysis.MSE), 10);
			Assert.Equal(Math.Sqrt(mse), c.Get(Analysis.StandardErrorOfEstimate), 10);
			Assert.Equal(m / Math.Sqrt(mse / 42), c.Get(Analysis.LinearRegressionT), 10);
			// F is MSR / MSE, the square of the t value above, so both tests give one p.
			Assert.Equal(ssr / mse, c.Get(Analysis.LinearRegressionF), 10);
			// CalculateRegression follows the fitted line beyond the data: b + 10m.
			Assert.Equal(5 - m * 4.5 + m * 10, c.CalculateRegression(10), 10);

			// X values 2, 4, ..., 16 halve the slope.
			double[] x = { 2, 4, 6, 8, 10, 12, 14, 16 };
			// X values twice the point numbers make Sxx four times larger (168) and Sxy twice as
			// large (68).
			Calculator cx = Host.Attach(Host.NewChart(Host.Rows(A), x)).Calculators[0];
			Assert.Equal(m / 2, cx.Get(Analysis.LinearRegressionM), 10);
		}

		[Fact]
		public void ProcessCapabilityAndWesternElectricRules()
		{
			Statistics stats = Attach(A);
			stats.SampleData = false;
			Calculator c = stats.Calculators[0];
			// The limits lie 6 on each side of the mean 5, so Cpk equals Cp (both 2.256) and Ppk
			// equals Pp.
			c.Usl = 11;
			c.Lsl = -1;

			// SigmaN comes out as N population sigmas: 2, 4 and 6.
			Assert.Equal(2, c.Get(Analysis.Sigma1), 10);
			Assert.Equal(4, c.Get(Analysis.Sigma2), 10);
			Assert.Equal(6, c.Get(Analysis.Sigma3), 10);
			Assert.Equal(11, c.Get(Analysis.Usl));
			Assert.Equal(-1, c.Get(Analysis.Lsl));
			// Moving ranges 2,0,0,1,0,2,2 average 1, so the sigma within is 1 / 1.128.
			Assert.Equal(12 * 1.128 / 6, c.Get(Analysis.Cp), 10);
			Assert.Equal(6 * 1.128 / 3, c.Get(Analysis.Cpk), 10);
			// Pp and Ppk use the overall sigma 2: 12 / (6 · 2) = 1 and 6 / (3 · 2) = 1.
			Assert.Equal(1, c.Get(Analysis.Pp), 10);
			Assert.Equal(1, c.Get(Analysis.Ppk), 10);
			// No rule is broken, so Weco is 0 and the test passes at 0.95.
			Assert.Equal(0, c.Get(Analysis.Weco));
			Assert.True(c.PerformTest(Test.Weco, 0.95));
			// Eight ones below the mean (17 / 9) of a ninth point 9: the eight-in-a-row rule only,
			// since 9 lies 7.1 above the mean, under 3 sigma (7.5).
			Calculator w = Attach(new double[] { 1, 1, 1, 1, 1, 1, 1, 1, 9 }).Calculators[0];
			// With one rule broken, Weco is 1 and the test's confidence falls to 0, so it fails
			// even at a level of 0.5.
			Assert.Equal(1, w.Get(Analysis.Weco));
			Assert.Equal(0, w.PerformTest(Test.Weco));
			Assert.False(w.PerformTest(Test.Weco, 0.5));
		}

		[Fact]
		public void RegressionTestsPassAtNinetyAndFailAtNinetyNinePercent()
		{
			// scipy.stats.linregress of 1, 3, 2, 5, 3, 4, 6, 4 against 1..8: p = 0.040856.
			Calculator c = Attach(new double[] { 1, 3, 2, 5, 3, 4, 6, 4 }).Calculators[0];

			// PerformTest without a level returns one minus the p value.
			Assert.Equal(1 - 0.040856285410129096, c.PerformTest(Test.RegressionTTest), 6);
			Assert.Equal(1 - 0.040856285410129096, c.PerformTest(Test.RegressionFTest), 6);
			// A confidence of 0.959 lies between the two levels, so the bool overload passes at
			// 0.90 and fails at 0.99.
			Assert.True(c.PerformTest(Test.RegressionTTest, 0.90));
			Assert.False(c.PerformTest(Test.RegressionTTest, 0.99));
			Assert.False(c.PerformTest(Test.RegressionFTest, 0.99));
		}

		[Fact]
		public void TwoPopulationsFromTheFirstTwoCalculators()
		{
			// A: mean 5, variance 32/7; B: mean 7, variance 42/7; 8 values each.
			CalculatorMulti m = Attach(A, B).Calculators;
			// With equal sizes, the pooled variance ((n1 − 1)v1 + (n2 − 1)v2) / (n1 + n2 − 2) is
			// the plain average of the two variances.
			double v1 = 32.0 / 7, v2 = 6, se = Math.Sqrt(v1 / 8 + v2 / 8), pooled = (v1 + v2) / 2;

			// Z and the unequal-variance t share the standard error sqrt(v1/8 + v2/8).
			Assert.Equal(-2 / se, m.Get(AnalysisMulti.EqualVariancesZ), 10);
			Assert.Equal(pooled, m.Get(AnalysisMulti.PooledEstimator), 10);
			// pooled · (1/8 + 1/8) = pooled / 4.
			Assert.Equal(-2 / Math.Sqrt(pooled / 4), m.Get(AnalysisMulti.SameVariancesT), 10);
			// 8 + 8 − 2 = 14 degrees of freedom.
			Assert.Equal(14, m.Get(AnalysisMulti.SameVariancesDF));
			Assert.Equal(-2 / se, m.Get(AnalysisMulti.DifferentVariancesT), 10);
			// scipy.stats.ttest_ind(equal_var=False) and ttest_rel.
			Assert.Equal(13.748923959827833, m.Get(AnalysisMulti.DifferentVariancesDF), 8);
			Assert.Equal(-7.483314773547883, m.Get(AnalysisMulti.MatchedSamplesT), 8);
			// The matched test works on the eight paired differences A − B (mean −2, variance
			// 4/7), with 8 − 1 = 7 degrees of freedom.
			Assert.Equal(7, m.Get(AnalysisMulti.MatchedSamplesDF));
			// The ratio is A's variance over B's, (32/7) / (42/7), and each has 8 − 1 degrees of
			// freedom.
			Assert.Equal(32.0 / 42, m.Get(AnalysisMulti.VariaceRatio), 10);
			Assert.Equal(7, m.Get(AnalysisMulti.DFNumerator));
			Assert.Equal(7, m.Get(AnalysisMulti.DFDenominator));

			// p values from scipy.stats (ttest_ind, ttest_rel, f.cdf, norm.cdf).
			Assert.Equal(1 - 0.1038141075269495, m.PerformTest(TestMulti.TTestEqualVariances), 6);
			Assert.Equal(1 - 0.10421252575340215, m.PerformTest(TestMulti.TTestDifferentVariances), 6);
			Assert.Equal(1 - 0.00013924653516766926, m.PerformTest(TestMulti.TTestMatched), 6);
			// TTestMeans takes the two-sided normal p of Z ≈ −1.74, about 0.082, and returns one
			// minus it.
			Assert.Equal(0.9181120657419117, m.PerformTest(TestMulti.TTestMeans), 6);
			// FTestGreater is the F cumulative at 32/42 with 7 and 7 degrees of freedom, which is
			// below one half because the ratio is under 1. FTestEqual doubles that tail and
			// subtracts it from 1.
			Assert.Equal(0.36443001450517565, m.PerformTest(TestMulti.FTestGreater), 6);
			Assert.Equal(1 - 2 * 0.36443001450517565, m.PerformTest(TestMulti.FTestEqual), 6);
			Assert.True(m.PerformTest(TestMulti.TTestMatched, 0.99));
			// Equal variances reach only about 0.896, just under 0.90.
			Assert.False(m.PerformTest(TestMulti.TTestEqualVariances, 0.90));
		}

		[Fact]
		public void OneWayAnovaOverAllCalculators()
		{
			// Means 5, 7, 3 of 8, 8 and 6 values (C's NaN points left out); grand mean 114/22.
			CalculatorMulti m = Attach(A, B, C).Calculators;
			// Group sums 40, 56 and 18 give the grand mean. SSTR weights each group mean's squared
			// gap from it by the group's count.
			double gm = 114.0 / 22, sstr = 8 * (5 - gm) * (5 - gm) + 8 * (7 - gm) * (7 - gm) + 6 * (3 - gm) * (3 - gm);
			// SSE adds each group's squared deviations: A 32, B 42, C 10.
			double sse = 32 + 42 + 10;

			Assert.Equal(sstr, m.Get(AnalysisMulti.AnovaSSTR), 10);
			Assert.Equal(sse, m.Get(AnalysisMulti.AnovaSSE), 10);
			Assert.Equal(sstr + sse, m.Get(AnalysisMulti.AnovaSST), 10);
			// The numerator has k − 1 = 2 degrees of freedom, the denominator N − k = 22 − 3 = 19,
			// and the total N − 1 = 21.
			Assert.Equal(2, m.Get(AnalysisMulti.AnovaDFNumerator));
			Assert.Equal(19, m.Get(AnalysisMulti.AnovaDFDenominator));
			Assert.Equal(21, m.Get(AnalysisMulti.AnovaDFTotal));
			Assert.Equal(sstr / 2, m.Get(AnalysisMulti.AnovaMSTR), 10);
			Assert.Equal(sse / 19, m.Get(AnalysisMulti.AnovaMSE), 10);
			// scipy.stats.f_oneway: F 6.2510822510822495, p 0.008202107485889802.
			Assert.Equal(6.2510822510822495, m.Get(AnalysisMulti.AnovaF), 8);
			Assert.Equal(1 - 0.008202107485889802, m.PerformTest(TestMulti.AnovaF), 6);
		}

		[Fact]
		public void EachPointIsASubgroupOfTheSeriesValues()
		{
			// Subgroups (2,3) (4,5) (4,6) (4,7) (5,7) (5,8) (7,9) (9,11).
			CalculatorMulti m = Attach(A, B).Calculators;

			// Each point's range across the two series is averaged: 16 / 8 = 2.
			Assert.Equal((1 + 1 + 2 + 3 + 2 + 3 + 2 + 2) / 8.0, m.Get(AnalysisMulti.AverageRange), 10);
			// The mean of the subgroup means equals the mean of all sixteen values: (40 + 56) / 16
			// = 6.
			Assert.Equal(6, m.Get(AnalysisMulti.OverallMean), 10);
			// The subgroup size is the number of series.
			Assert.Equal(2, m.Get(AnalysisMulti.SampleSize));
			// The overall min and max are the extreme subgroup means, (2 + 3) / 2 and (9 + 11) /
			// 2.
			Assert.Equal(2.5, m.Get(AnalysisMulti.OverallMin), 10);
			Assert.Equal(10, m.Get(AnalysisMulti.OverallMax), 10);
		}

		[Fact]
		public void IgnoredSeriesShiftTheCalculatorIndex()
		{
			Statistics stats = Attach(A, B, C);
			// Ignoring series 1 leaves calculators for series 0 and 2. AX holds the series a
			// calculator reads.
			stats.IgnoredSeries = new[] { 1 };

			Assert.Equal(2, stats.Calculators.Count);
			Assert.Equal(2, stats.Calculators[1].AX);
			Assert.Equal(3, stats.Calculators[1].Get(Analysis.Mean), 10);
			// CalculatorIndex maps a series to its calculator and gives −1 for an ignored series.
			Assert.Equal(0, stats.CalculatorIndex(0));
			Assert.Equal(-1, stats.CalculatorIndex(1));
			Assert.Equal(1, stats.CalculatorIndex(2));
		}

		[Fact]
		public void RecalculationKeepsLimitsAndRaisesDataChangedButNotWhenFrozen()
		{
			Chart chart = Host.NewChart(Host.Rows(A));
			Statistics stats = Host.Attach(chart);
			int changes = 0;
			stats.DataChanged += (s, e) => changes++;
			// The limit set before new data arrives has to survive the recalculation.
			stats.Calculators[0].Usl = 10;

			// SetValues recalculates at once and raises DataChanged once.
			chart.SetValues(Host.Rows(B), null);
			Assert.Equal(7, stats.Calculators[0].Get(Analysis.Mean));
			Assert.Equal(10, stats.Calculators[0].Usl);
			Assert.Equal(1, changes);

			// While frozen, the calculators keep their old results. Clearing Freeze recalculates
			// from the chart's current data.
			stats.Freeze = true;
			chart.SetValues(Host.Rows(A), null);
			Assert.Equal(7, stats.Calculators[0].Get(Analysis.Mean));
			stats.Freeze = false;
			Assert.Equal(5, stats.Calculators[0].Get(Analysis.Mean));
		}

		[Fact]
		public void SavedStateLoadsBackFrozen()
		{
			Chart chart = Host.NewChart(Host.Rows(A, B));
			Statistics stats = Host.Attach(chart);
			stats.SampleData = false;
			stats.Calculators[1].Lsl = 1;
			MemoryStream stream = new MemoryStream();
			stats.SaveState(stream);

			// The chart gets other data before the load, so the results below can only come from
			// the stream.
			chart.SetValues(Host.Rows(C), null);
			stream.Position = 0;
			stats.LoadState(stream);

			// LoadState sets Freeze, which keeps the chart's single series from replacing the
			// loaded results.
			Assert.True(stats.Freeze);
			Assert.Equal(2, stats.Calculators.Count);
			Assert.Equal(7, stats.Calculators[1].Get(Analysis.Mean));
			Assert.Equal(1, stats.Calculators[1].Lsl);
			// The cleared SampleData was saved too, so the variance is the population value 4.
			Assert.Equal(4, stats.Calculators[0].Get(Analysis.Variance), 10);
			Assert.Equal(34.0 / 42, stats.Calculators[0].Get(Analysis.LinearRegressionM), 10);
		}

		[Fact]
		public void EmptyAndOneValueSeriesGiveNaN()
		{
			// The first series has no values and the second has only one.
			Statistics stats = Attach(new[] { double.NaN, double.NaN }, new[] { 4, double.NaN });
			Calculator empty = stats.Calculators[0], one = stats.Calculators[1];

			Assert.Equal(0, empty.Get(Analysis.Count));
			Assert.Equal(4, one.Get(Analysis.Mean));
			// Count and Sum are skipped; every other analysis must give NaN when there are no
			// values.
			foreach (Analysis a in Enum.GetValues(typeof(Analysis)))
				if (a != Analysis.Count && a != Analysis.Sum)
					Assert.True(double.IsNaN(empty.Get(a)), a.ToString());
			// A single value leaves n − 1 = 0 for the variance and no slope for the test.
			Assert.True(double.IsNaN(one.Get(Analysis.Variance)));
			Assert.True(double.IsNaN(one.PerformTest(Test.RegressionTTest)));
			// The matched test pairs the first two calculators, and one of them is empty.
			Assert.True(double.IsNaN(stats.Calculators.PerformTest(TestMulti.TTestMatched)));
			// With one series there is no second calculator to pool with.
			Assert.True(double.IsNaN(Attach(A).Calculators.Get(AnalysisMulti.PooledEstimator)));
		}
	}
}
