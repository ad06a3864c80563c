/*
 * Draws the ogive gallery by handing all painting to the chart's Lines gallery object, which
 * Attach fetches from the container, so Attach has to run before Paint. Persistence stores only
 * the shared interval settings, and GetAttr supplies a single use type with its bitmap and
 * localized name.
 */
using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>	
	/// Class for drawing the ogive.</summary>
	/// <remarks>
	/// 	An speciel graph that draws the cummulative sum of all frequencies. Usefull for 
	///		bitonic sequences. The sum is calculated in the Statistics class.
	/// </remarks>
	public sealed class Ogive : IntervalChart, IGalleryType, IPersistable
	{

		public Ogive()
		{
			m_eGallery			= Galleries.Gallery.Ogive;
			m_3D				= true;
		}


		#region IPersistable Members

		void IPersistable.Serialize(bool read, IPersistBase stream)
		{
			Serialize(read, stream);
		}

		#endregion

		#region Satisfy Pure Virtual Functions

		protected internal override void Attach(Statistics statistics)
		{
			base.Attach(statistics);
			m_baseGallery		= statistics.iContainerX.GetGalleryObj(Gallery.Lines);
		}

		#endregion

		#region IGalleryType Members

		void IGalleryType.Paint(int gallery , PaintMarkBase pm, out int threeD, out int point )
		{
			m_baseGallery.Paint((int)Gallery.Bar, pm, out threeD, out point);

			// Whatever the base gallery reported through threeD and point is overwritten with 0
			// and 1.
			threeD				= 0;
			point				= 1;
		}		

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			return GalleryProp.SPECIAL_ATTR | GalleryProp.REGULAR_ATTR | GalleryProp.STACKED | GalleryProp.STACKED_100;
		}
		#region Chart Attributes

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attr, int attrFlag, PaintMarkBase pm)
		{
			switch(attr)
			{
			// Reset breaks out of the switch, so the caller receives null.
			case GalleryAttribute.AttrReset:					Reset();											break;	
			case GalleryAttribute.AttrGetNumUseTypes:			return 1;
			case GalleryAttribute.AttrUseType:					return m_statistics.Bitmap("res.Ogive.bmp");
			case GalleryAttribute.AttrGalleryName:				
				string []names					= new string[1];
				names[0]						= m_statistics.Res("ogive");
				return names;
				
			}
			return null;
		}
		#endregion

		#endregion
	}
}
