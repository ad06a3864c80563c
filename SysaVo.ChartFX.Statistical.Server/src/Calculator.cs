using System;
using System.Collections.Generic;
using System.ComponentModel;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Computes the statistics of one series: its values against the chart's X values (1..n when
	/// the chart has none). Points whose value is NaN are left out.
	/// </summary>
	public sealed class Calculator : IPersistable
	{
		/// <summary>d2 for subgroups of two, which turns the average moving range into a sigma.</summary>
		private const double D2 = 1.128;

		private int m_series;
		private double[] m_points = new double[0];
		private double[] m_x = new double[0], m_y = new double[0];
		private double m_usl = double.NaN, m_lsl = double.NaN;
		/// <summary>The owner whose sampleData chooses the sample or the population formulas.</summary>
		internal CalculatorMulti owner;

		internal Calculator()
		{
		}

		internal Calculator(CalculatorMulti owner, IData data, int series)
		{
			this.owner = owner;
			m_series = series;
			m_points = new double[data.Points];
			List<double> x = new List<double>(), y = new List<double>();
			for (int p = 0; p < data.Points; p++)
			{
				double v = data.Values[series, p];
				m_points[p] = v;
				if (double.IsNaN(v))
					continue;
				x.Add(data.XValues != null ? data.XValues[series, p] : p + 1);
				y.Add(v);
			}
			m_x = x.ToArray();
			m_y = y.ToArray();
		}

		void IPersistable.Serialize(bool isStoring, IPersistBase p)
		{
			p.Serialize("Series", ref m_series, 0);
			p.Serialize("Usl", ref m_usl, double.NaN);
			p.Serialize("Lsl", ref m_lsl, double.NaN);
			m_points = (double[])p.Serialize("Points", m_points, null, ObjFlags.Indexed);
			m_x = (double[])p.Serialize("X", m_x, null, ObjFlags.Indexed);
			m_y = (double[])p.Serialize("Y", m_y, null, ObjFlags.Indexed);
		}

		#region Properties

		/// <summary>The series this calculator was made from.</summary>
		public int AX
		{
			get { return m_series; }
		}

		/// <summary>The number of values, NaN left out.</summary>
		public int Count
		{
			get { return m_y.Length; }
		}

		/// <summary>The upper specification limit; NaN while not set.</summary>
		public double Usl
		{
			get { return m_usl; }
			set { m_usl = value; }
		}

		/// <summary>The lower specification limit; NaN while not set.</summary>
		public double Lsl
		{
			get { return m_lsl; }
			set { m_lsl = value; }
		}

		private bool Sample
		{
			get { return owner == null || owner.sampleData; }
		}

		/// <summary>The value of each point, NaN where the point has none.</summary>
		internal double[] Points
		{
			get { return m_points; }
		}

		/// <summary>The X value of each of Values.</summary>
		internal double[] XValues
		{
			get { return m_x; }
		}

		internal double[] Values
		{
			get { return m_y; }
		}
		#endregion

		#region Analysis

		public double Get(Analysis analysis)
		{
			int n = m_y.Length;
			if (n == 0 && analysis != Analysis.Count && analysis != Analysis.Sum)
				return double.NaN;
			switch (analysis)
			{
				case Analysis.Count:
					return n;
				case Analysis.Min:
					return Sorted()[0];
				case Analysis.Max:
					return Sorted()[n - 1];
				case Analysis.Sum:
					return Sum(m_y);
				case Analysis.Mean:
					return Mean(m_y);
				case Analysis.Median:
					return Quantile(0.5);
				case Analysis.Mode:
					return Mode();
				case Analysis.Variance:
					return Variance(m_y, Sample);
				case Analysis.StandardDeviation:
					return Sigma();
				case Analysis.CoefficientOfVariation:
					return Sigma() / Mean(m_y);
				case Analysis.StandardError:
					return Math.Sqrt(Variance(m_y, Sample) / n);
				case Analysis.LowerQuartile:
					return Quantile(0.25);
				case Analysis.UpperQuartile:
					return Quantile(0.75);
				case Analysis.IQR:
					return Quantile(0.75) - Quantile(0.25);
				case Analysis.Range:
					return Get(Analysis.Max) - Get(Analysis.Min);
				case Analysis.Skewness:
					return Skewness();
				case Analysis.Kurtosis:
					return Kurtosis();
				case Analysis.Covariance:
					return Sxy() / (Sample ? n - 1 : n);
				case Analysis.PearsonCorrelationCoefficient:
					return Sxy() / Math.Sqrt(Sxx() * Syy());
				case Analysis.LinearRegressionM:
					return Sxy() / Sxx();
				case Analysis.LinearRegressionB:
					return Mean(m_y) - Sxy() / Sxx() * Mean(m_x);
				case Analysis.CoefficientOfDetermination:
					return Ssr() / Syy();
				case Analysis.StandardErrorOfEstimate:
					return Math.Sqrt(Mse());
				case Analysis.SSR:
				case Analysis.MSR:
					return Ssr();
				case Analysis.SSE:
					return Syy() - Ssr();
				case Analysis.SST:
					return Syy();
				case Analysis.MSE:
					return Mse();
				case Analysis.LinearRegressionT:
					return (Sxy() / Sxx()) / Math.Sqrt(Mse() / Sxx());
				case Analysis.LinearRegressionF:
					return Ssr() / Mse();
				case Analysis.Sigma1:
					return Sigma();
				case Analysis.Sigma2:
					return 2 * Sigma();
				case Analysis.Sigma3:
					return 3 * Sigma();
				case Analysis.Usl:
					return m_usl;
				case Analysis.Lsl:
					return m_lsl;
				case Analysis.Cp:
					return (m_usl - m_lsl) / (6 * WithinSigma());
				case Analysis.Cpk:
					return Math.Min(m_usl - Mean(m_y), Mean(m_y) - m_lsl) / (3 * WithinSigma());
				case Analysis.Pp:
					return (m_usl - m_lsl) / (6 * Sigma());
				case Analysis.Ppk:
					return Math.Min(m_usl - Mean(m_y), Mean(m_y) - m_lsl) / (3 * Sigma());
				case Analysis.Weco:
					return WecoViolations();
			}
			// The remaining ids name a study's drawing, not a value.
			return double.NaN;
		}

		/// <summary>
		/// The confidence (1 - p) that the test reached; for Weco 1 when no rule is violated, else
		/// 0.
		/// </summary>
		public double PerformTest(Test test)
		{
			int n = m_y.Length;
			switch (test)
			{
				case Test.RegressionTTest:
					return 1 - 2 * (1 - Distributions.CumulativeT(Math.Abs(Get(Analysis.LinearRegressionT)), n - 2));
				case Test.RegressionFTest:
					return Distributions.CumulativeF(Get(Analysis.LinearRegressionF), 1, n - 2);
				case Test.Weco:
					return n == 0 ? double.NaN : WecoViolations() == 0 ? 1 : 0;
			}
			return double.NaN;
		}

		/// <summary>
		/// Whether the test passed at the confidence given (0..1): the confidence reached is at
		/// least that, and for Weco no rule is violated.
		/// </summary>
		public bool PerformTest(Test test, double confidence)
		{
			if (test == Test.Weco)
				return PerformTest(test) == 1;
			return PerformTest(test) >= confidence;
		}

		public double CalculateZScore(double x)
		{
			return (x - Mean(m_y)) / Sigma();
		}

		/// <summary>
		/// The normal density of the series at x, scaled so that it is 1 at the mean.
		/// </summary>
		public double CalculateDistribution(double x)
		{
			double z = CalculateZScore(x);
			return Math.Exp(-z * z / 2);
		}

		/// <summary>The y of the regression line at x.</summary>
		public double CalculateRegression(double x)
		{
			return Get(Analysis.LinearRegressionM) * x + Get(Analysis.LinearRegressionB);
		}
		#endregion

		#region Helpers

		internal static double Sum(double[] values)
		{
			double sum = 0;
			foreach (double v in values)
				sum += v;
			return sum;
		}

		internal static double Mean(double[] values)
		{
			return values.Length == 0 ? double.NaN : Sum(values) / values.Length;
		}

		/// <summary>The sum of the squared deviations from the mean.</summary>
		internal static double SumOfSquares(double[] values)
		{
			double mean = Mean(values), ss = 0;
			foreach (double v in values)
				ss += (v - mean) * (v - mean);
			return ss;
		}

		internal static double Variance(double[] values, bool sample)
		{
			int n = values.Length;
			if (n == 0)
				return double.NaN;
			return SumOfSquares(values) / (sample ? n - 1 : n);
		}

		/// <summary>The standard deviation, by the sample or the population formula.</summary>
		private double Sigma()
		{
			return Math.Sqrt(Variance(m_y, Sample));
		}

		private double[] Sorted()
		{
			double[] sorted = (double[])m_y.Clone();
			Array.Sort(sorted);
			return sorted;
		}

		/// <summary>Linear interpolation between the closest ranks: position (n - 1) * q.</summary>
		private double Quantile(double q)
		{
			int n = m_y.Length;
			if (n == 0)
				return double.NaN;
			double[] sorted = Sorted();
			double pos = (n - 1) * q;
			int i = (int)Math.Floor(pos);
			if (i + 1 >= n)
				return sorted[n - 1];
			return sorted[i] + (pos - i) * (sorted[i + 1] - sorted[i]);
		}

		/// <summary>The most frequent value, the first one seen on a tie; NaN when none repeats.</summary>
		private double Mode()
		{
			double mode = double.NaN;
			int best = 1;
			Dictionary<double, int> counts = new Dictionary<double, int>();
			foreach (double v in m_y)
			{
				int c;
				counts.TryGetValue(v, out c);
				counts[v] = ++c;
			}
			foreach (double v in m_y)
			{
				if (counts[v] > best)
				{
					best = counts[v];
					mode = v;
				}
			}
			return mode;
		}

		/// <summary>Sample: n / ((n-1)(n-2)) sum z^3 with the sample sigma; population: mean of z^3.</summary>
		private double Skewness()
		{
			int n = m_y.Length;
			double mean = Mean(m_y), sd = Sigma(), sum = 0;
			foreach (double v in m_y)
				sum += Math.Pow((v - mean) / sd, 3);
			return Sample ? sum * n / ((n - 1.0) * (n - 2.0)) : sum / n;
		}

		/// <summary>Sample: the excess kurtosis of the usual unbiased formula; population: mean of z^4 - 3.</summary>
		private double Kurtosis()
		{
			double n = m_y.Length;
			double mean = Mean(m_y), sd = Sigma(), sum = 0;
			foreach (double v in m_y)
				sum += Math.Pow((v - mean) / sd, 4);
			if (!Sample)
				return sum / n - 3;
			return n * (n + 1) / ((n - 1) * (n - 2) * (n - 3)) * sum - 3 * (n - 1) * (n - 1) / ((n - 2) * (n - 3));
		}

		private double Sxx()
		{
			return SumOfSquares(m_x);
		}

		private double Syy()
		{
			return SumOfSquares(m_y);
		}

		private double Sxy()
		{
			double mx = Mean(m_x), my = Mean(m_y), s = 0;
			for (int i = 0; i < m_y.Length; i++)
				s += (m_x[i] - mx) * (m_y[i] - my);
			return s;
		}

		private double Ssr()
		{
			double sxy = Sxy();
			return sxy * sxy / Sxx();
		}

		private double Mse()
		{
			return (Syy() - Ssr()) / (m_y.Length - 2);
		}

		/// <summary>The sigma within subgroups: the average moving range over d2.</summary>
		private double WithinSigma()
		{
			if (m_y.Length < 2)
				return double.NaN;
			double sum = 0;
			for (int i = 1; i < m_y.Length; i++)
				sum += Math.Abs(m_y[i] - m_y[i - 1]);
			return sum / (m_y.Length - 1) / D2;
		}

		/// <summary>
		/// The number of points at which a Western Electric rule is broken: one point beyond 3
		/// sigma, two of three beyond 2 sigma, four of five beyond 1 sigma (on one side), or eight
		/// in a row on one side of the mean. Each broken rule at each point counts once.
		/// </summary>
		private int WecoViolations()
		{
			double mean = Mean(m_y), sd = Sigma();
			int violations = 0;
			for (int i = 0; i < m_y.Length; i++)
			{
				if (Math.Abs(m_y[i] - mean) > 3 * sd)
					violations++;
				if (Beyond(i, 3, 2, 2 * sd, mean))
					violations++;
				if (Beyond(i, 5, 4, sd, mean))
					violations++;
				if (Beyond(i, 8, 8, 0, mean))
					violations++;
			}
			return violations;
		}

		/// <summary>
		/// Whether at least count of the window points ending at i lie beyond mean + limit, or all
		/// of them that many below mean - limit.
		/// </summary>
		private bool Beyond(int i, int window, int count, double limit, double mean)
		{
			if (i + 1 < window)
				return false;
			int above = 0, below = 0;
			for (int j = i - window + 1; j <= i; j++)
			{
				if (m_y[j] > mean + limit)
					above++;
				else if (m_y[j] < mean - limit)
					below++;
			}
			return above >= count || below >= count;
		}
		#endregion
	}
}
