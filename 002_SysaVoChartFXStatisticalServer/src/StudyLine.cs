using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using SysaVo.ChartFX.Base;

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
