// Stand-in for the chart host: its command bar, commands and toolbar as plain in-memory lists and
// flags. It is not the real chart component; it holds only what the statistics extension calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SysaVo.ChartFX.Base
{
	public class Command
	{
		public int ID;
		public string Text;
		public CommandStyle Style;
		public int Picture = -1;
		public bool Enabled = true;
		public bool Checked;
		public readonly List<int> SubCommandID = new List<int>();

		public void InsertSubCommands(int count, int pos)
		{
			for (int i = 0; i < count; i++)
				SubCommandID.Insert(pos, 0);
		}

		public int FindSubCommandID(int id)
		{
			return SubCommandID.IndexOf(id);
		}

		public void RemoveSubCommand(int pos)
		{
			SubCommandID.RemoveAt(pos);
		}
	}

	public class CommandBar : ICommandBar
	{
		private readonly Dictionary<int, Command> m_commands = new Dictionary<int, Command>();
		private readonly Command m_addIn = new Command();
		private readonly List<Bitmap> m_pictures = new List<Bitmap>();
		private int m_nextID = 0x8000;

		public bool Dirty;

		public Command AddCommand(int id)
		{
			Command com = new Command();
			com.ID = id;
			m_commands[id] = com;
			return com;
		}

		public int AddPicture(Bitmap bmp)
		{
			m_pictures.Add(new Bitmap(bmp));
			return m_pictures.Count - 1;
		}

		/// <summary>Null when no command has that id.</summary>
		public Command this[int id]
		{
			get {
				Command com;
				return m_commands.TryGetValue(id, out com) ? com : null;
			}
		}

		public Command this[CommandSets set]
		{
			get { return m_addIn; }
		}

		int ICommandBar.ReserveCommands(int count)
		{
			int id = m_nextID;
			m_nextID += count;
			return id;
		}

		bool ICommandBar.IgnoreDirty { get; set; }

		Command ICommandBar.GetCommandFromPos(int pos)
		{
			return this[pos] ?? AddCommand(pos);
		}

		void ICommandBar.ShowCommandMenu(object owner, int pos, Control control, Point point, CommandEventHandler handler, CommandMenuFlags flags, object uiObject)
		{
		}
	}

	/// <summary>The toolbar: the command ids of its buttons in order.</summary>
	public class ToolBar : IToolBar
	{
		private readonly List<int> m_buttons = new List<int>();

		public bool Dirty { get; set; }

		public int Length
		{
			get { return m_buttons.Count; }
		}

		public int this[int pos]
		{
			get { return m_buttons[pos]; }
			set { m_buttons[pos] = value; Dirty = true; }
		}

		public void InsertAt(int pos)
		{
			m_buttons.Insert(pos, 0);
			Dirty = true;
		}

		public void RemoveAt(int pos)
		{
			m_buttons.RemoveAt(pos);
			Dirty = true;
		}
	}
}
