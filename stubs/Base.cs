// Stand-in for the chart host: the interfaces and enums through which the host and its extensions
// talk. It is not the real chart component; it holds only what the statistics extension calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;

namespace SysaVo.ChartFX.Base
{
	[Flags]
	public enum LicenseTypes { None = 0, Valid = 1, Invalid = 2 }

	public enum ChartDataChanged { Data, GalleryReset }

	public enum LayoutFlag { Blank }

	public enum Docked { Left, Top, Right, Bottom }

	[Flags]
	public enum ObjFlags { None = 0, Binary = 1, LinkedExt = 2, Indexed = 4, Copy = 8, Content = 16, Collection = 32, IsChartCore = 64 }

	[Flags]
	public enum SmoothFlags { None = 0, Lines = 1, Text = 2 }

	public enum CommandMenuFlags { Popup }

	[Flags]
	public enum CommandStyle { None = 0, DualState = 1 }

	public enum CommandSets { AddIn }

	public enum ElementColor { PANEL, CONTOUR }

	public enum HitType { None, Point, Line }

	public enum GalleryAttrFlag { None }

	public enum GalleryAttribute { AttrReset, AttrGetNumUseTypes, AttrUseType, AttrGalleryName, AttrToolTip }

	[Flags]
	public enum GalleryProp { None = 0, SPECIAL_ATTR = 1, REGULAR_ATTR = 2, STACKED = 4, STACKED_100 = 8, NO_XY_STACK = 16 }

	public delegate void CommandEventHandler(object sender, EventArgs e);

	public class ExtensionInfo
	{
		public string Name;
		public int Version;
	}

	public interface IExtensionX
	{
		ExtensionInfo ExtensionInfo { get; }
		bool Attach(IContainerX owner);
		bool InitializeCommands(CommandBar commandBar);
	}

	public interface IDataX
	{
		bool DataChanged(ChartDataChanged dataChanged);
	}

	public interface IMouseX
	{
		bool MouseDown(MouseEventArgs e);
		bool MouseUp(MouseEventArgs e);
		bool MouseMove(MouseEventArgs e);
	}

	public interface IPaintX
	{
		bool PaintBackground(IGraphicsEx graph, Rectangle rect, bool photoStyle, int pass, int invalidatedInPass);
		bool PaintBefore(IGraphicsEx graph, Rectangle rect, bool photoStyle, int pass, int invalidatedInPass);
		bool PaintAfter(IGraphicsEx graph, Rectangle rect, bool photoStyle, int pass, int invalidatedInPass);
		bool PaintRecalc(IGraphicsEx graph, Rectangle rect, bool photoStyle);
	}

	/// <summary>The first argument of Serialize is true while storing.</summary>
	public interface IPersistable
	{
		void Serialize(bool isStoring, IPersistBase persist);
	}

	public interface IPersistBase
	{
		int FileVersion { get; set; }
		ObjFlags Flags { get; }
		void Serialize(string name, ref int value, int defaultValue);
		void Serialize(string name, ref bool value, bool defaultValue);
		void Serialize(string name, ref string value, string defaultValue);
		void Serialize(string name, ref double value, double defaultValue);
		void Serialize(string name, ref Color value, Color defaultValue);
		Enum Serialize(string name, Enum value, Enum defaultValue);
		object Serialize(string name, object value, object defaultValue, ObjFlags flags);
	}

	public interface IDisplayInfo
	{
		int XScrToPrn(int value);
	}

	public interface IRequiresDisplayInfo
	{
		void SetDisplayInfo(IDisplayInfo displayInfo);
	}

	public interface IFrame
	{
		void RecalcLayout(object sender, LayoutFlag flag);
	}

	public interface IContainerX
	{
		LicenseTypes CheckExtension(string name, out string message);
		void AddBar(IBarImpl bar, bool first);
		void RemoveBar(IBarImpl bar);
		IFrame Frame { get; }
		CommandBar Commands { get; }
		object Window { get; }
		IPersistBase CreateBinaryWriter(Stream stream);
		IPersistBase CreateBinaryReader(Stream stream);
		IGalleryType GetGalleryObj(Gallery gallery);
	}

	/// <summary>A bar docked at a side of the chart, such as a legend box.</summary>
	public interface IBarImpl
	{
		Docked Docked { get; set; }
		Control Control { get; }
		bool Visible { get; set; }
		Size GetSize(Graphics graphics);
		void Paint(Graphics graphics, Rectangle bounds);
	}

	public interface IDataArray
	{
		double this[int series, int point] { get; }
	}

	public interface IData
	{
		int Series { get; }
		int Points { get; }
		IDataArray Values { get; }
		/// <summary>Null when the chart has no X values.</summary>
		IDataArray XValues { get; }
	}

	public interface IChartData
	{
		IData RawData { get; }
		IData Data { get; }
	}

	public interface ICommandBar
	{
		int ReserveCommands(int count);
		bool IgnoreDirty { get; set; }
		Command GetCommandFromPos(int pos);
		void ShowCommandMenu(object owner, int pos, Control control, Point point, CommandEventHandler handler, CommandMenuFlags flags, object uiObject);
	}

	public interface IToolBar
	{
		bool Dirty { get; set; }
	}

	public interface IUIObject
	{
		int GetCommandMenu(object sender, int x, int y);
	}

	public interface IGraphicsEx
	{
		Graphics Graphics { get; }
		SmoothFlags Smooth { get; set; }
		Region Clip { get; set; }
		void DrawLine(Pen pen, int x1, int y1, int x2, int y2);
		void DrawRectangle(Pen pen, int x, int y, int width, int height);
		void FillRectangle(Brush brush, Rectangle rect);
		void FillRectangle(Brush brush, int x, int y, int width, int height);
		void FillPath(Brush brush, GraphicsPath path);
		void DrawPath(Pen pen, GraphicsPath path);
		SizeF MeasureString(string text, Font font);
	}

	public interface IGalleryType
	{
		void Paint(int gallery, PaintMarkBase pm, out int threeD, out int point);
		GalleryProp GetProperties(int gallery);
		object GetAttr(int gallery, GalleryAttribute attr, int attrFlag, PaintMarkBase pm);
		void Reset();
		int GetNumSeries(int gallery);
	}

	public interface IGalleryTypeEx
	{
		void Activate(int mouse, bool value, int index, IChartData chartData);
		bool CanActivate(int mouse, int gallery);
		/// <summary>Returns true when it filled cod.Values with the processed data.</summary>
		bool ConvertData(int gallery, COD cod);
		bool ScaleResize(int gallery, IGraphicsEx graphics, ref Rectangle rect, bool resize);
	}

	/// <summary>Conversion of the raw data into the data a gallery shows.</summary>
	public class COD
	{
		public IData Source;
		public double[,] Values;
		public double[] XValues;
	}

	public class InstanceDescriptorConverter : TypeConverter
	{
	}
}
