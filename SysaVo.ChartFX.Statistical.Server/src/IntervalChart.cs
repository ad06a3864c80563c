using System;
using System.ComponentModel;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Base of the galleries that split the first calculator's range into m_numIntervals intervals
	/// and show the frequency of each at its centre (the Ogive: the cumulative frequency).
	/// </summary>
	public abstract class IntervalChart : StatisticalGallery
	{
		internal const int DefaultIntervals = 20;

		internal IGalleryType			m_baseGallery;
		internal int					m_numIntervals = DefaultIntervals;
		internal double					m_baseLeft, m_baseRight, m_histInterval;
		internal Axis					m_axisX;
		internal bool					m_3D;

		protected internal override void Attach(Statistics statistics)
		{
			base.Attach(statistics);
			m_axisX				= statistics.chart.AxisX;
		}

		internal override void Reset()
		{
			m_numIntervals		= DefaultIntervals;
			Invalidate();
		}

		internal override void Serialize(bool isStoring, IPersistBase stream)
		{
			stream.Serialize("Intervals", ref m_numIntervals, DefaultIntervals);
		}

		protected virtual void UpdateLimits()
		{
		}

		/// <summary>
		/// A value on the right edge of an interval falls in the next one, the highest value in
		/// the last; a series of one repeated value puts all of it in the first.
		/// </summary>
		internal override double[][] Convert(IData data, out double[] xValues)
		{
			xValues				= null;
			CalculatorMulti calcs = m_statistics.Calculators;
			if (calcs.Count == 0 || calcs[0].Count == 0)
				return null;

			Calculator calc		= calcs[0];
			m_baseLeft			= calc.Get(Analysis.Min);
			m_baseRight			= calc.Get(Analysis.Max);
			m_histInterval		= (m_baseRight - m_baseLeft) / m_numIntervals;

			double[] freq		= new double[m_numIntervals];
			foreach (double v in calc.Values)
			{
				int i			= m_histInterval == 0 ? 0 : (int)Math.Floor((v - m_baseLeft) / m_histInterval);
				freq[Math.Min(i, m_numIntervals - 1)]++;
			}

			xValues				= new double[m_numIntervals];
			for (int i = 0; i < m_numIntervals; i++)
			{
				xValues[i]		= m_baseLeft + (i + 0.5) * m_histInterval;
				if (m_eGallery == Galleries.Gallery.Ogive && i > 0)
					freq[i]		+= freq[i - 1];
			}
			UpdateLimits();
			return new double[][] { freq };
		}
	}
}
