using System;
using System.Collections.Generic;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// One Calculator per series that is not ignored, and the statistics across them: two
	/// populations (the first two calculators), one-way ANOVA (all of them) and control-chart
	/// values that take each point as a subgroup of the series' values.
	/// </summary>
	public sealed class CalculatorMulti : IPersistable
	{
		private Calculator[] m_calcs = new Calculator[0];

		/// <summary>Sorted ascending; null when no series is ignored.</summary>
		internal int[] ignoredSeries;

		/// <summary>True for the sample formulas, false for the population ones.</summary>
		internal bool sampleData = true;

		public Calculator this[int index]
		{
			get { return m_calcs[index]; }
		}

		public int Count
		{
			get { return m_calcs.Length; }
		}

		/// <summary>
		/// Recalculates from data, keeping each series' specification limits. Frozen calculators
		/// keep their values.
		/// </summary>
		internal void Set(IData data, bool sampleData, bool freeze)
		{
			this.sampleData = sampleData;
			if (freeze)
				return;

			List<Calculator> calcs = new List<Calculator>();
			for (int s = 0; data != null && s < data.Series; s++)
			{
				if (ignoredSeries != null && Array.IndexOf(ignoredSeries, s) >= 0)
					continue;
				Calculator calc = new Calculator(this, data, s);
				foreach (Calculator old in m_calcs)
				{
					if (old.AX == s)
					{
						calc.Usl = old.Usl;
						calc.Lsl = old.Lsl;
					}
				}
				calcs.Add(calc);
			}
			m_calcs = calcs.ToArray();
		}

		void IPersistable.Serialize(bool isStoring, IPersistBase p)
		{
			p.Serialize("SampleData", ref sampleData, true);
			ignoredSeries = (int[])p.Serialize("IgnoredSeries", ignoredSeries, null, ObjFlags.Indexed);
			m_calcs = (Calculator[])p.Serialize("Calculators", m_calcs, null, ObjFlags.Collection);
			foreach (Calculator calc in m_calcs)
				calc.owner = this;
		}

		#region AnalysisMulti

		public double Get(AnalysisMulti analysis)
		{
			switch (analysis)
			{
				case AnalysisMulti.AverageRange:
				case AnalysisMulti.OverallMean:
				case AnalysisMulti.SampleSize:
				case AnalysisMulti.OverallMin:
				case AnalysisMulti.OverallMax:
					return Subgroups(analysis);
				case AnalysisMulti.AnovaSSTR:
				case AnalysisMulti.AnovaSSE:
				case AnalysisMulti.AnovaSST:
				case AnalysisMulti.AnovaMSTR:
				case AnalysisMulti.AnovaMSE:
				case AnalysisMulti.AnovaDFNumerator:
				case AnalysisMulti.AnovaDFDenominator:
				case AnalysisMulti.AnovaDFTotal:
				case AnalysisMulti.AnovaF:
					return Anova(analysis);
			}

			if (m_calcs.Length < 2)
				return double.NaN;

			double[] y1 = m_calcs[0].Values, y2 = m_calcs[1].Values;
			double n1 = y1.Length, n2 = y2.Length;
			double m1 = Calculator.Mean(y1), m2 = Calculator.Mean(y2);
			double v1 = Calculator.Variance(y1, sampleData), v2 = Calculator.Variance(y2, sampleData);
			double pooled = ((n1 - 1) * v1 + (n2 - 1) * v2) / (n1 + n2 - 2);
			switch (analysis)
			{
				case AnalysisMulti.EqualVariancesZ:
				case AnalysisMulti.DifferentVariancesT:
					return (m1 - m2) / Math.Sqrt(v1 / n1 + v2 / n2);
				case AnalysisMulti.PooledEstimator:
					return pooled;
				case AnalysisMulti.SameVariancesT:
					return (m1 - m2) / Math.Sqrt(pooled * (1 / n1 + 1 / n2));
				case AnalysisMulti.SameVariancesDF:
					return n1 + n2 - 2;
				case AnalysisMulti.DifferentVariancesDF:
					double a = v1 / n1, b = v2 / n2;
					return (a + b) * (a + b) / (a * a / (n1 - 1) + b * b / (n2 - 1));
				case AnalysisMulti.MatchedSamplesT:
					double[] d = Differences();
					return Calculator.Mean(d) / Math.Sqrt(Calculator.Variance(d, true) / d.Length);
				case AnalysisMulti.MatchedSamplesDF:
					return Differences().Length - 1;
				case AnalysisMulti.VariaceRatio:
					return v1 / v2;
				case AnalysisMulti.DFNumerator:
					return n1 - 1;
				case AnalysisMulti.DFDenominator:
					return n2 - 1;
			}
			return double.NaN;
		}

		/// <summary>The differences of the first two series at the points where both have a value.</summary>
		private double[] Differences()
		{
			double[] p1 = m_calcs[0].Points, p2 = m_calcs[1].Points;
			List<double> d = new List<double>();
			for (int i = 0; i < Math.Min(p1.Length, p2.Length); i++)
				if (!double.IsNaN(p1[i]) && !double.IsNaN(p2[i]))
					d.Add(p1[i] - p2[i]);
			return d.ToArray();
		}

		private double Anova(AnalysisMulti analysis)
		{
			int k = m_calcs.Length, total = 0;
			double sum = 0, sse = 0, sstr = 0;
			foreach (Calculator calc in m_calcs)
			{
				total += calc.Count;
				sum += Calculator.Sum(calc.Values);
				sse += Calculator.SumOfSquares(calc.Values);
			}
			double grandMean = sum / total;
			foreach (Calculator calc in m_calcs)
			{
				double m = Calculator.Mean(calc.Values);
				if (calc.Count > 0)
					sstr += calc.Count * (m - grandMean) * (m - grandMean);
			}
			switch (analysis)
			{
				case AnalysisMulti.AnovaSSTR:
					return sstr;
				case AnalysisMulti.AnovaSSE:
					return sse;
				case AnalysisMulti.AnovaSST:
					return sstr + sse;
				case AnalysisMulti.AnovaMSTR:
					return sstr / (k - 1);
				case AnalysisMulti.AnovaMSE:
					return sse / (total - k);
				case AnalysisMulti.AnovaDFNumerator:
					return k - 1;
				case AnalysisMulti.AnovaDFDenominator:
					return total - k;
				case AnalysisMulti.AnovaDFTotal:
					return total - 1;
				default:
					return (sstr / (k - 1)) / (sse / (total - k));
			}
		}

		/// <summary>
		/// Each point is a subgroup of the values the series have there. Gives the average of the
		/// subgroups' ranges, the mean, the lowest and highest of their means, and their size.
		/// </summary>
		private double Subgroups(AnalysisMulti analysis)
		{
			if (analysis == AnalysisMulti.SampleSize)
				return m_calcs.Length;

			int groups = 0;
			double rangeSum = 0, meanSum = 0, min = double.NaN, max = double.NaN;
			for (int p = 0; m_calcs.Length > 0 && p < m_calcs[0].Points.Length; p++)
			{
				double[] group = Subgroup(p);
				if (group.Length == 0)
					continue;
				double mean = Calculator.Mean(group), lo = group[0], hi = group[0];
				foreach (double v in group)
				{
					lo = Math.Min(lo, v);
					hi = Math.Max(hi, v);
				}
				groups++;
				rangeSum += hi - lo;
				meanSum += mean;
				min = double.IsNaN(min) ? mean : Math.Min(min, mean);
				max = double.IsNaN(max) ? mean : Math.Max(max, mean);
			}
			switch (analysis)
			{
				case AnalysisMulti.AverageRange:
					return groups == 0 ? double.NaN : rangeSum / groups;
				case AnalysisMulti.OverallMean:
					return groups == 0 ? double.NaN : meanSum / groups;
				case AnalysisMulti.OverallMin:
					return min;
				default:
					return max;
			}
		}

		/// <summary>The values the series have at point p, NaN left out.</summary>
		internal double[] Subgroup(int p)
		{
			List<double> group = new List<double>();
			foreach (Calculator calc in m_calcs)
				if (p < calc.Points.Length && !double.IsNaN(calc.Points[p]))
					group.Add(calc.Points[p]);
			return group.ToArray();
		}
		#endregion

		#region TestMulti

		/// <summary>
		/// The confidence (1 - p) that the test reached: two-sided for the tests of means and of
		/// equal variances, one-sided for FTestGreater (the first variance greater) and AnovaF.
		/// </summary>
		public double PerformTest(TestMulti test)
		{
			switch (test)
			{
				case TestMulti.TTestMeans:
					return 1 - 2 * (1 - Distributions.CumulativeNormal(Math.Abs(Get(AnalysisMulti.EqualVariancesZ))));
				case TestMulti.TTestEqualVariances:
					return TwoSidedT(Get(AnalysisMulti.SameVariancesT), Get(AnalysisMulti.SameVariancesDF));
				case TestMulti.TTestDifferentVariances:
					return TwoSidedT(Get(AnalysisMulti.DifferentVariancesT), Get(AnalysisMulti.DifferentVariancesDF));
				case TestMulti.TTestMatched:
					return TwoSidedT(Get(AnalysisMulti.MatchedSamplesT), Get(AnalysisMulti.MatchedSamplesDF));
				case TestMulti.FTestEqual:
					double f = Distributions.CumulativeF(Get(AnalysisMulti.VariaceRatio), Get(AnalysisMulti.DFNumerator), Get(AnalysisMulti.DFDenominator));
					return 1 - 2 * Math.Min(f, 1 - f);
				case TestMulti.FTestGreater:
					return Distributions.CumulativeF(Get(AnalysisMulti.VariaceRatio), Get(AnalysisMulti.DFNumerator), Get(AnalysisMulti.DFDenominator));
				case TestMulti.AnovaF:
					return Distributions.CumulativeF(Get(AnalysisMulti.AnovaF), Get(AnalysisMulti.AnovaDFNumerator), Get(AnalysisMulti.AnovaDFDenominator));
			}
			return double.NaN;
		}

		/// <summary>Whether the confidence reached is at least the one given (0..1).</summary>
		public bool PerformTest(TestMulti test, double confidence)
		{
			return PerformTest(test) >= confidence;
		}

		private static double TwoSidedT(double t, double df)
		{
			return 1 - 2 * (1 - Distributions.CumulativeT(Math.Abs(t), df));
		}
		#endregion
	}
}
