/*
 * Shows the studies in a bar docked at one side of the chart. Rows are built lazily through Rows
 * and cached in m_rows until RebuildImage or Invalidate clears them. Measure sizes the columns
 * from those rows for both GetSize and Paint. Paint records each row's rectangle in m_painted, and
 * MouseDown hit-tests those rectangles, toggles the study, and invalidates. Init registers the
 * legend as the statistics' mouse handler, so clicks reach it only after Init has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// The legend box: a bar of the chart with a row per study (its text, bold and indented as
	/// set) and a value column per calculator, or only SelectedSeries' column when one is
	/// selected. A click on an interactive study's row toggles its Visible.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Legend : IBarImpl, IPersistable, IMouseX, IDisposable
	{
		/// <summary>
		/// Padding surrounds the box and follows every cell. Indent shifts indented rows. Swatch is
		/// the side of the square in front of a study's text; its room is reserved in the first
		/// column for every row, interactive or not.
		/// </summary>
		private const int Padding = 4, Indent = 10, Swatch = 8;

		internal Statistics m_statistics;
		/// <summary>
		/// Off by default, which matches the serialized default; MouseDown ignores clicks while it
		/// is false.
		/// </summary>
		private bool m_visible;
		private bool m_showValues = true;
		private Docked m_docked = Docked.Right;
		/// <summary>
		/// Both fonts belong to the legend and are released in Dispose; a bold study uses m_bold
		/// for its whole row.
		/// </summary>
		private Font m_font = new Font(FontFamily.GenericSansSerif, 8);
		private Font m_bold = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);

		/// <summary>The rows as last built: the study and its text then its cells; null once stale.</summary>
		private List<KeyValuePair<Study, string[]>> m_rows;
		/// <summary>
		/// The hit rectangles of the last Paint, in row order; MouseDown reads only these, so a
		/// click before the first Paint finds nothing.
		/// </summary>
		private readonly List<KeyValuePair<Study, Rectangle>> m_painted = new List<KeyValuePair<Study, Rectangle>>();

		/// <summary>
		/// Leaves m_statistics null until Init, so Rows gives an empty list and Control gives null.
		/// </summary>
		internal Legend()
		{
		}

		internal Legend(Statistics statistics)
		{
			Init(statistics);
		}

		internal void Init(Statistics statistics)
		{
			m_statistics = statistics;
			// Replaces whatever mouse handler the statistics had.
			statistics.mouseHandler = this;
			// Rows built against another Statistics would be stale.
			m_rows = null;
		}

		/// <summary>
		/// Marks the rows stale so that they are built again when next needed, and repaints; with
		/// layout the chart's layout is redone too.
		/// </summary>
		internal void RebuildImage(bool layout)
		{
			// Cleared before the null check, so the rows are stale even when there is nothing to
			// repaint.
			m_rows = null;
			if (m_statistics == null)
				return;
			if (layout)
				m_statistics.RecalcLayout();
			if (m_statistics.chart != null)
				m_statistics.chart.Invalidate();
		}

		internal void Invalidate()
		{
			RebuildImage(false);
		}

		internal List<KeyValuePair<Study, string[]>> Rows
		{
			get {
				// Built on first use after each invalidation, not on every paint.
				if (m_rows == null)
					m_rows = BuildRows();
				return m_rows;
			}
		}

		private List<KeyValuePair<Study, string[]>> BuildRows()
		{
			List<KeyValuePair<Study, string[]>> rows = new List<KeyValuePair<Study, string[]>>();
			if (m_statistics == null || m_statistics.studiesCollection == null)
				return rows;
			int selected = m_statistics.SelectedSeries, count = m_statistics.Calculators.Count;
			// With SelectedSeries 2 and 3 calculators, first is 2 and columns is 1, so each row
			// holds the text and calculator 2's cell. With none selected (-1), first is 0 and
			// columns is 3. With ShowValues false, columns is 0 and a row holds only its text.
			int first = selected >= 0 ? selected : 0, columns = !m_showValues ? 0 : selected >= 0 ? 1 : count;
			foreach (Study study in m_statistics.studiesCollection) {
				string[] row = new string[columns + 1];
				row[0] = study.Text;
				for (int c = 0; c < columns; c++)
					row[c + 1] = first + c < study.cc ? ((IStudyItem)study).Draw(first + c) : null;
				rows.Add(new KeyValuePair<Study, string[]>(study, row));
			}
			return rows;
		}

		public void Dispose()
		{
			ChartUtilities.DisposeFont(ref m_font, true);
			ChartUtilities.DisposeFont(ref m_bold, true);
		}

		void IPersistable.Serialize(bool isStoring, IPersistBase p)
		{
			p.Serialize("Visible", ref m_visible, false);
			p.Serialize("ShowValues", ref m_showValues, true);
			// The enum overload returns the value read or kept, so it is cast back.
			m_docked = (Docked)p.Serialize("Docked", (Enum)m_docked, Docked.Right);
		}

		#region IBarImpl
		Docked IBarImpl.Docked
		{
			get { return m_docked; }
			set { m_docked = value; }
		}

		Control IBarImpl.Control
		{
			// Null until a Statistics is attached and while it has no chart.
			get { return m_statistics == null ? null : m_statistics.chart; }
		}

		/// <summary>The widest text and cell of each column, and a line per row.</summary>
		private int[] Measure(Graphics g, out int height)
		{
			List<KeyValuePair<Study, string[]>> rows = Rows;
			// Every row from BuildRows has the same length, so the first row sets the column
			// count; with no rows, one empty column keeps GetSize at padding only.
			int[] widths = new int[rows.Count == 0 ? 1 : rows[0].Value.Length];
			// Padding top and bottom, then each row adds its own font's height, so bold rows may
			// be taller.
			height = Padding * 2;
			foreach (KeyValuePair<Study, string[]> row in rows) {
				Font font = row.Key.Bold ? m_bold : m_font;
				for (int i = 0; i < row.Value.Length; i++) {
					int w = (int)Math.Ceiling(g.MeasureString(row.Value[i] ?? "", font).Width) + Padding;
					if (i == 0)
						w += Swatch + Padding + (row.Key.Indented ? Indent : 0);
					widths[i] = Math.Max(widths[i], w);
				}
				height += font.Height;
			}
			return widths;
		}

		Size IBarImpl.GetSize(Graphics graphics)
		{
			// Padding on both sides plus every column: widths {60, 40, 40} give 8 + 140 = 148.
			int height, width = Padding * 2;
			foreach (int w in Measure(graphics, out height))
				width += w;
			return new Size(width, height);
		}

		void IBarImpl.Paint(Graphics g, Rectangle bounds)
		{
			int height;
			int[] widths = Measure(g, out height);
			g.FillRectangle(Brushes.White, bounds);
			g.DrawRectangle(Pens.Gray, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			// Emptied first so the hit rectangles match this paint only.
			m_painted.Clear();
			int y = bounds.Y + Padding;
			foreach (KeyValuePair<Study, string[]> row in Rows) {
				IStudyItem item = row.Key;
				Font font = row.Key.Bold ? m_bold : m_font;
				// The indent moves only the swatch and text; value columns start at the same x for
				// every row.
				int x = bounds.X + Padding + (row.Key.Indented ? Indent : 0);
				if (item.Interactive) {
					// Centred in the row by integer division: a font height of 13 gives (13 - 8) /
					// 2 = 2.
					Rectangle swatch = new Rectangle(x, y + (font.Height - Swatch) / 2, Swatch, Swatch);
					using (Brush brush = new SolidBrush(item.Color))
					using (Pen pen = new Pen(item.Color)) {
						// Filled while the study is visible, only outlined while it is hidden.
						if (item.Visible)
							g.FillRectangle(brush, swatch);
						g.DrawRectangle(pen, swatch);
					}
				}
				g.DrawString(row.Value[0] ?? "", font, Brushes.Black, x + Swatch + Padding, y);
				int right = bounds.X + Padding + widths[0];
				for (int i = 1; i < row.Value.Length; i++) {
					right += widths[i];
					SizeF size = g.MeasureString(row.Value[i] ?? "", font);
					// Right-aligned, so each value ends at its column's right edge, which includes
					// that column's trailing Padding.
					g.DrawString(row.Value[i] ?? "", font, Brushes.Black, right - size.Width, y);
				}
				// The hit area spans the full width of the bar, so a click anywhere on the row
				// counts.
				m_painted.Add(new KeyValuePair<Study, Rectangle>(row.Key, new Rectangle(bounds.X, y, bounds.Width, font.Height)));
				y += font.Height;
			}
		}
		#endregion

		#region IMouseX
		bool IMouseX.MouseDown(MouseEventArgs e)
		{
			if (!m_visible)
				return false;
			foreach (KeyValuePair<Study, Rectangle> row in m_painted) {
				IStudyItem item = row.Key;
				// Rows do not overlap, so at most one rectangle holds the point; a non-interactive
				// row is passed over.
				if (row.Value.Contains(e.X, e.Y) && item.Interactive) {
					item.Visible = !item.Visible;
					// Repaints without redoing layout and returns true to mark the click as
					// handled.
					Invalidate();
					return true;
				}
			}
			return false;
		}

		bool IMouseX.MouseUp(MouseEventArgs e)
		{
			// Only MouseDown is handled; the other events are always left to the chart.
			return false;
		}

		bool IMouseX.MouseMove(MouseEventArgs e)
		{
			return false;
		}
		#endregion

		#region Properties
		public bool Visible
		{
			get { return m_visible; }
			set {
				m_visible = value;
				// Showing or hiding the bar changes the chart's layout, so layout is redone.
				RebuildImage(true);
			}
		}

		/// <summary>
		/// False shows the rows without their values.
		/// </summary>
		[DefaultValue(true)]
		public bool ShowValues
		{
			get { return m_showValues; }
			set {
				m_showValues = value;
				// The column count changes, so the rows are rebuilt and the layout is redone.
				RebuildImage(true);
			}
		}
		#endregion
	}
}
