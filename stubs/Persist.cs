// Stand-in for the chart host: its binary persister over BinaryWriter and BinaryReader. Values are
// written in call order; objects carry their type so that a read can create them. It is not the
// real chart component's file format.
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace SysaVo.ChartFX.Base
{
	public class BinaryPersist : IPersistBase
	{
		private readonly BinaryWriter m_writer;
		private readonly BinaryReader m_reader;

		public BinaryPersist(Stream stream, bool storing, ObjFlags flags)
		{
			if (storing)
				m_writer = new BinaryWriter(stream);
			else
				m_reader = new BinaryReader(stream);
			Flags = flags;
			FileVersion = 30;
		}

		public int FileVersion { get; set; }

		public ObjFlags Flags { get; private set; }

		public void Serialize(string name, ref int value, int defaultValue)
		{
			if (m_writer != null)
				m_writer.Write(value);
			else
				value = m_reader.ReadInt32();
		}

		public void Serialize(string name, ref bool value, bool defaultValue)
		{
			if (m_writer != null)
				m_writer.Write(value);
			else
				value = m_reader.ReadBoolean();
		}

		public void Serialize(string name, ref string value, string defaultValue)
		{
			if (m_writer != null) {
				m_writer.Write(value != null);
				if (value != null)
					m_writer.Write(value);
			}
			else
				value = m_reader.ReadBoolean() ? m_reader.ReadString() : null;
		}

		public void Serialize(string name, ref double value, double defaultValue)
		{
			if (m_writer != null)
				m_writer.Write(value);
			else
				value = m_reader.ReadDouble();
		}

		public void Serialize(string name, ref Color value, Color defaultValue)
		{
			if (m_writer != null) {
				m_writer.Write(value.IsEmpty);
				m_writer.Write(value.ToArgb());
			}
			else {
				bool empty = m_reader.ReadBoolean();
				int argb = m_reader.ReadInt32();
				value = empty ? Color.Empty : Color.FromArgb(argb);
			}
		}

		public Enum Serialize(string name, Enum value, Enum defaultValue)
		{
			if (m_writer != null) {
				m_writer.Write(Convert.ToInt32(value));
				return value;
			}
			return (Enum)Enum.ToObject((value ?? defaultValue).GetType(), m_reader.ReadInt32());
		}

		public object Serialize(string name, object value, object defaultValue, ObjFlags flags)
		{
			if (m_writer != null) {
				Write(value);
				return value;
			}
			return Read(value);
		}

		private void Write(object value)
		{
			m_writer.Write(value == null ? "" : value.GetType().AssemblyQualifiedName);
			if (value is int)
				m_writer.Write((int)value);
			else if (value is double)
				m_writer.Write((double)value);
			else if (value is string)
				m_writer.Write((string)value);
			else if (value is IPersistable)
				((IPersistable)value).Serialize(true, this);
			else if (value is IList) {
				IList list = (IList)value;
				m_writer.Write(list.Count);
				foreach (object item in list)
					Write(item);
			}
		}

		private object Read(object existing)
		{
			string typeName = m_reader.ReadString();
			if (typeName.Length == 0)
				return null;
			Type type = Type.GetType(typeName, true);
			if (type == typeof(int))
				return m_reader.ReadInt32();
			if (type == typeof(double))
				return m_reader.ReadDouble();
			if (type == typeof(string))
				return m_reader.ReadString();
			if (type.IsArray) {
				Array array = Array.CreateInstance(type.GetElementType(), m_reader.ReadInt32());
				for (int i = 0; i < array.Length; i++)
					array.SetValue(Read(null), i);
				return array;
			}
			object obj = (existing != null && existing.GetType() == type) ? existing : Activator.CreateInstance(type, true);
			if (obj is IPersistable)
				((IPersistable)obj).Serialize(false, this);
			else if (obj is IList) {
				IList list = (IList)obj;
				list.Clear();
				int count = m_reader.ReadInt32();
				for (int i = 0; i < count; i++)
					list.Add(Read(null));
			}
			return obj;
		}
	}
}
