using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>	
	/// Class for drawing the histogram.</summary>
	/// <remarks>
	/// 	A histogram draws a column for each interval and the heigh of each column represent the 
	///		number of values in that interval. The columns always touch eachother.
	/// </remarks>
	public sealed class Histogram: IntervalChartWithNormal, IGalleryType
	{
		/// <summary>
		/// Histogram adds only the gallery id and the Bar base gallery; the normal curve, limits
		/// and dragging come from IntervalChartWithNormal.
		/// </summary>
		public Histogram()
		{
			m_eGallery			= Galleries.Gallery.Histogram;
		}

		#region Satisfy Pure Virtual Functions

		protected internal override void Attach(Statistics statistics)
		{
			// Base Attach must run first so m_statistics is set before the base gallery is looked
			// up from it.
			base.Attach(statistics);
			// Columns are painted by the Bar gallery, which the shared Paint always calls with
			// Gallery.Bar.
			m_baseGallery		= statistics.iContainerX.GetGalleryObj(Gallery.Bar);
		}
		#endregion

		#region IGalleryType Members

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			return GalleryProp.SPECIAL_ATTR | GalleryProp.REGULAR_ATTR | GalleryProp.STACKED | GalleryProp.STACKED_100;
		}
	
		#region Chart Attributes

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attr, int attrFlag, PaintMarkBase pm)
		{
			switch(attr)
			{
			case GalleryAttribute.AttrReset:					Reset();											break;	
			case GalleryAttribute.AttrGetNumUseTypes:			return 1;
			// The picture and name lookups need m_statistics, so they work only after Attach.
			case GalleryAttribute.AttrUseType:					return m_statistics.Bitmap("res.Histogram.bmp");
			case GalleryAttribute.AttrGalleryName:				
				string []names			= new string[1];
				names[0]				= m_statistics.Res("histogram");
				return names;
			}
			return null;
		}
		#endregion

		#endregion
	}
}
