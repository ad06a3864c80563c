using System;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Base of the galleries that split the first calculator's range into m_numIntervals intervals
	/// and show the frequency of each.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public abstract class IntervalChart : IGalleryTypeEx, IGalleryType, IPersistable
	{
		internal Statistics				m_statistics;
		internal IGalleryType			m_baseGallery;
		internal Galleries.Gallery		m_eGallery;
		internal int					m_numIntervals = 20;
		internal double					m_baseLeft, m_baseRight, m_histInterval;
		internal Axis					m_axisX;
		internal bool					m_3D;

		protected internal virtual void Attach(Statistics statistics)
		{
			m_statistics		= statistics;
			m_axisX				= statistics.chart.AxisX;
		}

		internal void Reset()
		{
			throw new NotImplementedException();
		}

		internal void Serialize(bool isStoring, IPersistBase stream)
		{
			throw new NotImplementedException();
		}

		void IPersistable.Serialize(bool isStoring, IPersistBase stream)
		{
			Serialize(isStoring, stream);
		}

		protected virtual void UpdateLimits()
		{
		}

		internal void Invalidate()
		{
			throw new NotImplementedException();
		}

		#region IGalleryType Members

		void IGalleryType.Paint(int gallery, PaintMarkBase pm, out int threeD, out int point)
		{
			throw new NotImplementedException();
		}

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			throw new NotImplementedException();
		}

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attr, int attrFlag, PaintMarkBase pm)
		{
			throw new NotImplementedException();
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

		void IGalleryTypeEx.Activate(int mouse, bool value, int index, IChartData chartData)
		{
			throw new NotImplementedException();
		}

		bool IGalleryTypeEx.CanActivate(int mouse, int gallery)
		{
			return true;
		}

		bool IGalleryTypeEx.ConvertData(int gallery, COD cod)
		{
			throw new NotImplementedException();
		}

		bool IGalleryTypeEx.ScaleResize(int gallery, IGraphicsEx graphics, ref Rectangle rect, bool resize)
		{
			return false;
		}
		#endregion
	}
}
