/*
 * Draws a scatter chart with a straight regression line for each series that has a calculator.
 * Attach must run before Paint or GetAttr, since both use the Statistics object and the Scatter
 * gallery it supplies. Paint lets the scatter gallery draw the points, then, on the last point of
 * a series and outside hit detection, draws one line across the visible X range from the
 * calculator's regression values. Persistence and reset keep no state.
 */
using System.ComponentModel;
using System.Drawing;

using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Statistical;

namespace SysaVo.ChartFX.Statistical.Server
{
	[TypeConverter(typeof(ExpandableObjectConverter)) ]
	public sealed class Regression: IGalleryTypeEx, IGalleryType, IPersistable
	{
		internal Statistics					m_statistics;
		private IGalleryType				m_baseGallery;
		
		public Regression()
		{
			// Restore is also the AttrReset handler, so construction and reset share one path.
			Restore();
		}

		void Restore()
		{
		}

		internal void Attach(Statistics statistics)
		{
			m_statistics		= statistics;
			m_baseGallery		= statistics.iContainerX.GetGalleryObj(Gallery.Scatter);
		}

		#region IPersistable Members

		void IPersistable.Serialize(bool read, IPersistBase stream)
		{
		}

		#endregion

		#region IGalleryType Members

		void IGalleryType.Reset()
		{
		}

		int IGalleryType.GetNumSeries(int gallery)
		{
			return 1;
		}

		GalleryProp IGalleryType.GetProperties(int gallery)
		{
			return GalleryProp.NO_XY_STACK | GalleryProp.REGULAR_ATTR | GalleryProp.SPECIAL_ATTR;
		}
		
		#region Chart Attributes

		object IGalleryType.GetAttr(int gallery, GalleryAttribute attr, int attrFlag, PaintMarkBase pm)
		{
			switch(attr)
			{
			case GalleryAttribute.AttrReset:					Restore();											break;	
			case GalleryAttribute.AttrGetNumUseTypes:			return 1;
			case GalleryAttribute.AttrUseType:					return m_statistics.Bitmap("res.Regression.bmp");


			case GalleryAttribute.AttrToolTip:
				// The low byte of attrFlag holds the hit type; a hit on the line gets this tooltip
				// template, and every other hit type falls through to null.
				HitType			htType			= (HitType)(attrFlag & 0xFF);

				if(htType == HitType.Line)
					return "%s\n%v";

				break;
			case GalleryAttribute.AttrGalleryName:				
				string []names					= new string[1];
				names[0]						= m_statistics.Res("regression");
				return names;
			}

			return null;
		}
		#endregion

		void IGalleryType.Paint(int gallery , PaintMarkBase pm, out int threeD, out int point )
		{
			m_baseGallery.Paint((int)Gallery.Scatter, pm, out threeD, out point);

			if(pm.m_bDetecting)
				return;

			if(!pm.m_bDetecting && pm.m_nCurVal == pm.m_nLastVal)
			{
				// A negative index means the series has no calculator, so no line is drawn for it.
				int n					= m_statistics.CalculatorIndex(pm.m_nCurSer);

				if(n >= 0)
				{
					Calculator	calc	= m_statistics.Calculators[n];
					// Clipping to the plot region keeps the line inside it; the clip is cleared
					// again after drawing.
					pm.m_gx.Clip		= pm.m_regionClip;
					// With X data the line spans the X axis from Min to Max; otherwise it runs
					// from 0.5 to m_nNumMark + 0.5, so 4 marks give 0.5 to 4.5.
					double left			= (pm.m_scaleInfo.m_bUseXData) ? pm.m_axisX.Min : 0.5,
						yLeft			= calc.CalculateRegression(left),
						right			= (pm.m_scaleInfo.m_bUseXData) ? pm.m_axisX.Max : pm.m_scaleInfo.m_nNumMark + 0.5,
						yRight			= calc.CalculateRegression(right);
					int xLeft			= pm.m_axisX.ValueToPixel(left),
						_yLeft			= pm.m_axis.ValueToPixel(yLeft),
						xRight			= pm.m_axisX.ValueToPixel(right),
						_yRight			= pm.m_axis.ValueToPixel(yRight);

					pm.m_gx.DrawLine	(pm.m_penBorder, xLeft, _yLeft, xRight, _yRight);
					pm.m_gx.Clip		= null;
				}
			}
		}

		void IGalleryTypeEx.Activate(int mouse , bool value, int index, IChartData chartData)
		{
			// Activation only switches the current gallery to Regression; deactivation changes
			// nothing.
			if(value)
				m_statistics.Gallery.current	= Galleries.Gallery.Regression;			

		}

		bool IGalleryTypeEx.CanActivate(int mouse , int gallery)
		{
			return true;
		}

		bool IGalleryTypeEx.ConvertData(int gallery, COD cod)
		{
			return false;
		}

		bool IGalleryTypeEx.ScaleResize(int gallery, IGraphicsEx graphics, ref Rectangle rect, bool resize)
		{
			return false;
		}

		#endregion
	}
}
