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
		public static double CumulativeNormal(double x)
		{
			return double.IsNaN(x) ? double.NaN : Normal.CDF(0, 1, x);
		}

		public static double CumulativeT(double x, double df)
		{
			return Invalid(x, df, 1) ? double.NaN : StudentT.CDF(0, 1, df, x);
		}

		public static double CumulativeF(double x, double df1, double df2)
		{
			return Invalid(x, df1, df2) ? double.NaN : FisherSnedecor.CDF(df1, df2, x);
		}

		private static bool Invalid(double x, double df1, double df2)
		{
			return double.IsNaN(x) || !(df1 > 0) || !(df2 > 0);
		}
	}
}
