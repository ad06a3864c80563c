using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>	
	/// Class for drawing the frequency polygon.</summary>
	/// <remarks>
	/// 	A frequency polygon draws a curve going from point to point in each interval. Each point 
	///		is placed at the center of each interval. 
	/// </remarks>
	public sealed class FrequencyPolygon : IntervalChartWithNormal, IGalleryType
	{
		/// <summary>
		/// Same base as Histogram; only the gallery id and the base gallery differ.
		/// </summary>
		public FrequencyPolygon()
		{
			m_eGallery			= Galleries.Gallery.FrequencyPolygon;
		}

		#region Satisfy Pure Virtual Functions

		protected internal override void Attach(Statistics statistics)
		{
			base.Attach(statistics);
			// Lines is the base gallery here, yet the shared Paint still passes Gallery.Bar as the
			// gallery number to it.
			m_baseGallery = statistics.iContainerX.GetGalleryObj(Gallery.Lines);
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
			// Reset clears shared interval settings; the name and picture below are looked up by
			// key in m_statistics.
			case GalleryAttribute.AttrReset:					Reset();											break;	
			case GalleryAttribute.AttrGetNumUseTypes:			return 1;
			case GalleryAttribute.AttrUseType:					return m_statistics.Bitmap("res.FrequencyPolygon.bmp");
			case GalleryAttribute.AttrGalleryName:				
				string []names					= new string[1];
				names[0]						= m_statistics.Res("frequencypolygon");
				return names;
			}
			return null;
		}
		#endregion

		#endregion
	}
}
