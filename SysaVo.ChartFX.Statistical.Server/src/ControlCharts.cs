using System;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Base of the control charts: a series of values, then the centre line and the upper and
	/// lower control limits, each with a value per point.
	/// </summary>
	public abstract class ControlChart : StatisticalGallery
	{
		internal static double[][] Lines(double[] values, double centre, double[] upper, double[] lower)
		{
			return new double[][] { values, Constant(values.Length, centre), upper, lower };
		}

		internal static double[] Constant(int length, double value)
		{
			double[] line = new double[length];
			for (int i = 0; i < length; i++)
				line[i] = value;
			return line;
		}

		/// <summary>A2, D3 and D4 for subgroups of 2 to 10 values; NaN for other sizes.</summary>
		private static readonly double[] s_a2 = { 1.880, 1.023, 0.729, 0.577, 0.483, 0.419, 0.373, 0.337, 0.308 };
		private static readonly double[] s_d3 = { 0, 0, 0, 0, 0, 0.076, 0.136, 0.184, 0.223 };
		private static readonly double[] s_d4 = { 3.267, 2.574, 2.282, 2.114, 2.004, 1.924, 1.864, 1.816, 1.777 };

		internal static double Factor(double[] table, double n)
		{
			return n >= 2 && n <= 10 ? table[(int)n - 2] : double.NaN;
		}

		internal static double A2(double n) { return Factor(s_a2, n); }
		internal static double D3(double n) { return Factor(s_d3, n); }
		internal static double D4(double n) { return Factor(s_d4, n); }

		/// <summary>
		/// Each point a subgroup of the series' values, given to the delegate that reduces it to
		/// one value.
		/// </summary>
		internal double[] PerSubgroup(Func<double[], double> reduce)
		{
			CalculatorMulti calcs = m_statistics.Calculators;
			double[] values = new double[calcs.Count == 0 ? 0 : calcs[0].Points.Length];
			for (int p = 0; p < values.Length; p++)
			{
				double[] group = calcs.Subgroup(p);
				values[p] = group.Length == 0 ? double.NaN : reduce(group);
			}
			return values;
		}
	}

	/// <summary>
	/// The mean of each subgroup, with the overall mean and the limits mean +- A2 * average range.
	/// </summary>
	public sealed class XChart : ControlChart
	{
		public XChart()
		{
			m_eGallery = Galleries.Gallery.XChart;
		}

		internal override double[][] Convert(IData data, out double[] xValues)
		{
			xValues = null;
			CalculatorMulti calcs = m_statistics.Calculators;
			if (calcs.Count == 0)
				return null;
			double[] means = PerSubgroup(Calculator.Mean);
			double mean = calcs.Get(AnalysisMulti.OverallMean), spread = A2(calcs.Get(AnalysisMulti.SampleSize)) * calcs.Get(AnalysisMulti.AverageRange);
			return Lines(means, mean, Constant(means.Length, mean + spread), Constant(means.Length, mean - spread));
		}
	}

	/// <summary>
	/// The range of each subgroup, with the average range and the limits D4 and D3 times it.
	/// </summary>
	public sealed class RChart : ControlChart
	{
		public RChart()
		{
			m_eGallery = Galleries.Gallery.RChart;
		}

		internal override double[][] Convert(IData data, out double[] xValues)
		{
			xValues = null;
			CalculatorMulti calcs = m_statistics.Calculators;
			if (calcs.Count == 0)
				return null;
			double[] ranges = PerSubgroup(g => { Array.Sort(g); return g[g.Length - 1] - g[0]; });
			double range = calcs.Get(AnalysisMulti.AverageRange), n = calcs.Get(AnalysisMulti.SampleSize);
			return Lines(ranges, range, Constant(ranges.Length, D4(n) * range), Constant(ranges.Length, D3(n) * range));
		}
	}

	/// <summary>
	/// Attribute control charts: series 0 holds the defectives of each subgroup and series 1 its
	/// size. p is their total ratio; the limits lie 3 sigma of a binomial from the centre, the
	/// lower one at least 0.
	/// </summary>
	public abstract class AttributeChart : ControlChart
	{
		/// <summary>Whether the chart shows counts (NP) rather than proportions (P).</summary>
		internal abstract bool Counts { get; }

		internal override double[][] Convert(IData data, out double[] xValues)
		{
			xValues = null;
			if (data == null || data.Series < 2 || data.Points == 0)
				return null;
			int points = data.Points;
			double defective = 0, inspected = 0;
			for (int i = 0; i < points; i++)
			{
				defective += data.Values[0, i];
				inspected += data.Values[1, i];
			}
			double p = defective / inspected, meanSize = inspected / points;
			double[] values = new double[points], upper = new double[points], lower = new double[points];
			for (int i = 0; i < points; i++)
			{
				double n = Counts ? meanSize : data.Values[1, i];
				double sigma = Math.Sqrt(n * p * (1 - p)), centre = n * p;
				double scale = Counts ? 1 : n;
				values[i] = data.Values[0, i] / (Counts ? 1 : data.Values[1, i]);
				upper[i] = (centre + 3 * sigma) / scale;
				lower[i] = Math.Max(0, centre - 3 * sigma) / scale;
			}
			return Lines(values, Counts ? meanSize * p : p, upper, lower);
		}
	}

	/// <summary>The proportion defective of each subgroup.</summary>
	public sealed class PChart : AttributeChart
	{
		public PChart()
		{
			m_eGallery = Galleries.Gallery.PChart;
		}

		internal override bool Counts { get { return false; } }
	}

	/// <summary>The count defective of each subgroup, against the average subgroup size.</summary>
	public sealed class NPChart : AttributeChart
	{
		public NPChart()
		{
			m_eGallery = Galleries.Gallery.NPChart;
		}

		internal override bool Counts { get { return true; } }
	}
}
