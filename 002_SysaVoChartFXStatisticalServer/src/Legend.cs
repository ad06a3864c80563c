using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// The legend box: a bar of the chart with a row per study and a value column per calculator.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Legend : IBarImpl, IPersistable, IMouseX, IDisposable
	{
		internal Statistics m_statistics;

		internal Legend()
		{
		}

		internal Legend(Statistics statistics)
		{
			Init(statistics);
		}

		internal void Init(Statistics statistics)
		{
			throw new NotImplementedException();
		}

		internal void RebuildImage(bool layout)
		{
			throw new NotImplementedException();
		}

		internal void Invalidate()
		{
			throw new NotImplementedException();
		}

		public void Dispose()
		{
		}

		void IPersistable.Serialize(bool isStoring, IPersistBase p)
		{
			throw new NotImplementedException();
		}

		#region IBarImpl
		Docked IBarImpl.Docked
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		Control IBarImpl.Control
		{
			get { throw new NotImplementedException(); }
		}

		Size IBarImpl.GetSize(Graphics graphics)
		{
			throw new NotImplementedException();
		}

		void IBarImpl.Paint(Graphics graphics, Rectangle bounds)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region IMouseX
		bool IMouseX.MouseDown(MouseEventArgs e)
		{
			throw new NotImplementedException();
		}

		bool IMouseX.MouseUp(MouseEventArgs e)
		{
			throw new NotImplementedException();
		}

		bool IMouseX.MouseMove(MouseEventArgs e)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region Properties
		public bool Visible
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}

		public bool ShowValues
		{
			get { throw new NotImplementedException(); }
			set { throw new NotImplementedException(); }
		}
		#endregion
	}
}
