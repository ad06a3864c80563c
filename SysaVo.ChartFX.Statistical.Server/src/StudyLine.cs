using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// A study drawn as a line over the chart: its overlay is Draw.
	/// </summary>
	[TypeConverter(typeof(InstanceDescriptorConverter))]
	public abstract class StudyLine : StudyInteractive, IStudyElement
	{
		private Color color = Color.Empty;
		private DashStyle lineStyle = DashStyle.Solid;
		private int lineWidth = 1;
		private double fixedValue = double.NaN;

		internal StudyLine()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public StudyLine(int id) : base(id)
		{
		}

		internal StudyLine(StudyType studyType, int id) : base(studyType, id)
		{
		}

		internal override void Serialize(bool read, IPersistBase p)
		{
			base.Serialize(read, p);
			p.Serialize("Color", ref color, Color.Empty);
			p.Serialize("LineWidth", ref lineWidth, 1);
			lineStyle = (DashStyle)p.Serialize("LineStyle", (Enum)lineStyle, DashStyle.Solid);
			p.Serialize("FixedValue", ref fixedValue, double.NaN);
		}

		/// <summary>
		/// The caller owns the returned pen and must dispose it.
		/// </summary>
		internal Pen MakePen()
		{
			Pen pen = ChartUtilities.CreatePen(Color, lineWidth);
			pen.DashStyle = lineStyle;
			return pen;
		}

		/// <summary>
		/// The calculators drawn: all, or only SelectedSeries when one is selected.
		/// </summary>
		internal Calculator[] Drawn()
		{
			int selected = stats.SelectedSeries;
			if (selected >= 0)
				return selected < calcs.Count ? new Calculator[] { calcs[selected] } : new Calculator[0];
			Calculator[] drawn = new Calculator[calcs.Count];
			for (int i = 0; i < drawn.Length; i++)
				drawn[i] = calcs[i];
			return drawn;
		}

		/// <summary>
		/// Draws, clipped to rec, the segments between the consecutive points that have a finite
		/// value, on the Y axis of the given series.
		/// </summary>
		internal void DrawPolyline(IGraphicsEx g, Rectangle rec, int series, double[] x, double[] y)
		{
			Axis axisX = stats.chart.AxisX, axisY = stats.chart.Axis[GetYAxis(series)];
			using (Pen pen = MakePen())
			using (Region clip = new Region(rec)) {
				g.Clip = clip;
				for (int i = 1; i < x.Length; i++)
					if (IsFinite(y[i - 1]) && IsFinite(y[i]))
						g.DrawLine(pen, axisX.ValueToPixel(x[i - 1]), axisY.ValueToPixel(y[i - 1]), axisX.ValueToPixel(x[i]), axisY.ValueToPixel(y[i]));
				g.Clip = null;
			}
		}

		private static bool IsFinite(double v)
		{
			return !double.IsNaN(v) && !double.IsInfinity(v);
		}

		internal abstract bool Draw(IGraphicsEx g, Rectangle rec, bool repaintTitle, int maxWidth, int maxHeight);

		bool IStudyElement.DrawOverlay(IGraphicsEx graphics, Rectangle bounds, bool repaintTitle, int maxWidth, int maxHeight)
		{
			return Draw(graphics, bounds, repaintTitle, maxWidth, maxHeight);
		}

		#region Color, LineStyle, LineWidth, FixedValue
		[NotifyParentProperty(true)]
		public Color Color {
			get { return color.IsEmpty ? GetColor() : color; }
			set {
				color = value;
				OnChanged();
			}
		}

		[DefaultValue(DashStyle.Solid), NotifyParentProperty(true)]
		public DashStyle LineStyle {
			get { return lineStyle; }
			set {
				lineStyle = value;
				OnChanged();
			}
		}

		[DefaultValue(1), NotifyParentProperty(true)]
		public int LineWidth {
			get { return lineWidth; }
			set {
				lineWidth = value;
				OnChanged();
			}
		}

		/// <summary>
		/// A value used in place of the calculated one; NaN while not set.
		/// </summary>
		[NotifyParentProperty(true)]
		public double FixedValue {
			get { return fixedValue; }
			set {
				fixedValue = value;
				OnChanged();
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeColor()
		{
			return !color.IsEmpty;
		}
		#endregion
	}
}
