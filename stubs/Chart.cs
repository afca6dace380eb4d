// Stand-in for the trading platform's chart API (namespace NinjaTrader.Gui.Chart): plots, lines
// and a chart that paints into a bitmap with no window, written from the indicators' calls. The
// platform is a host program that cannot be had here; this is not its code.
using System;
using System.Drawing;
using NinjaTrader.Data;

namespace NinjaTrader.Gui.Chart
{
	public enum PlotStyle
	{
		Line,
		Dot,
		Bar,
		Hash
	}

	/// <summary>
	/// How one output series of an indicator is drawn.
	/// </summary>
	public class Plot
	{
		public Plot(Color color, PlotStyle plotStyle, string name) : this(new Pen(color), plotStyle, name)
		{
		}

		public Plot(Pen pen, string name) : this(pen, PlotStyle.Line, name)
		{
		}

		public Plot(Pen pen, PlotStyle plotStyle, string name)
		{
			Pen = pen;
			PlotStyle = plotStyle;
			Name = name;
		}

		public Pen Pen { get; private set; }
		public PlotStyle PlotStyle { get; private set; }
		public string Name { get; private set; }
	}

	/// <summary>
	/// A horizontal reference line at a fixed value.
	/// </summary>
	public class Line
	{
		public Line(Color color, double value, string name) : this(new Pen(color), value, name)
		{
		}

		public Line(Pen pen, double value, string name)
		{
			Pen = pen;
			Value = value;
			Name = name;
		}

		public Pen Pen { get; private set; }
		public double Value { get; private set; }
		public string Name { get; private set; }
	}

	/// <summary>
	/// The chart an indicator paints on: a bitmap, no window.
	/// </summary>
	public class ChartControl
	{
		internal readonly Bitmap Bitmap;

		public ChartControl(int width, int height)
		{
			Bitmap = new Bitmap(width, height);
			Font = new Font(FontFamily.GenericSansSerif, 8);
			ChartFont = Font;
			BarSpace = 6;
		}

		public int FirstBarPainted { get; set; }
		public int LastBarPainted { get; set; }

		/// <summary>
		/// Pixels from one bar to the next.
		/// </summary>
		public int BarSpace { get; set; }

		public Font Font { get; private set; }
		public Font ChartFont { get; private set; }

		public string ChartStyleType
		{
			get { return "CandleStick"; }
		}

		public Graphics CreateGraphics()
		{
			return Graphics.FromImage(Bitmap);
		}

		/// <summary>
		/// The x pixel of the middle of a bar, by its number on the chart.
		/// </summary>
		public int GetXByBarIdx(Bars bars, int barIdx)
		{
			return (barIdx - FirstBarPainted) * BarSpace + BarSpace / 2;
		}

		/// <summary>
		/// The height of the price range, 1 where the range is empty.
		/// </summary>
		public double MaxMinusMin(double max, double min)
		{
			return max - min > 0 ? max - min : 1;
		}
	}
}
