/*
 * Studies that draw over the chart. StudyStripe adds one Stripe per calculator to the chart's
 * Stripes while the study is visible, and removes them and adds them back when it is refreshed.
 * The other studies extend StudyLine and draw through its DrawPolyline on each series' Y axis: the
 * regression line across the X axis; LOWESS through each calculator's points sorted by X; a
 * formula sampled over the X axis; and a statistical distribution whose degrees of freedom come
 * from calculator counts.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// A stripe on the chart for each calculator, between the values its StripeType names: under
	/// or over the study's value (a quartile), or the mean plus and minus it (Middle, k sigma).
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyStripe : StudyInteractive, IStudyItem
	{
		/// <summary>
		/// Chooses which side of the value is covered; Middle is the serialized default.
		/// </summary>
		private StripeType stripeType;
		/// <summary>
		/// Empty means the Color getter falls back to GetColor; ShouldSerializeColor skips storing
		/// it then.
		/// </summary>
		private Color color = Color.Empty;
		/// <summary>
		/// One slot per value index; a NaN value leaves its slot null, and the whole array is null
		/// while no stripes are on the chart.
		/// </summary>
		private Stripe[] stripes;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyStripe()
		{
		}

		public StudyStripe(StudyType studyType, int id, StripeType stripeType) : base(studyType, id)
		{
			this.stripeType = stripeType;
		}

		internal override void Serialize(bool read, IPersistBase p)
		{
			base.Serialize(read, p);
			stripeType = (StripeType)p.Serialize("StripeType", (Enum)stripeType, StripeType.Middle);
			p.Serialize("Color", ref color, Color.Empty);
		}

		internal override void Refresh()
		{
			// The stripes are made again from the new values.
			if (this.visible)
				Inactivate();
			base.Refresh();
			if (this.visible)
				Activate();
		}

		internal override void Activate()
		{
			if (stats == null)
				return;
			stripes = new Stripe[cc];
			for (int i = 0; i < cc; ++i) {
				double val = Get(i), from = double.NegativeInfinity, to = double.PositiveInfinity;
				if (double.IsNaN(val))
					continue;
				if (stripeType == StripeType.Under)
					to = val;
				else if (stripeType == StripeType.Over)
					from = val;
				else {
					// Middle covers the mean plus and minus the study's value: a mean of 10 and a
					// value of 2 give a stripe from 8 to 12. Under covers from negative infinity
					// up to the value; Over covers from the value to positive infinity.
					double mean = calcs[i].Get(Analysis.Mean);
					from = mean - val;
					to = mean + val;
				}
				Stripe stripe = new Stripe();
				stripe.From = from;
				stripe.To = to;
				// Alpha 64 of 255 keeps the series visible through the stripe.
				stripe.Color = Color.FromArgb(64, Color);
				// Each stripe sits on the Y axis of its calculator's series.
				stripe.Axis = (AxisItem)GetYAxis(calcs[i].AX);
				stripes[i] = stripe;
				stats.chart.Stripes.Add(stripe);
			}
			Invalidate();
		}

		internal override void Inactivate()
		{
			// Nothing was added if Activate never ran or stats was null.
			if (stats == null || stripes == null)
				return;
			foreach (Stripe stripe in stripes)
				stats.chart.Stripes.Remove(stripe);
			stripes = null;
			Invalidate();
		}

		[NotifyParentProperty(true)]
		public Color Color {
			get { return color.IsEmpty ? GetColor() : color; }
			set {
				color = value;
				// Refresh rebuilds the stripes, because Activate bakes the current Color into each
				// Stripe.
				Refresh();
				OnChanged();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeColor()
		{
			return !color.IsEmpty;
		}
	}

	/// <summary>
	/// The regression line of each calculator across the X axis.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyRegression : StudyLine
	{
		public StudyRegression() : base(StudyType.Analysis, (int)Analysis.RegressionLine)
		{
		}

		internal override bool Draw(IGraphicsEx g, Rectangle rec, bool repaintTitle, int maxWidth, int maxHeight)
		{
			// Two points at the ends of the X axis are enough for a straight line; each drawn
			// calculator is plotted against its own series' Y axis.
			double[] x = { stats.chart.AxisX.Min, stats.chart.AxisX.Max };
			foreach (Calculator calc in Drawn())
				DrawPolyline(g, rec, calc.AX, x, new double[] { calc.CalculateRegression(x[0]), calc.CalculateRegression(x[1]) });
			return false;
		}
	}

	/// <summary>
	/// The LOWESS smoothed curve of each calculator: at each X a straight line fitted by weighted
	/// least squares to the nearest two thirds of the points, weighted by the tricube of the
	/// distance.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyLowess : StudyLine
	{
		private const double Span = 2.0 / 3;

		public StudyLowess() : base(StudyType.Analysis, (int)Analysis.Lowess)
		{
		}

		internal override bool Draw(IGraphicsEx g, Rectangle rec, bool repaintTitle, int maxWidth, int maxHeight)
		{
			foreach (Calculator calc in Drawn()) {
				// Cloned so that sorting leaves the calculator's arrays untouched; Array.Sort(x,
				// y) moves each y with its x, so the curve runs left to right.
				double[] x = (double[])calc.XValues.Clone(), y = (double[])calc.Values.Clone();
				Array.Sort(x, y);
				DrawPolyline(g, rec, calc.AX, x, Smooth(x, y));
			}
			return false;
		}

		internal static double[] Smooth(double[] x, double[] y)
		{
			// The number of neighbours: 10 points give ceil(6.67) = 7; at least 2 but never more
			// than n, so one point gives 1 and an empty input gives an empty result.
			int n = x.Length, r = Math.Min(n, Math.Max(2, (int)Math.Ceiling(Span * n)));
			double[] result = new double[n], distance = new double[n];
			for (int i = 0; i < n; i++) {
				for (int j = 0; j < n; j++)
					distance[j] = Math.Abs(x[j] - x[i]);
				double[] sorted = (double[])distance.Clone();
				Array.Sort(sorted);
				// h is the distance to the r-th nearest point, counting the point itself at
				// distance 0.
				double h = sorted[r - 1], sw = 0, swx = 0, swy = 0, swxx = 0, swxy = 0;
				for (int j = 0; j < n; j++) {
					// When h is 0, every neighbour shares x[i]: those points get full weight and
					// all others get none.
					double u = h == 0 ? (distance[j] == 0 ? 0 : 1) : distance[j] / h;
					// Tricube weight: u = 0.5 gives (1 - 0.125)^3 ≈ 0.67. Points at or beyond h,
					// including the r-th point itself when h > 0, get weight 0.
					double w = u < 1 ? Math.Pow(1 - u * u * u, 3) : 0;
					sw += w;
					swx += w * x[j];
					swy += w * y[j];
					swxx += w * x[j] * x[j];
					swxy += w * x[j] * y[j];
				}
				// The point itself always has u = 0 and weight 1, so sw is at least 1. A zero det
				// (all weighted x equal) gives slope 0, and the result is the weighted mean of y.
				double det = sw * swxx - swx * swx;
				double b = det == 0 ? 0 : (sw * swxy - swx * swy) / det;
				result[i] = (swy - b * swx) / sw + b * x[i];
			}
			return result;
		}
	}

	/// <summary>
	/// The curve of a formula across the X axis.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public class StudyFormula : StudyLine
	{
		/// <summary>
		/// 100 segments, so 101 sample points.
		/// </summary>
		private const int Samples = 100;
		private FormulaDelegate formula;

		internal StudyFormula()
		{
		}

		internal StudyFormula(StudyType studyType, int id) : base(studyType, id)
		{
		}

		internal virtual double Evaluate(double x)
		{
			// With no formula every sample is NaN, and DrawPolyline skips those segments, so
			// nothing is drawn.
			return formula == null ? double.NaN : formula(x);
		}

		internal override bool Draw(IGraphicsEx g, Rectangle rec, bool repaintTitle, int maxWidth, int maxHeight)
		{
			double min = stats.chart.AxisX.Min, max = stats.chart.AxisX.Max;
			double[] x = new double[Samples + 1], y = new double[Samples + 1];
			for (int i = 0; i <= Samples; i++) {
				// With min 0 and max 10, x[i] = i * 0.1, from 0 to exactly 10.
				x[i] = min + (max - min) * i / Samples;
				y[i] = Evaluate(x[i]);
			}
			// Drawn on the Y axis of series 0.
			DrawPolyline(g, rec, 0, x, y);
			return false;
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public FormulaDelegate Formula {
			get { return formula; }
			set {
				formula = value;
				OnChanged();
			}
		}
	}

	/// <summary>
	/// The curve of a DistributionFormula, its degrees of freedom the first (and second) calculator's
	/// count less one.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public sealed class StudyDistribution : StudyFormula
	{
		internal StudyDistribution()
		{
		}

		public StudyDistribution(DistributionFormula distribution) : base(StudyType.Distribution, (int)distribution)
		{
		}

		private double DegreesOfFreedom(int c)
		{
			// The count less one of calculator c, or of the last calculator when there are fewer:
			// a single calculator of 12 values gives df1 = df2 = 11. NaN with no calculators.
			return calcs == null || calcs.Count == 0 ? double.NaN : calcs[Math.Min(c, calcs.Count - 1)].Count - 1;
		}

		internal override double Evaluate(double x)
		{
			double df1 = DegreesOfFreedom(0), df2 = DegreesOfFreedom(1);
			// The remainder of id by IDMultiplier selects the formula; a value not listed falls
			// through to base.Evaluate, which is Formula or NaN. The Normal variants ignore the
			// degrees of freedom.
			switch ((DistributionFormula)(id % IDMultiplier)) {
			case DistributionFormula.Normal:
				return Distributions.Normal(x);
			case DistributionFormula.T:
				return Distributions.T(x, df1);
			case DistributionFormula.F:
				return Distributions.F(x, df1, df2);
			case DistributionFormula.ChiSquare:
				return Distributions.ChiSquare(x, df1);
			case DistributionFormula.CumulativeNormal:
				return Distributions.CumulativeNormal(x);
			case DistributionFormula.CumulativeT:
				return Distributions.CumulativeT(x, df1);
			case DistributionFormula.CumulativeF:
				return Distributions.CumulativeF(x, df1, df2);
			case DistributionFormula.CumulativeChiSquare:
				return Distributions.CumulativeChiSquare(x, df1);
			case DistributionFormula.InverseCumulativeNormal:
				return Distributions.InverseCumulativeNormal(x);
			case DistributionFormula.InverseCumulativeT:
				return Distributions.InverseCumulativeT(x, df1);
			case DistributionFormula.InverseCumulativeF:
				return Distributions.InverseCumulativeF(x, df1, df2);
			case DistributionFormula.InverseCumulativeChiSquare:
				return Distributions.InverseCumulativeChiSquare(x, df1);
			}
			return base.Evaluate(x);
		}
	}
}
