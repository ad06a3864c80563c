using System;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// A box per series: the whiskers reach the lowest and highest values within 1.5 IQR of the
	/// quartile box, the median crosses the box, and the values beyond the whiskers are outliers.
	/// The converted data has a series per BoxPlotSeries and a point per calculator; OutLiers
	/// holds the outlier farthest from the median, NaN when there is none.
	/// </summary>
	public sealed class BoxPlot : StatisticalGallery, IGalleryType
	{
		public BoxPlot()
		{
			m_eGallery			= Galleries.Gallery.BoxPlot;
		}

		internal override double[][] Convert(IData data, out double[] xValues)
		{
			xValues				= null;
			CalculatorMulti calcs = m_statistics.Calculators;
			if (calcs.Count == 0)
				return null;

			double[][] series	= new double[6][];
			for (int s = 0; s < series.Length; s++)
				series[s]		= new double[calcs.Count];
			for (int c = 0; c < calcs.Count; c++)
			{
				double[] box	= Box(calcs[c]);
				for (int s = 0; s < series.Length; s++)
					series[s][c] = box[s];
			}
			return series;
		}

		/// <summary>The values of one calculator in BoxPlotSeries order.</summary>
		private static double[] Box(Calculator calc)
		{
			double lq			= calc.Get(Analysis.LowerQuartile),
				uq				= calc.Get(Analysis.UpperQuartile),
				median			= calc.Get(Analysis.Median),
				iqr				= uq - lq,
				low				= double.NaN, high = double.NaN, outlier = double.NaN;
			foreach (double v in calc.Values)
			{
				if (v < lq - 1.5 * iqr || v > uq + 1.5 * iqr)
				{
					if (double.IsNaN(outlier) || Math.Abs(v - median) > Math.Abs(outlier - median))
						outlier	= v;
				}
				else
				{
					low			= double.IsNaN(low) ? v : Math.Min(low, v);
					high		= double.IsNaN(high) ? v : Math.Max(high, v);
				}
			}
			return new double[] { low, lq, median, uq, high, outlier };
		}

		/// <summary>Draws the whole box of a point with the first series; the others draw nothing.</summary>
		void IGalleryType.Paint(int gallery, PaintMarkBase pm, out int threeD, out int point)
		{
			threeD				= 0;
			point				= 1;
			if (pm.m_bDetecting || pm.m_nCurSer != 0 || pm.m_nCurVal >= m_statistics.Calculators.Count)
				return;

			Calculator calc		= m_statistics.Calculators[pm.m_nCurVal];
			double[] box		= Box(calc);
			int x				= pm.m_axisX.ValueToPixel(pm.m_xValue),
				half			= Math.Max(2, Math.Abs(pm.m_axisX.ValueToPixel(pm.m_xValue + 0.3) - x)),
				lowBox			= pm.m_axis.ValueToPixel(box[(int)BoxPlotSeries.LowBox]),
				highBox			= pm.m_axis.ValueToPixel(box[(int)BoxPlotSeries.HighBox]),
				median			= pm.m_axis.ValueToPixel(box[(int)BoxPlotSeries.Median]);
			Color color			= pm.m_attributesThis.m_clrFore;
			using (Brush brush = new SolidBrush(color))
			using (Pen pen = new Pen(Color.Black, 1))
			using (Pen thick = new Pen(Color.Black, 3))
			{
				pm.m_gx.DrawLine(pen, x, pm.m_axis.ValueToPixel(box[(int)BoxPlotSeries.LowWhisker]), x, lowBox);
				pm.m_gx.DrawLine(pen, x, highBox, x, pm.m_axis.ValueToPixel(box[(int)BoxPlotSeries.HighWhisker]));
				pm.m_gx.FillRectangle(brush, x - half, highBox, 2 * half, lowBox - highBox);
				pm.m_gx.DrawRectangle(pen, x - half, highBox, 2 * half, lowBox - highBox);
				pm.m_gx.DrawLine(thick, x - half, median, x + half, median);
				foreach (double v in calc.Values)
				{
					if (v < box[(int)BoxPlotSeries.LowWhisker] || v > box[(int)BoxPlotSeries.HighWhisker])
					{
						int y	= pm.m_axis.ValueToPixel(v);
						pm.m_gx.DrawRectangle(pen, x - 3, y - 3, 6, 6);
					}
				}
			}
		}
	}
}
