using System.Drawing;

using SysaVo.ChartFX.Base;

namespace SysaVo.ChartFX.Statistical.Server
{
	/// <summary>
	/// The surface a study shows to the legend box: a row with its text and a cell per calculator.
	/// </summary>
	interface IStudyItem
	{
		/// <summary>A click on the row of an interactive study toggles Visible.</summary>
		bool Interactive { get; }

		bool Visible { get; set; }

		Color Color { get; }

		/// <summary>The text of the cell of calculator calcNum.</summary>
		string Draw(int calcNum);

		bool Draw(IGraphicsEx graphics, Rectangle bounds, bool draw, int c, int t);

		bool DrawLegend(IGraphicsEx g, Rectangle r, bool draw, int c, int t);
	}
}
