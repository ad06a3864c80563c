using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using SysaVo.ChartFX;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Extensions;
using SysaVo.ChartFX.Statistical;

#if __MOBILE__
		using _Control = SysaVo.Extensions.Control;		
		using IWindowsFormsEditorService = SysaVo.Extensions.IEditorService;
		using SysaVo.ChartFX.Extensions.Design;
#else
using _Control = System.Windows.Forms.Control;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.Design;
#endif

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>	
	/// Basisklasse für die beiden Verteilungsdiagramme.</summary>
	/// <remarks>
	/// 	Ein Histogramm und ein Frequenzpolygon werden von dieser Klasse abgeleitet.
	/// </remarks>
	public abstract class IntervalChartWithNormal : IntervalChart, IGalleryType, IPersistable, IMouseX
	{
		internal bool					m_showNormal;
		private Color					m_clrLimit;
		private bool					m_showLimits;
		private	double					m_leftPer, m_rightPer;
		private int						m_limRight, m_limLeft;

		#region Locales

		private enum _HitMode{Nil, Left, Right};
        private _HitMode				m_hitMode;
		private RECT					m_rcChart;

		#endregion

		public IntervalChartWithNormal()
		{
			m_limRight		= m_numIntervals;
			m_showLimits	= true;
			m_showNormal	= true;
		}

		#region IPersistable Members

		void IPersistable.Serialize(bool read, IPersistBase stream)
		{
			Serialize(read, stream);

			stream.Serialize("ShowNormal"	, ref m_showNormal		,					true);										
			stream.Serialize("ShowLimits"	, ref m_showLimits		,					true);
			stream.Serialize("LimitsColor"	, ref m_clrLimit		, Color.Empty);
			stream.Serialize("LimitLeft"	, ref m_limLeft			,					0	);
			stream.Serialize("LimitRight"	, ref m_limRight		,					DefaultIntervals);
		}

		#endregion
			
		protected override void UpdateLimits()
		{
			if(m_statistics.Calculators.Count > 0)
			{
				m_leftPer	= Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + m_limLeft * m_histInterval));
				m_rightPer	= 1 - Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + m_limRight * m_histInterval));
			}
		}

		#region IGalleryType Members

		void IGalleryType.Paint(int gallery , PaintMarkBase pm, out int threeD, out int point )
		{
			if(!pm.m_bDetecting && (m_showNormal && pm.m_nCurVal == pm.m_nFirstVal))
			    PaintNormalCurve(pm, m_statistics.Calculators[pm.m_nCurSer]);
											
			m_baseGallery.Paint((int)Gallery.Bar, pm, out threeD, out point);

			if(!pm.m_bDetecting && (m_showLimits && !pm.m_b3DViewVal && pm.m_nCurVal == pm.m_nLastVal && (pm.m_scaleInfo.m_nVisibleSeries == 1)))
				PaintLimits(pm);

			
			threeD				= 0;
			point				= 1;
		}

		#endregion

		void PaintNormalCurve(PaintMarkBase pm, Calculator calc)
		{
			double 					intervalWidth = (m_baseRight - m_baseLeft) / m_numIntervals,
									value, density, axisMax;
            Point					[]pixels2;
			int						i;
			Point3D					p3d;
			Color					clrBackAlpha;
            Color					border;

			//Don't show normal curve in histograms with only one value "n" times
			if(intervalWidth == 0.0 || calc.Count < 2 || calc.Get(Analysis.Variance) == 0.0)
				return;

			axisMax				= pm.m_axis.Max;
			value				= m_baseLeft;
			pixels2				= new Point[m_numIntervals + 1];
			
			for(i = 0; i <= m_numIntervals; ++i)
			{				
				//Calculate and scale to height of histogram.
				density				= calc.CalculateDistribution(value);

				p3d.x				= m_axisX.ValueToPixel(value);
				p3d.y				= pm.m_axis.ValueToPixel(density * axisMax);
				p3d.z				= pm.m_p3DMarker.z + pm.m_zDist;
				
				pixels2[i]			= pm.m_px3D.Proyect(ref p3d);
				value				+= intervalWidth;				
			}
			
			clrBackAlpha			= Color.FromArgb(pm.m_attributesThis.m_clrFore.A / 5, pm.m_attributesThis.m_clrFore);			
			border					= Color.FromArgb(pm.m_attributesThis.m_clrFore.A * 3 / 4, pm.m_attributesThis.m_clrFore);

			if(m_showLimits)
			{
				Color	fill;
				
				//If ShowLimits show three fields and a frame for belimited.
				fill					= Color.FromArgb(pm.m_attributesThis.m_clrFore.A / 30, pm.m_attributesThis.m_clrFore);

				PaintField(pm, pixels2, 0, m_limLeft, fill, border, m_leftPer);
				PaintField(pm, pixels2, m_limLeft, m_limRight, clrBackAlpha, border, 1 - (m_leftPer + m_rightPer));
				PaintField(pm, pixels2, m_limRight, m_numIntervals, fill, border, m_rightPer);
			}
			else
			{
				//If no ShowLimits don't show frame for belimited and paintfield.
				PaintField(pm, pixels2, 0, m_numIntervals, clrBackAlpha, border, 1.0);
			}
		}

		void PaintField(PaintMarkBase pm, Point[] pixels, int left, int right, Color fill, Color border, double per)
		{
			Point3D	p3d;
			Point startPoint, endPoint;


			if(left > m_numIntervals)
				left		= m_numIntervals;
			if(right > m_numIntervals)
				right		= m_numIntervals;

			if(left == right)
				return;
		
			p3d.x				= m_axisX.ValueToPixel(left * m_histInterval);
			p3d.y				= pm.m_xyZero;
			p3d.z				= pm.m_p3DMarker.z + pm.m_zDist;
			startPoint			= pm.m_px3D.Proyect(ref p3d);

			p3d.x				= m_axisX.ValueToPixel(right * m_histInterval);
			endPoint			= pm.m_px3D.Proyect(ref p3d);


			pm.m_gx.Clip		= pm.m_regionClip;
			GraphicsPath gp		= new GraphicsPath();
			gp.AddCurve(pixels, left, Math.Abs(right-left), 0.5f);
			gp.AddLine(pixels[right].X, endPoint.Y, pixels[left].X, startPoint.Y);
			gp.CloseFigure();
			
			Brush	brush		= new SolidBrush(fill);
			Pen		pen			= new Pen(border, 2);
			pm.m_gx.FillPath(brush, gp);
			pm.m_gx.DrawPath(pen, gp);
			pm.m_gx.Clip		= null;

			//Clean up
			brush.Dispose();
			pen.Dispose();
			gp.Dispose();
			
		}

		void PaintLimit(PaintMarkBase pm, int left, int right, double per)
		{
			int middle			= (left + right) / 2;
			int top				= pm.m_scaleInfo.m_xyMax;
			string s			= pm.m_axis.GetValueFormat(true).FormatNumber( per * 100.0 ) + "%";
			Size	size		= pm.m_gx.MeasureString(s, pm.m_fontLabels).ToSize();
			
			Rectangle rc		= new Rectangle(middle - size.Width/2 - 2, top + size.Height-2, size.Width + 4, size.Height + 4);
			Brush	brush		= new SolidBrush(pm.m_scaleInfo.GetElementColor(ElementColor.PANEL, m_clrLimit));
			pm.m_gx.FillRectangle(brush, rc);
			brush.Dispose();

			Pen pen				= new Pen( pm.m_attributesThis.m_clrLabel );
			pm.m_gx.DrawRectangle(pen, rc.X, rc.Y, rc.Width, rc.Height);
			pen.Dispose();


			pm.m_udtLabels.DrawString(pm.m_gx, pm.m_fontLabels, s, new Point(middle, top + size.Height + size.Height + 2));
		}

		void PaintLimits(PaintMarkBase pm)
		{
			int leftX			= m_axisX.ValueToPixel(m_baseLeft + m_limLeft * m_histInterval);
			int rightX			= m_axisX.ValueToPixel(m_baseLeft + m_limRight * m_histInterval);
			
			m_rcChart			= pm.m_scaleInfo.m_rcChart;
			Brush brush			= new SolidBrush(pm.m_scaleInfo.GetElementColor( ElementColor.CONTOUR, m_clrLimit ));
			pm.m_gx.FillRectangle(brush, leftX, m_rcChart.top, 2, m_rcChart.Height);
			pm.m_gx.FillRectangle(brush, rightX - 2, m_rcChart.top, 2, m_rcChart.Height);
			brush.Dispose();
			
			if(m_limLeft > 0)
				PaintLimit(pm, m_rcChart.left, leftX, m_leftPer);
			if(m_limLeft != m_limRight && m_limLeft > 0 && m_limRight < m_numIntervals)
				PaintLimit(pm, leftX, rightX, 1-(m_leftPer + m_rightPer));
			if(m_limRight < m_numIntervals)
				PaintLimit(pm, rightX, m_rcChart.right, m_rightPer);
		}

		private _HitMode HitTest(MouseEventArgs e)
		{
			int	leftPos			= m_axisX.ValueToPixel(m_baseLeft + m_limLeft * m_histInterval),
				rightPos		= m_axisX.ValueToPixel(m_baseLeft + m_limRight * m_histInterval);

			Rectangle rc		= new Rectangle(leftPos - 2, m_rcChart.top, 4, m_rcChart.Height);

			if(rc.Contains(e.X, e.Y))
				return _HitMode.Left;

			rc					= new Rectangle(rightPos - 2, m_rcChart.top, 4, m_rcChart.Height);

			if(rc.Contains(e.X, e.Y))
				return _HitMode.Right;

			return _HitMode.Nil;
		}

		#region IMouseX Members

		bool IMouseX.MouseDown(MouseEventArgs args)
		{
			if(!m_showLimits || m_3D)
				return false;
			
			m_hitMode				= HitTest(args);
			return (m_hitMode != _HitMode.Nil);
		}

		bool IMouseX.MouseUp(MouseEventArgs args)
		{			
			m_hitMode				= _HitMode.Nil;
			return false;
		}

		bool IMouseX.MouseMove(MouseEventArgs args)
		{
			if(m_hitMode == _HitMode.Nil)
			{
				_HitMode hover			= HitTest(args);
				((_Control)m_statistics.iContainerX.Window).Cursor = (hover != _HitMode.Nil)?(Cursors.VSplit):(Cursors.Arrow);

				return false;
			}
				
			int		hit				= (int)Math.Round( (m_axisX.PixelToValue( args.X ) - m_baseLeft) / m_histInterval ),
					end				= (int)Math.Round( (m_axisX.Max - m_baseLeft) / m_histInterval );
			bool	adjust			= ( Control.ModifierKeys & Keys.Shift) != 0;			

			if( m_hitMode == _HitMode.Left )
			{
				if(hit > m_limRight)
				{
					m_hitMode			= _HitMode.Right;
					return ((IMouseX)this).MouseMove(args);
				}
				else if(hit >= 0)
				{ 
					if( m_limLeft	== hit)
						return false;
					m_limLeft			= hit;
					m_leftPer			= Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + hit * m_histInterval));
					if(adjust)
					{
						m_limRight			= Math.Max(end - hit, hit);
						m_rightPer			= 1 - Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + m_limRight * m_histInterval));
					}
				}
			}
			else if(hit <= m_numIntervals)
			{
				if(hit < m_limLeft)
				{
					m_hitMode			= _HitMode.Left;
					return ((IMouseX)this).MouseMove(args);
				}
				else if(m_limRight == hit)
					return false;

				m_limRight			= hit;
				m_rightPer			= 1 - Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + hit * m_histInterval));
				if(adjust)
				{
					m_limLeft			= Math.Min(end - hit, hit);
					m_leftPer			= Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + m_limLeft * m_histInterval));
				}
			}
			Invalidate();
			return true;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Boolean on whether to show bell curve or not.  Default = True.
		/// </summary>
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool	ShowNormal
		{
			get
			{				
				return m_showNormal;
			}
			set
			{
				m_showNormal			= value;
				Invalidate();
			}
		}

		/// <summary>
		/// Boolean on whether to show limited areas or not.  Default = True.
		/// </summary>
		[DefaultValue(true), NotifyParentProperty(true)]
		public bool	ShowLimits
		{
			get
			{				
				return m_showLimits;
			}
			set
			{
				m_showLimits		= value;
				Invalidate();
			}
		}

		/// <summary>
		/// Color for limits. Default = Empty.
		/// </summary>
		[ NotifyParentProperty(true)]
		public Color	LimitsColor
		{
			get
			{
				return m_clrLimit;
			}
			set
			{
				m_clrLimit			= value;
				Invalidate();
			}
		}

		/// <summary>
		/// Show limited areas left position.  Default = 0.
		/// </summary>
		[DefaultValue(0), NotifyParentProperty(true)]
		public int	LimitLeft
		{
			get
			{				
				return m_limLeft;
			}
			set
			{
				m_limLeft			= value;
				m_leftPer			= Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + m_limLeft * m_histInterval));
				Invalidate();
			}
		}

		/// <summary>
		/// Show limited areas right position.  Default = 20 .
		/// </summary>
		[DefaultValue(DefaultIntervals), NotifyParentProperty(true)]
		public int	LimitRight
		{
			get
			{				
				return m_limRight;
			}
			set
			{
				m_limRight			= Math.Min(value, m_numIntervals);
				m_rightPer			= 1 - Distributions.CumulativeNormal(m_statistics.Calculators[0].CalculateZScore(m_baseLeft + m_limRight * m_histInterval));
				Invalidate();
			}
		}

		/// <summary>
		/// The percentage in limits left area.  Read-only property. 
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double PercentageLeft
		{
			get
			{
				return m_leftPer;
			}
		}

		/// <summary>
		/// The percentage in limits right area.  Read-only property. 
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public double PercentageRight
		{
			get
			{
				return m_rightPer;
			}
		}



		#endregion

		/// <summary>
		/// Used to test whether the LimitsColor property should be serialized.
		/// </summary>	
		[EditorBrowsable(EditorBrowsableState.Never)]
			public bool ShouldSerializeLimitsColor()
		{
			return !m_clrLimit.IsEmpty;
		}
	}
}
