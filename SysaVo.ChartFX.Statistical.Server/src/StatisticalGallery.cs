using System;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Base of the statistical galleries: the chart shows what Convert makes of its data, painted
	/// with the Lines gallery unless a gallery paints itself. Its name and picture are looked up
	/// by the gallery id.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class StatisticalGallery : IGalleryTypeEx, IGalleryType, IPersistable
	{
		internal Statistics				m_statistics;
		internal Galleries.Gallery		m_eGallery;

		protected internal virtual void Attach(Statistics statistics)
		{
			m_statistics		= statistics;
		}

		/// <summary>
		/// The series the chart shows, each with a value per point; null leaves the data as it is.
		/// </summary>
		internal abstract double[][] Convert(IData data, out double[] xValues);

		internal virtual void Reset()
		{
		}

		internal virtual void Serialize(bool isStoring, IPersistBase stream)
		{
		}

		void IPersistable.Serialize(bool isStoring, IPersistBase stream)
		{
			Serialize(isStoring, stream);
		}

		internal void Invalidate()
		{
			if (m_statistics != null && m_statistics.chart != null)
				m_statistics.chart.Invalidate();
		}

		#region IGalleryType Members

		void IGalleryType.Paint(int gallery, PaintMarkBase pm, out int threeD, out int point)
		{
			m_statistics.iContainerX.GetGalleryObj(Gallery.Lines).Paint(gallery, pm, out threeD, out point);
		}

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			return GalleryProp.SPECIAL_ATTR | GalleryProp.REGULAR_ATTR;
		}

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attr, int attrFlag, PaintMarkBase pm)
		{
			switch (attr)
			{
			case GalleryAttribute.AttrReset:			Reset();		break;
			case GalleryAttribute.AttrGetNumUseTypes:	return 1;
			case GalleryAttribute.AttrUseType:			return m_statistics.Bitmap("res." + m_eGallery + ".bmp");
			case GalleryAttribute.AttrGalleryName:		return new string[] { m_statistics.Res(m_eGallery.ToString().ToLowerInvariant()) };
			}
			return null;
		}

		void IGalleryType.Reset()
		{
			Reset();
		}

		int IGalleryType.GetNumSeries(int gallery)
		{
			return 1;
		}
		#endregion

		#region IGalleryTypeEx Members

		/// <summary>Put on the chart, the gallery becomes the current statistical gallery.</summary>
		void IGalleryTypeEx.Activate(int mouse, bool value, int index, IChartData chartData)
		{
			if (value)
				m_statistics.Gallery.current = m_eGallery;
		}

		bool IGalleryTypeEx.CanActivate(int mouse, int gallery)
		{
			return true;
		}

		bool IGalleryTypeEx.ConvertData(int gallery, COD cod)
		{
			if (m_statistics == null)
				return false;
			double[] x;
			double[][] series = Convert(cod.Source, out x);
			if (series == null)
				return false;
			cod.Values = new double[series.Length, series[0].Length];
			for (int s = 0; s < series.Length; s++)
				for (int p = 0; p < series[s].Length; p++)
					cod.Values[s, p] = series[s][p];
			cod.XValues = x;
			return true;
		}

		bool IGalleryTypeEx.ScaleResize(int gallery, IGraphicsEx graphics, ref Rectangle rect, bool resize)
		{
			return false;
		}
		#endregion
	}
}
