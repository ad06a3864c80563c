// Stand-in for the chart host: an axis with its scale, the pixel range it is laid out on, and the
// few settings the statistics extension touches. It is not the real chart component.
using System;
using System.Drawing;
using System.Globalization;

namespace SysaVo.ChartFX.Internet.Server
{
	public class AxisGrid
	{
		public Color Color = Color.LightGray;
	}

	public class AxisTitle
	{
		public string Text;
	}

	public class ValueFormat
	{
		public int Decimals = 2;

		public string FormatNumber(double value)
		{
			return value.ToString("N" + Decimals, CultureInfo.CurrentCulture);
		}
	}

	public class Axis
	{
		public double Min = 0, Max = 1, Step;
		public bool Gridlines, Visible, YAxis = true;
		public readonly AxisGrid Grid = new AxisGrid();
		public readonly ValueFormat LabelsFormat = new ValueFormat();
		public readonly AxisTitle Title = new AxisTitle();

		/// <summary>The pixels of Min and Max, set by the chart's layout.</summary>
		internal int PixelMin, PixelMax;

		public int ValueToPixel(double value)
		{
			if (Max == Min)
				return PixelMin;
			return (int)Math.Round(PixelMin + (value - Min) * (PixelMax - PixelMin) / (Max - Min));
		}

		public double PixelToValue(int pixel)
		{
			if (PixelMax == PixelMin)
				return Min;
			return Min + (pixel - PixelMin) * (Max - Min) / (PixelMax - PixelMin);
		}

		public ValueFormat GetValueFormat(bool labels)
		{
			return LabelsFormat;
		}
	}
}
