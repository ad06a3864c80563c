// Stand-in for the chart host: what a gallery gets to paint one point (PaintMarkBase), the scale
// information, a Graphics wrapper, and the built-in Bar, Lines and Scatter galleries, drawn plainly.
// It is not the real chart component's renderer.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Base
{
	public struct RECT
	{
		public int left, top, right, bottom;

		public int Height { get { return bottom - top; } }
		public int Width { get { return right - left; } }
	}

	public struct Point3D
	{
		public int x, y, z;
	}

	/// <summary>Projects a 3D point onto the flat chart: z is ignored.</summary>
	public class Projector
	{
		public Point Proyect(ref Point3D p)
		{
			return new Point(p.x, p.y);
		}
	}

	public class PointAttributes
	{
		public Color m_clrFore;
		public Color m_clrLabel = Color.Black;
	}

	public class LabelDrawer
	{
		/// <summary>Draws the text centred on the point.</summary>
		public void DrawString(IGraphicsEx gx, Font font, string text, Point point)
		{
			SizeF size = gx.MeasureString(text, font);
			gx.Graphics.DrawString(text, font, Brushes.Black, point.X - size.Width / 2, point.Y - size.Height / 2);
		}
	}

	public class ScaleInfo
	{
		private static readonly Color[] s_palette = {
			Color.RoyalBlue, Color.OrangeRed, Color.ForestGreen, Color.Goldenrod, Color.MediumPurple, Color.Teal, Color.Sienna, Color.DeepPink
		};

		public RECT m_rcChart;
		public int m_xyMax;
		public int m_nVisibleSeries;
		public int m_nNumMark;
		public bool m_bUseXData;
		/// <summary>The X distance between neighbouring points: the width a bar may take.</summary>
		public double m_xStep = 1;

		public Color GetSeriesColor(int index)
		{
			return s_palette[Math.Abs(index) % s_palette.Length];
		}

		/// <summary>The given colour, or the element's default when it is empty.</summary>
		public Color GetElementColor(ElementColor element, Color color)
		{
			if (!color.IsEmpty)
				return color;
			return element == ElementColor.PANEL ? Color.White : Color.DimGray;
		}
	}

	public class PaintMarkBase
	{
		public bool m_bDetecting, m_b3DViewVal;
		public int m_nCurSer, m_nCurVal, m_nFirstVal, m_nLastVal;
		public double m_value, m_xValue;
		public ScaleInfo m_scaleInfo;
		public Axis m_axis, m_axisX;
		public Point3D m_p3DMarker;
		public int m_zDist, m_xyZero;
		public Projector m_px3D = new Projector();
		public PointAttributes m_attributesThis = new PointAttributes();
		public IGraphicsEx m_gx;
		public Region m_regionClip;
		public Font m_fontLabels;
		public LabelDrawer m_udtLabels = new LabelDrawer();
		public Pen m_penBorder;
		internal Point? Previous;
	}

	public class GraphicsEx : IGraphicsEx
	{
		private readonly Graphics m_graphics;

		public GraphicsEx(Graphics graphics)
		{
			m_graphics = graphics;
		}

		public Graphics Graphics { get { return m_graphics; } }

		public SmoothFlags Smooth
		{
			get { return m_graphics.SmoothingMode == SmoothingMode.AntiAlias ? SmoothFlags.Lines : SmoothFlags.None; }
			set { m_graphics.SmoothingMode = (value & SmoothFlags.Lines) != 0 ? SmoothingMode.AntiAlias : SmoothingMode.None; }
		}

		/// <summary>Null clears the clip.</summary>
		public Region Clip
		{
			get { return m_graphics.Clip; }
			set {
				if (value == null)
					m_graphics.ResetClip();
				else
					m_graphics.Clip = value;
			}
		}

		public void DrawLine(Pen pen, int x1, int y1, int x2, int y2) { m_graphics.DrawLine(pen, x1, y1, x2, y2); }
		public void DrawRectangle(Pen pen, int x, int y, int width, int height) { m_graphics.DrawRectangle(pen, x, y, width, height); }
		public void FillRectangle(Brush brush, Rectangle rect) { m_graphics.FillRectangle(brush, rect); }
		public void FillRectangle(Brush brush, int x, int y, int width, int height) { m_graphics.FillRectangle(brush, x, y, width, height); }
		public void FillPath(Brush brush, GraphicsPath path) { m_graphics.FillPath(brush, path); }
		public void DrawPath(Pen pen, GraphicsPath path) { m_graphics.DrawPath(pen, path); }
		public SizeF MeasureString(string text, Font font) { return m_graphics.MeasureString(text, font); }
	}

	/// <summary>The chart's own galleries: a bar, a line segment or a marker per point.</summary>
	internal class BuiltInGallery : IGalleryType
	{
		private readonly Gallery m_gallery;

		internal BuiltInGallery(Gallery gallery)
		{
			m_gallery = gallery;
		}

		public void Paint(int gallery, PaintMarkBase pm, out int threeD, out int point)
		{
			threeD = 0;
			point = 1;
			if (pm.m_bDetecting || double.IsNaN(pm.m_value))
				return;
			int x = pm.m_axisX.ValueToPixel(pm.m_xValue), y = pm.m_axis.ValueToPixel(pm.m_value);
			Color color = pm.m_attributesThis.m_clrFore;
			switch (m_gallery) {
			case Gallery.Bar:
				double half = pm.m_scaleInfo.m_xStep / 2;
				int width = Math.Max(2, Math.Abs(pm.m_axisX.ValueToPixel(pm.m_xValue + half) - pm.m_axisX.ValueToPixel(pm.m_xValue - half)) - 2);
				using (Brush brush = new SolidBrush(color))
					pm.m_gx.FillRectangle(brush, x - width / 2, Math.Min(y, pm.m_xyZero), width, Math.Abs(pm.m_xyZero - y));
				break;
			case Gallery.Scatter:
				using (Brush brush = new SolidBrush(color))
					pm.m_gx.FillRectangle(brush, x - 3, y - 3, 7, 7);
				break;
			default:
				if (pm.m_nCurVal > pm.m_nFirstVal && pm.Previous.HasValue)
					using (Pen pen = new Pen(color, 2))
						pm.m_gx.DrawLine(pen, pm.Previous.Value.X, pm.Previous.Value.Y, x, y);
				break;
			}
			pm.Previous = new Point(x, y);
		}

		public GalleryProp GetProperties(int gallery) { return GalleryProp.None; }
		public object GetAttr(int gallery, GalleryAttribute attr, int attrFlag, PaintMarkBase pm) { return null; }
		public void Reset() { }
		public int GetNumSeries(int gallery) { return 0; }
	}
}
