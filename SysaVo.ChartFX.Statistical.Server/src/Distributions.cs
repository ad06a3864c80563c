/*
 * Wraps the MathNet.Numerics normal, Student t, F and chi-square distributions, returning NaN
 * rather than calling the library when an argument cannot give a value. Each method tests its
 * inputs first, and the one-df distributions pass 1 as the second df to Invalid so that only their
 * own df is checked. The t functions use location 0 and scale 1, the standard t.
 */
using System;

using MathNet.Numerics.Distributions;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Densities and cumulative distributions. Arguments that give no value (NaN, or degrees of
	/// freedom that are not positive) give NaN.
	/// </summary>
	public static class Distributions
	{
		public static double Normal(double x)
		{
			return double.IsNaN(x) ? double.NaN : MathNet.Numerics.Distributions.Normal.PDF(0, 1, x);
		}

		public static double T(double x, double df)
		{
			return Invalid(x, df, 1) ? double.NaN : StudentT.PDF(0, 1, df, x);
		}

		public static double F(double x, double df1, double df2)
		{
			// Negative x gives NaN here, while CumulativeF leaves negative x to the library.
			return Invalid(x, df1, df2) || x < 0 ? double.NaN : FisherSnedecor.PDF(df1, df2, x);
		}

		public static double ChiSquare(double x, double df)
		{
			return Invalid(x, df, 1) || x < 0 ? double.NaN : ChiSquared.PDF(df, x);
		}

		public static double CumulativeNormal(double x)
		{
			return double.IsNaN(x) ? double.NaN : MathNet.Numerics.Distributions.Normal.CDF(0, 1, x);
		}

		public static double CumulativeT(double x, double df)
		{
			return Invalid(x, df, 1) ? double.NaN : StudentT.CDF(0, 1, df, x);
		}

		public static double CumulativeF(double x, double df1, double df2)
		{
			return Invalid(x, df1, df2) ? double.NaN : FisherSnedecor.CDF(df1, df2, x);
		}

		public static double CumulativeChiSquare(double x, double df)
		{
			// Negative x is clamped to 0, so it gives the probability at 0 instead of NaN.
			return Invalid(x, df, 1) ? double.NaN : ChiSquared.CDF(df, Math.Max(0, x));
		}

		/// <summary>The x whose cumulative probability is p; NaN unless 0 &lt; p &lt; 1.</summary>
		public static double InverseCumulativeNormal(double p)
		{
			return !(p > 0 && p < 1) ? double.NaN : MathNet.Numerics.Distributions.Normal.InvCDF(0, 1, p);
		}

		public static double InverseCumulativeT(double p, double df)
		{
			// A NaN p already fails the range test, so Invalid here only rejects a bad df.
			return !(p > 0 && p < 1) || Invalid(p, df, 1) ? double.NaN : StudentT.InvCDF(0, 1, df, p);
		}

		public static double InverseCumulativeF(double p, double df1, double df2)
		{
			return !(p > 0 && p < 1) || Invalid(p, df1, df2) ? double.NaN : FisherSnedecor.InvCDF(df1, df2, p);
		}

		public static double InverseCumulativeChiSquare(double p, double df)
		{
			return !(p > 0 && p < 1) || Invalid(p, df, 1) ? double.NaN : ChiSquared.InvCDF(df, p);
		}

		private static bool Invalid(double x, double df1, double df2)
		{
			// Negated comparisons make a NaN df invalid too, since NaN fails every comparison: df
			// = 0 and df = NaN both give true.
			return double.IsNaN(x) || !(df1 > 0) || !(df2 > 0);
		}
	}
}
