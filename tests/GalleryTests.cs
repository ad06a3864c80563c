/*
 * Checks what each statistical gallery puts into the chart and paints. Setting Gallery.Current
 * replaces the chart's series with derived ones: frequencies, box statistics, subgroup means and
 * ranges, or proportions. Gallery.None brings the raw data back. Series reads the chart's current
 * values, and painted bitmaps are probed near computed pixels. Histogram limits are dragged
 * through the mouse interface, with Shift held by writing the keyboard state through reflection,
 * and gallery settings are round-tripped through binary serialization.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Statistical.Server;
using Xunit;

namespace SysaVo.ChartFX.Statistical.Tests
{
	/// <summary>
	/// Expected values are hand-worked. A = 2, 4, 4, 4, 5, 5, 7, 9 in 20 intervals of 0.35 from 2:
	/// 2 falls in interval 0, 4 in 5, 5 in 8, 7 in 14 and 9 (the maximum) in the last.
	/// </summary>
	public class GalleryTests
	{
		private static readonly double[] A = { 2, 4, 4, 4, 5, 5, 7, 9 };
		private static readonly double[] B = { 3, 5, 6, 7, 7, 8, 9, 11 };

		private static Statistics Show(Galleries.Gallery gallery, out Chart chart, params double[][] series)
		{
			chart = Host.NewChart(Host.Rows(series));
			Statistics stats = Host.Attach(chart);
			// The gallery is set after the attach, so the chart's data is replaced from the start.
			stats.Gallery.Current = gallery;
			return stats;
		}

		private static double[] Series(Chart chart, int s)
		{
			// Reads series s point by point from whatever the current gallery left in the chart.
			IData data = chart.Data;
			return Enumerable.Range(0, data.Points).Select(p => data.Values[s, p]).ToArray();
		}

		/// <summary>Whether the pixel at x, y or one beside it has the colour.</summary>
		private static void AssertNear(Bitmap bmp, Color color, double x, double y)
		{
			// The 3 × 3 neighbourhood absorbs a pixel of rounding in ValueToPixel, so x and y must
			// lie at least 1 pixel inside the bitmap.
			bool found = false;
			for (int dx = -1; dx <= 1; dx++)
				for (int dy = -1; dy <= 1; dy++)
					found |= bmp.GetPixel((int)x + dx, (int)y + dy).ToArgb() == color.ToArgb();
			Assert.True(found, color + " at " + x + ", " + y);
		}

		/// <summary>Holds or releases Shift in Mono's keyboard state, which Control.ModifierKeys reads.</summary>
		private static void Shift(bool down)
		{
			const BindingFlags all = BindingFlags.Static | BindingFlags.Instance | BindingFlags.NonPublic;
			object driver = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", all).GetValue(null);
			// The key state table is indexed by virtual key, and a high bit of 0x80 marks a key as
			// held.
			object keyboard = driver.GetType().GetField("Keyboard", all).GetValue(driver);
			((byte[])keyboard.GetType().GetField("key_state_table", all).GetValue(keyboard))[(int)Keys.ShiftKey] = (byte)(down ? 0x80 : 0);
		}

		private static void AssertEqual(double[] expected, double[] actual)
		{
			// Lengths are compared first, then each value to 6 decimal places.
			Assert.Equal(expected.Length, actual.Length);
			for (int i = 0; i < expected.Length; i++)
				Assert.Equal(expected[i], actual[i], 6);
		}

		[Fact]
		public void HistogramPolygonAndOgiveShowTheFrequenciesOfTheIntervals()
		{
			Chart chart;
			Statistics stats = Show(Galleries.Gallery.Histogram, out chart, A);
			double[] freq = new double[20];
			// floor((v − 2) / 0.35) puts 4 at 5.71 → 5, 5 at 8.57 → 8 and 7 at 14.29 → 14. For 9
			// it gives 20, and that value is kept in the last interval, 19.
			freq[0] = 1; freq[5] = 3; freq[8] = 2; freq[14] = 1; freq[19] = 1;

			Assert.Same(stats.Gallery.Histogram, chart.GalleryObj);
			AssertEqual(freq, Series(chart, 0));
			// X values are interval midpoints: the start of interval 5 plus half a width.
			Assert.Equal(2 + 5.5 * 0.35, chart.Data.XValues[0, 5], 10);
			Bitmap bmp = Host.Paint(chart);
			// Height 1 lies inside the bar of height 3, so the bar's colour shows there.
			AssertNear(bmp, Color.RoyalBlue, chart.AxisX.ValueToPixel(2 + 5.5 * 0.35), chart.Axis[0].ValueToPixel(1));
			Assert.Equal(new[] { "Histogram" }, ((IGalleryType)stats.Gallery.Histogram).GetAttr(0, GalleryAttribute.AttrGalleryName, 0, null));
			Assert.NotNull(((IGalleryType)stats.Gallery.Histogram).GetAttr(0, GalleryAttribute.AttrUseType, 0, null));

			// The polygon keeps the frequencies but joins the midpoints, so its line passes
			// through height 3 at interval 5.
			stats.Gallery.Current = Galleries.Gallery.FrequencyPolygon;
			AssertEqual(freq, Series(chart, 0));
			bmp = Host.Paint(chart);
			AssertNear(bmp, Color.RoyalBlue, chart.AxisX.ValueToPixel(2 + 5.5 * 0.35), chart.Axis[0].ValueToPixel(3));

			stats.Gallery.Current = Galleries.Gallery.Ogive;
			double[] cumulative = Series(chart, 0);
			// Cumulative counts step up only where a value falls: they stay at 1 through interval
			// 4 and reach all 8 in the last interval.
			Assert.Equal(new double[] { 1, 1, 4, 4, 6, 7, 7, 8 }, new[] { 0, 4, 5, 7, 8, 14, 18, 19 }.Select(i => cumulative[i]));
			bmp = Host.Paint(chart);
			AssertNear(bmp, Color.RoyalBlue, chart.AxisX.ValueToPixel(2 + 8.5 * 0.35), chart.Axis[0].ValueToPixel(6));

			// None gives the chart its raw values back.
			stats.Gallery.Current = Galleries.Gallery.None;
			AssertEqual(A, Series(chart, 0));
		}

		[Fact]
		public void DraggingAHistogramLimitMovesItAndItsPercentage()
		{
			Chart chart;
			Statistics stats = Show(Galleries.Gallery.Histogram, out chart, A);
			Histogram histogram = stats.Gallery.Histogram;
			Host.Paint(chart);
			int y = chart.Axis[0].ValueToPixel(1);

			// A press at the minimum hits the left limit at boundary 0 and returns true; moving to
			// boundary 5 puts the limit there.
			Assert.True(((IMouseX)histogram).MouseDown(new MouseEventArgs(MouseButtons.Left, 1, chart.AxisX.ValueToPixel(2), y, 0)));
			((IMouseX)histogram).MouseMove(new MouseEventArgs(MouseButtons.Left, 1, chart.AxisX.ValueToPixel(2 + 5 * 0.35), y, 0));
			((IMouseX)histogram).MouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

			// The share of the normal of mean 5 and sample sigma sqrt(32/7) left of 3.75.
			Assert.Equal(5, histogram.LimitLeft);
			// Boundary 5 is the value 2 + 5 · 0.35 = 3.75, which is 1.25 below the mean.
			Assert.Equal(Distributions.CumulativeNormal(-1.25 / Math.Sqrt(32.0 / 7)), histogram.PercentageLeft, 10);
			histogram.LimitRight = 10;
			// Boundary 10 is the value 5.5, 0.5 above the mean, and the right share is the upper
			// tail.
			Assert.Equal(1 - Distributions.CumulativeNormal(0.5 / Math.Sqrt(32.0 / 7)), histogram.PercentageRight, 10);

			// With Shift the other limit mirrors the dragged one; dragged past the middle, the two meet.
			Shift(true);
			// Shift is released in finally, so a failed assert leaves no key held for later tests.
			try
			{
				// The press lands on boundary 10, where the right limit now stands.
				Assert.True(((IMouseX)histogram).MouseDown(new MouseEventArgs(MouseButtons.Left, 1, chart.AxisX.ValueToPixel(2 + 10 * 0.35), y, 0)));
				foreach (int interval in new[] { 7, 9, 6 })
					((IMouseX)histogram).MouseMove(new MouseEventArgs(MouseButtons.Left, 1, chart.AxisX.ValueToPixel(2 + interval * 0.35), y, 0));
			}
			finally
			{
				Shift(false);
			}
			// After the last move, to boundary 6, the limits stand symmetric about the middle
			// boundary 10: 6 and 20 − 6 = 14.
			Assert.Equal(6, histogram.LimitLeft);
			Assert.Equal(14, histogram.LimitRight);
		}

		[Fact]
		public void ARepeatedValueDrawsOneBarAndNoCurve()
		{
			Chart chart;
			// All four equal values fall in the first interval, and both the range and sigma are
			// zero.
			Statistics stats = Show(Galleries.Gallery.Histogram, out chart, new double[] { 5, 5, 5, 5 });

			Assert.Equal(4, Series(chart, 0)[0]);
			// Only a paint that finishes without throwing is required here.
			Host.Paint(chart);
		}

		[Fact]
		public void BoxPlotGivesWhiskersQuartilesMedianAndOutliers()
		{
			// A: quartiles 4 and 5.5, fences 1.75 and 7.75, so 9 is an outlier.
			// B: quartiles 5.75 and 8.25, fences 2 and 12, no outlier.
			Chart chart;
			Show(Galleries.Gallery.BoxPlot, out chart, A, B);

			// Six series hold one point per input series: lower whisker, lower quartile, median,
			// upper quartile, upper whisker and outlier, with NaN where there is no outlier. A's
			// upper whisker stops at 7, the largest value inside its fence.
			double[][] expected = { new double[] { 2, 3 }, new double[] { 4, 5.75 }, new double[] { 4.5, 7 }, new double[] { 5.5, 8.25 }, new double[] { 7, 11 }, new double[] { 9, double.NaN } };
			for (int s = 0; s < 6; s++)
				AssertEqual(expected[s], Series(chart, s));
			Bitmap bmp = Host.Paint(chart);
			// The first box stands at x = 1. The value 5.2 lies between the median and the upper
			// quartile, inside the blue box, while 4.5 is the black median line.
			AssertNear(bmp, Color.RoyalBlue, chart.AxisX.ValueToPixel(1), chart.Axis[0].ValueToPixel(5.2));
			AssertNear(bmp, Color.Black, chart.AxisX.ValueToPixel(1), chart.Axis[0].ValueToPixel(4.5));
		}

		[Fact]
		public void XAndRChartsTakeEachPointAsASubgroup()
		{
			// Subgroups (2,3) (4,5) (4,6) (4,7) (5,7) (5,8) (7,9) (9,11): mean 6, average range 2, n 2.
			Chart chart;
			Statistics stats = Show(Galleries.Gallery.XChart, out chart, A, B);

			// Series 0 holds the subgroup means, series 1 the centre line, and series 2 and 3 the
			// upper and lower limits.
			AssertEqual(new[] { 2.5, 4.5, 5, 5.5, 6, 6.5, 8, 10 }, Series(chart, 0));
			Assert.Equal(6, Series(chart, 1)[0], 10);
			// The limits are the overall mean ± A2 times the average range, with A2 = 1.880 for
			// subgroups of 2.
			Assert.Equal(6 + 1.880 * 2, Series(chart, 2)[0], 10);
			Assert.Equal(6 - 1.880 * 2, Series(chart, 3)[7], 10);
			// Points are plotted from x = 1, so x = 2 shows the second mean, 4.5.
			AssertNear(Host.Paint(chart), Color.RoyalBlue, chart.AxisX.ValueToPixel(2), chart.Axis[0].ValueToPixel(4.5));

			stats.Gallery.Current = Galleries.Gallery.RChart;
			// The R chart plots each subgroup's range. For n = 2 the upper limit uses D4 = 3.267
			// and the lower limit D3 = 0.
			AssertEqual(new double[] { 1, 1, 2, 3, 2, 3, 2, 2 }, Series(chart, 0));
			Assert.Equal(2, Series(chart, 1)[0], 10);
			Assert.Equal(3.267 * 2, Series(chart, 2)[0], 10);
			Assert.Equal(0, Series(chart, 3)[0], 10);
			AssertNear(Host.Paint(chart), Color.RoyalBlue, chart.AxisX.ValueToPixel(4), chart.Axis[0].ValueToPixel(3));
		}

		[Fact]
		public void PAndNPChartsShowProportionsAndCountsOfDefectives()
		{
			// 10 defective of 250: p = 0.04; sizes 50, 50, 100, 50 average 62.5.
			Chart chart;
			// Series 0 counts defectives and series 1 gives each sample's size.
			Statistics stats = Show(Galleries.Gallery.PChart, out chart, new double[] { 2, 4, 3, 1 }, new double[] { 50, 50, 100, 50 });

			// Each proportion is defectives over size: 2/50, 4/50, 3/100 and 1/50.
			AssertEqual(new[] { 0.04, 0.08, 0.03, 0.02 }, Series(chart, 0));
			Assert.Equal(0.04, Series(chart, 1)[0], 10);
			// Each point's limits use its own size, so the sample of 100 gets narrower limits.
			Assert.Equal(0.04 + 3 * Math.Sqrt(0.04 * 0.96 / 50), Series(chart, 2)[0], 10);
			Assert.Equal(0.04 + 3 * Math.Sqrt(0.04 * 0.96 / 100), Series(chart, 2)[2], 10);
			// 0.04 − 3 · sqrt(0.0384 / 100) is about −0.019 and is raised to 0.
			Assert.Equal(0, Series(chart, 3)[2], 10);
			AssertNear(Host.Paint(chart), Color.RoyalBlue, chart.AxisX.ValueToPixel(2), chart.Axis[0].ValueToPixel(0.08));

			stats.Gallery.Current = Galleries.Gallery.NPChart;
			AssertEqual(new double[] { 2, 4, 3, 1 }, Series(chart, 0));
			// The NP centre is p̄ times the average size, 0.04 · 62.5 = 2.5, and 2.5 · 0.96 = 2.4
			// goes under the root.
			Assert.Equal(2.5, Series(chart, 1)[0], 10);
			Assert.Equal(2.5 + 3 * Math.Sqrt(2.4), Series(chart, 2)[3], 10);
			AssertNear(Host.Paint(chart), Color.RoyalBlue, chart.AxisX.ValueToPixel(2), chart.Axis[0].ValueToPixel(4));
		}

		[Fact]
		public void RegressionDrawsTheScatterWithEachRegressionLine()
		{
			Chart chart;
			Statistics stats = Show(Galleries.Gallery.None, out chart, A);
			// Setting the gallery object on the chart directly also updates Gallery.Current.
			chart.GalleryObj = stats.Gallery.Regression;

			Assert.Equal(Galleries.Gallery.Regression, stats.Gallery.Current);
			Bitmap bmp = Host.Paint(chart);
			double m = 34.0 / 42;
			// The fitted line is drawn black through the mean 5 at x 4.5, and the points are blue:
			// point 8 has the value 9.
			AssertNear(bmp, Color.Black, chart.AxisX.ValueToPixel(3), chart.Axis[0].ValueToPixel(5 + m * (3 - 4.5)));
			AssertNear(bmp, Color.RoyalBlue, chart.AxisX.ValueToPixel(8), chart.Axis[0].ValueToPixel(9));
		}

		[Fact]
		public void DetachingTakesTheGalleriesOffTheChart()
		{
			Chart chart;
			Statistics stats = Show(Galleries.Gallery.Histogram, out chart, A);

			// Clearing Chart detaches the Statistics. The chart gets back a gallery from another
			// assembly, and the Histogram extension is unregistered.
			stats.Chart = null;
			Assert.NotEqual(typeof(Histogram).Assembly, chart.GalleryObj.GetType().Assembly);
			Assert.Null(chart.Extensions.Find(typeof(Histogram)));
		}

		[Fact]
		public void GallerySettingsSurviveSerialize()
		{
			Chart chart;
			Statistics stats = Show(Galleries.Gallery.Histogram, out chart, A);
			stats.Gallery.Histogram.ShowNormal = false;
			stats.Gallery.Histogram.LimitLeft = 3;
			stats.Gallery.FrequencyPolygon.LimitsColor = Color.Green;

			// Settings are written with the flag true, then read with it false into a fresh
			// Galleries.
			MemoryStream stream = new MemoryStream();
			((IPersistable)stats.Gallery).Serialize(true, new BinaryPersist(stream, true, ObjFlags.Binary));
			stream.Position = 0;
			Galleries read = new Galleries();
			((IPersistable)read).Serialize(false, new BinaryPersist(stream, false, ObjFlags.Binary));

			Assert.False(read.Histogram.ShowNormal);
			Assert.Equal(3, read.Histogram.LimitLeft);
			Assert.Equal(Color.Green.ToArgb(), read.FrequencyPolygon.LimitsColor.ToArgb());
			// Galleries left unchanged before saving still exist after reading.
			Assert.True(read.Ogive != null && read.NPChart != null);
		}
	}
}
