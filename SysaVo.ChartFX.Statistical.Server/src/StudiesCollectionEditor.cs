using System;
using System.ComponentModel.Design;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// Edits the Studies list from a property grid.
	/// </summary>
	public class StudiesCollectionEditor : CollectionEditor
	{
		public StudiesCollectionEditor(Type type) : base(type)
		{
		}
	}
}
