// Stand-in for the chart host: a WinForms chart that holds series x points of values, hosts
// extensions and galleries, lays out docked bars and paints plainly on screen or into a bitmap.
// It is not the real chart component; it holds only what the statistics extension calls. It has
// no licence for the Statistical extension and says so, as a licence authority would.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using SysaVo.ChartFX.Base;
using SysaVo.ChartFX.Internet.Server;

namespace SysaVo.ChartFX
{
	public enum Gallery { Lines, Bar, Scatter, Autodetect }

	public enum AxisItem { Y = 0, Y2 = 1 }

	[Flags]
	public enum ConstantFlag { None = 0, Visible = 1 }

	public class ConstantLine : IPersistable
	{
		public double Value;
		public Color Color = Color.Empty;
		public DashStyle Style;
		public int Width = 1;
		public string Text;
		public bool ShowText;
		public int Series;
		public AxisItem Axis;
		public ConstantFlag Flags;
		public StringAlignment Alignment, LineAlignment;

		void IPersistable.Serialize(bool isStoring, IPersistBase p)
		{
			p.Serialize("Value", ref Value, 0);
			p.Serialize("Color", ref Color, Color.Empty);
			p.Serialize("Width", ref Width, 1);
			p.Serialize("Text", ref Text, null);
			p.Serialize("ShowText", ref ShowText, false);
			p.Serialize("Series", ref Series, 0);
			Axis = (AxisItem)p.Serialize("Axis", Axis, AxisItem.Y);
			Style = (DashStyle)p.Serialize("Style", Style, DashStyle.Solid);
		}
	}

	public class ConstantLineCollection : Collection<ConstantLine>
	{
	}

	/// <summary>A band across the plot area between two values of an axis; infinite ends reach its edges.</summary>
	public class Stripe
	{
		public double From, To;
		public Color Color;
		public AxisItem Axis;
	}

	public class SeriesAttributes
	{
		public AxisItem YAxis;
	}

	/// <summary>A list that grows when an item one past its end is read.</summary>
	public class GrowingList<T> where T : new()
	{
		private readonly List<T> m_items = new List<T>();

		public int Count { get { return m_items.Count; } }

		public T this[int index]
		{
			get {
				while (m_items.Count <= index)
					m_items.Add(new T());
				return m_items[index];
			}
		}
	}

	/// <summary>Series x points of values, with optional X values.</summary>
	public class DataValues : IData, IDataArray
	{
		private readonly double[,] m_values;
		private readonly XArray m_x;

		public DataValues(double[,] values, double[] xValues)
		{
			m_values = values ?? new double[0, 0];
			m_x = xValues == null ? null : new XArray(xValues);
		}

		public int Series { get { return m_values.GetLength(0); } }
		public int Points { get { return m_values.GetLength(1); } }
		public IDataArray Values { get { return this; } }
		public IDataArray XValues { get { return m_x; } }
		public double this[int series, int point] { get { return m_values[series, point]; } }

		private class XArray : IDataArray
		{
			private readonly double[] m_x;
			internal XArray(double[] x) { m_x = x; }
			public double this[int series, int point] { get { return m_x[point]; } }
		}
	}

	public class ExtensionManager
	{
		private readonly Chart m_owner;
		private readonly List<object> m_items = new List<object>();

		internal ExtensionManager(Chart owner)
		{
			m_owner = owner;
		}

		public void Add(object extension)
		{
			IRequiresDisplayInfo rdi = extension as IRequiresDisplayInfo;
			if (rdi != null)
				rdi.SetDisplayInfo(m_owner);
			IExtensionX ext = extension as IExtensionX;
			if (ext != null)
				ext.Attach(m_owner);
			m_items.Add(extension);
			if (ext != null)
				ext.InitializeCommands(m_owner.Commands);
		}

		/// <summary>Lists the extension without attaching it, as after an attach that passed.</summary>
		internal void Register(object extension)
		{
			m_items.Add(extension);
		}

		public void Remove(object extension)
		{
			if (m_items.Remove(extension) && extension is IExtensionX)
				((IExtensionX)extension).Attach(null);
		}

		public object Find(Type type)
		{
			return m_items.Find(x => x.GetType() == type);
		}

		internal IEnumerable<T> All<T>() where T : class
		{
			foreach (object item in m_items.ToArray())
				if (item is T)
					yield return (T)item;
		}
	}

	public class ChartCore : Control
	{
		private readonly Dictionary<Gallery, BuiltInGallery> m_builtIn = new Dictionary<Gallery, BuiltInGallery>();
		private object m_galleryObj;

		public ChartCore()
		{
			Extensions = new ExtensionManager((Chart)this);
		}

		public ExtensionManager Extensions { get; private set; }

		public Gallery Gallery
		{
			set { GalleryObj = GetGalleryObj(value); }
		}

		/// <summary>Null puts the Autodetect gallery on the chart.</summary>
		public object GalleryObj
		{
			get { return m_galleryObj ?? GetGalleryObj(Gallery.Autodetect); }
			set {
				IGalleryTypeEx old = m_galleryObj as IGalleryTypeEx;
				if (old != null && old != value)
					old.Activate(0, false, 0, (IChartData)this);
				m_galleryObj = value;
				IGalleryTypeEx ex = value as IGalleryTypeEx;
				if (ex != null)
					ex.Activate(0, true, 0, (IChartData)this);
				((Chart)this).Notify(ChartDataChanged.GalleryReset);
			}
		}

		public IGalleryType GetGalleryObj(Gallery gallery)
		{
			BuiltInGallery g;
			if (!m_builtIn.TryGetValue(gallery, out g))
				m_builtIn[gallery] = g = new BuiltInGallery(gallery == Gallery.Autodetect ? Gallery.Lines : gallery);
			return g;
		}
	}

	public class Chart : ChartCore, IContainerX, IChartData, IDisplayInfo, IFrame
	{
		private double[,] m_values = new double[0, 0];
		private double[] m_xValues;
		private readonly List<IBarImpl> m_bars = new List<IBarImpl>();

		public readonly CommandBar Commands = new CommandBar();
		public readonly Base.ToolBar ToolBarObj = new Base.ToolBar();
		public readonly ConstantLineCollection ConstantLines = new ConstantLineCollection();
		public readonly Collection<Stripe> Stripes = new Collection<Stripe>();
		public readonly GrowingList<Axis> Axis = new GrowingList<Axis>();
		public readonly Axis AxisX = new Axis();
		public readonly GrowingList<SeriesAttributes> Series = new GrowingList<SeriesAttributes>();
		public readonly ScaleInfo ScaleInfo = new ScaleInfo();
		public CultureInfo Culture = CultureInfo.CurrentCulture;

		public Chart()
		{
			Size = new Size(400, 300);
			Axis[0].Visible = true;
		}

		/// <summary>Sets the values (series x points) and the X values (null for none).</summary>
		public void SetValues(double[,] values, double[] xValues)
		{
			m_values = values;
			m_xValues = xValues;
			Scale(Data);
			Notify(ChartDataChanged.Data);
		}

		internal void Notify(ChartDataChanged change)
		{
			foreach (IDataX ext in Extensions.All<IDataX>())
				ext.DataChanged(change);
			Invalidate();
		}

		#region IChartData

		public IData RawData
		{
			get { return new DataValues(m_values, m_xValues); }
		}

		public IData Data
		{
			get {
				IGalleryTypeEx ex = GalleryObj as IGalleryTypeEx;
				COD cod = new COD();
				cod.Source = RawData;
				if (ex != null && ex.ConvertData(0, cod))
					return new DataValues(cod.Values, cod.XValues);
				return cod.Source;
			}
		}
		#endregion

		#region IContainerX

		LicenseTypes IContainerX.CheckExtension(string name, out string message)
		{
			message = "This chart holds no licence for the " + name + " extension.";
			return LicenseTypes.Invalid;
		}

		void IContainerX.AddBar(IBarImpl bar, bool first)
		{
			m_bars.Insert(first ? 0 : m_bars.Count, bar);
			Invalidate();
		}

		void IContainerX.RemoveBar(IBarImpl bar)
		{
			m_bars.Remove(bar);
			Invalidate();
		}

		IFrame IContainerX.Frame { get { return this; } }
		CommandBar IContainerX.Commands { get { return Commands; } }
		object IContainerX.Window { get { return this; } }

		IPersistBase IContainerX.CreateBinaryWriter(Stream stream)
		{
			return new BinaryPersist(stream, true, ObjFlags.Binary);
		}

		IPersistBase IContainerX.CreateBinaryReader(Stream stream)
		{
			return new BinaryPersist(stream, false, ObjFlags.Binary);
		}

		void IFrame.RecalcLayout(object sender, LayoutFlag flag)
		{
			Invalidate();
		}

		int IDisplayInfo.XScrToPrn(int value)
		{
			return value;
		}
		#endregion

		#region Painting

		/// <summary>Pixel of a point's marker, as laid out by the last paint.</summary>
		public Point MarkerToPixel(int series, int point)
		{
			IData data = Data;
			double x = data.XValues != null ? data.XValues[series, point] : point + 1;
			return new Point(AxisX.ValueToPixel(x), Axis[(int)Series[series].YAxis].ValueToPixel(data.Values[series, point]));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			PaintChart(e.Graphics, ClientRectangle);
		}

		public void PaintChart(Graphics g, Rectangle bounds)
		{
			IGraphicsEx gx = new GraphicsEx(g);
			g.FillRectangle(Brushes.White, bounds);
			Rectangle rc = bounds;
			List<KeyValuePair<IBarImpl, Rectangle>> placed = new List<KeyValuePair<IBarImpl, Rectangle>>();
			foreach (IBarImpl bar in m_bars) {
				if (!bar.Visible)
					continue;
				Size size = bar.GetSize(g);
				Rectangle r = rc;
				switch (bar.Docked) {
				case Docked.Left: r.Width = size.Width; rc.X += size.Width; rc.Width -= size.Width; break;
				case Docked.Right: r.X = rc.Right - size.Width; r.Width = size.Width; rc.Width -= size.Width; break;
				case Docked.Top: r.Height = size.Height; rc.Y += size.Height; rc.Height -= size.Height; break;
				default: r.Y = rc.Bottom - size.Height; r.Height = size.Height; rc.Height -= size.Height; break;
				}
				placed.Add(new KeyValuePair<IBarImpl, Rectangle>(bar, r));
			}
			Rectangle plot = Rectangle.FromLTRB(rc.Left + 40, rc.Top + 10, rc.Right - 10, rc.Bottom - 20);
			IData data = Data;
			Layout(data, plot);
			g.DrawRectangle(Pens.Gray, plot);

			foreach (Stripe stripe in Stripes) {
				Axis axis = Axis[(int)stripe.Axis];
				int y1 = axis.ValueToPixel(Math.Max(axis.Min, Math.Min(axis.Max, stripe.From)));
				int y2 = axis.ValueToPixel(Math.Max(axis.Min, Math.Min(axis.Max, stripe.To)));
				using (Brush brush = new SolidBrush(stripe.Color))
					g.FillRectangle(brush, plot.Left, Math.Min(y1, y2), plot.Width, Math.Abs(y2 - y1));
			}

			foreach (IPaintX ext in Extensions.All<IPaintX>())
				ext.PaintBefore(gx, plot, false, 0, 0);

			IGalleryType gallery = GalleryObj as IGalleryType;
			using (Region clip = new Region(plot))
			using (Font font = new Font(FontFamily.GenericSansSerif, 8))
			using (Pen border = new Pen(Color.Black)) {
				for (int s = 0; gallery != null && s < data.Series; s++) {
					PaintMarkBase pm = new PaintMarkBase();
					pm.m_nCurSer = s;
					pm.m_nLastVal = data.Points - 1;
					pm.m_scaleInfo = ScaleInfo;
					pm.m_axis = Axis[(int)Series[s].YAxis];
					pm.m_axisX = AxisX;
					pm.m_xyZero = pm.m_axis.ValueToPixel(Math.Max(pm.m_axis.Min, Math.Min(0, pm.m_axis.Max)));
					pm.m_gx = gx;
					pm.m_regionClip = clip;
					pm.m_fontLabels = font;
					pm.m_penBorder = border;
					pm.m_attributesThis.m_clrFore = ScaleInfo.GetSeriesColor(s);
					for (int p = 0; p < data.Points; p++) {
						pm.m_nCurVal = p;
						pm.m_value = data.Values[s, p];
						pm.m_xValue = data.XValues != null ? data.XValues[s, p] : p + 1;
						int threeD, point;
						gallery.Paint(0, pm, out threeD, out point);
					}
				}
			}

			foreach (ConstantLine line in ConstantLines) {
				if ((line.Flags & ConstantFlag.Visible) == 0)
					continue;
				int y = Axis[(int)line.Axis].ValueToPixel(line.Value);
				using (Pen pen = new Pen(line.Color.IsEmpty ? ScaleInfo.GetSeriesColor(line.Series) : line.Color, line.Width)) {
					pen.DashStyle = line.Style;
					g.DrawLine(pen, plot.Left, y, plot.Right, y);
				}
			}

			for (int i = 1; i < Axis.Count; i++)
				if (Axis[i].Visible)
					PaintSecondaryAxis(g, Axis[i], plot);

			foreach (IPaintX ext in Extensions.All<IPaintX>())
				ext.PaintAfter(gx, plot, false, 0, 0);

			foreach (KeyValuePair<IBarImpl, Rectangle> bar in placed)
				bar.Key.Paint(g, bar.Value);
		}

		/// <summary>An axis at the right of the plot area, with a label (and a grid line when set) at each step.</summary>
		private static void PaintSecondaryAxis(Graphics g, Axis axis, Rectangle plot)
		{
			g.DrawLine(Pens.Black, plot.Right, plot.Top, plot.Right, plot.Bottom);
			if (!(axis.Step > 0) || !((axis.Max - axis.Min) / axis.Step < 1000))
				return;
			using (Font font = new Font(FontFamily.GenericSansSerif, 7))
			using (Pen grid = new Pen(axis.Grid.Color)) {
				for (double v = Math.Ceiling(axis.Min / axis.Step) * axis.Step; v <= axis.Max; v += axis.Step) {
					int y = axis.ValueToPixel(v);
					if (axis.Gridlines)
						g.DrawLine(grid, plot.Left, y, plot.Right, y);
					g.DrawString(axis.LabelsFormat.FormatNumber(v), font, Brushes.Black, plot.Right + 2, y - 6);
				}
			}
		}

		/// <summary>Scales axis 0 and the X axis to the data, as a chart does when it receives them.</summary>
		private void Scale(IData data)
		{
			double min = 0, max = 0, xMin = 0.5, xMax = data.Points + 0.5;
			for (int s = 0; s < data.Series; s++)
				for (int p = 0; p < data.Points; p++) {
					double v = data.Values[s, p];
					if (!double.IsNaN(v)) {
						min = Math.Min(min, v);
						max = Math.Max(max, v);
					}
				}
			if (data.XValues != null && data.Points > 0) {
				xMin = xMax = data.XValues[0, 0];
				for (int p = 1; p < data.Points; p++) {
					xMin = Math.Min(xMin, data.XValues[0, p]);
					xMax = Math.Max(xMax, data.XValues[0, p]);
				}
				// Half the distance between neighbouring points is left at each end, as 0.5 is
				// without X values.
				ScaleInfo.m_xStep = data.Points > 1 ? (xMax - xMin) / (data.Points - 1) : 1;
				xMin -= ScaleInfo.m_xStep / 2;
				xMax += ScaleInfo.m_xStep / 2;
			}
			else
				ScaleInfo.m_xStep = 1;
			Axis[0].Min = min;
			Axis[0].Max = max == min ? min + 1 : max;
			AxisX.Min = xMin;
			AxisX.Max = xMax == xMin ? xMin + 1 : xMax;
		}

		/// <summary>Scales axis 0 and the X axis to the data and lays all axes on the plot area.</summary>
		private void Layout(IData data, Rectangle plot)
		{
			Scale(data);
			AxisX.PixelMin = plot.Left;
			AxisX.PixelMax = plot.Right;
			for (int i = 0; i < Axis.Count; i++) {
				Axis[i].PixelMin = plot.Bottom;
				Axis[i].PixelMax = plot.Top;
			}
			ScaleInfo.m_rcChart = new RECT { left = plot.Left, top = plot.Top, right = plot.Right, bottom = plot.Bottom };
			ScaleInfo.m_xyMax = plot.Top;
			ScaleInfo.m_nVisibleSeries = data.Series;
			ScaleInfo.m_nNumMark = data.Points;
			ScaleInfo.m_bUseXData = data.XValues != null;
		}
		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			foreach (IMouseX ext in Extensions.All<IMouseX>())
				if (ext.MouseDown(e))
					break;
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			foreach (IMouseX ext in Extensions.All<IMouseX>())
				if (ext.MouseUp(e))
					break;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			foreach (IMouseX ext in Extensions.All<IMouseX>())
				if (ext.MouseMove(e))
					break;
		}
		#endregion
	}
}
