using System;
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Each point a subgroup of the series' values, drawn as its mean with centre line and control limits.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public sealed class XChart : IGalleryTypeEx, IGalleryType, IPersistable
	{
		internal Statistics m_statistics;

		internal void Attach(Statistics statistics)
		{
			m_statistics = statistics;
		}

		void IPersistable.Serialize(bool isStoring, IPersistBase p)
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
			throw new NotImplementedException();
		}

		int IGalleryType.GetNumSeries(int gallery)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region IGalleryTypeEx Members

		void IGalleryTypeEx.Activate(int mouse, bool value, int index, IChartData chartData)
		{
			throw new NotImplementedException();
		}

		bool IGalleryTypeEx.CanActivate(int mouse, int gallery)
		{
			throw new NotImplementedException();
		}

		bool IGalleryTypeEx.ConvertData(int gallery, COD cod)
		{
			throw new NotImplementedException();
		}

		bool IGalleryTypeEx.ScaleResize(int gallery, IGraphicsEx graphics, ref Rectangle rect, bool resize)
		{
			throw new NotImplementedException();
		}
		#endregion
	}
}
