#region Using declarations
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The base of every indicator: the studies they call, the chart objects they draw and the
	/// helpers they share.
	/// </summary>
	public partial class Indicator : IndicatorBase
	{
		#region Variables
		private Dictionary<Tuple<Type, IDataSeries, int>, Indicator> studies = new Dictionary<Tuple<Type, IDataSeries, int>, Indicator>();
		private PlotObjects plotObjects;
		#endregion

		#region Studies
		/// <summary>
		/// The study of type T on input over period: made on the first call, kept for later ones,
		/// and brought up to this indicator's bar and tick before it is returned.
		/// </summary>
		private T Study<T>(IDataSeries input, int period, Func<T> create) where T : Indicator
		{
			Tuple<Type, IDataSeries, int> key = Tuple.Create(typeof(T), input, period);
			Indicator study;
			if (!studies.TryGetValue(key, out study))
				studies[key] = study = Share(create(), input);
			study.Update();
			return (T)study;
		}

		public ATR ATR(int period) { return ATR(Input, period); }
		public ATR ATR(IDataSeries input, int period) { return Study(input, period, () => new ATR { Period = period }); }
		public CCI CCI(int period) { return Study(Input, period, () => new CCI { Period = period }); }
		public DEMA DEMA(int period) { return Study(Input, period, () => new DEMA { Period = period }); }
		public EMA EMA(int period) { return EMA(Input, period); }
		public EMA EMA(IDataSeries input, int period) { return Study(input, period, () => new EMA { Period = period }); }
		public HMA HMA(int period) { return HMA(Input, period); }
		public HMA HMA(IDataSeries input, int period) { return Study(input, period, () => new HMA { Period = period }); }
		public MAX MAX(IDataSeries input, int period) { return Study(input, period, () => new MAX { Period = period }); }
		public MIN MIN(IDataSeries input, int period) { return Study(input, period, () => new MIN { Period = period }); }
		public Momentum Momentum(IDataSeries input, int period) { return Study(input, period, () => new Momentum { Period = period }); }
		public SMA SMA(int period) { return SMA(Input, period); }
		public SMA SMA(IDataSeries input, int period) { return Study(input, period, () => new SMA { Period = period }); }
		public StdDev StdDev(IDataSeries input, int period) { return Study(input, period, () => new StdDev { Period = period }); }
		public Sum Sum(IDataSeries input, int period) { return Study(input, period, () => new Sum { Period = period }); }
		public TEMA TEMA(int period) { return Study(Input, period, () => new TEMA { Period = period }); }
		public WMA WMA(int period) { return WMA(Input, period); }
		public WMA WMA(IDataSeries input, int period) { return Study(input, period, () => new WMA { Period = period }); }
		#endregion

		#region Helpers
		/// <summary>
		/// The bar's average price: (Open + High + Low + Close) / 4.
		/// </summary>
		public double AvgPrice()
		{
			return (Open[0] + High[0] + Low[0] + Close[0]) / 4;
		}

		/// <summary>
		/// Gives the plots, in order, default values for the current bar before the bar sets its
		/// own. A default reads back like any value but is neither drawn nor counted in the
		/// chart's scale. A value past the last plot has no plot to go to.
		/// </summary>
		protected void SetPlot(params double[] defaults)
		{
			for (int plot = 0; plot < defaults.Length && plot < Values.Length; plot++)
				Values[plot].Reset(defaults[plot]);
		}

		/// <summary>
		/// Colours, on the current bar, each plot that the bar has set to value1 or value2 and has
		/// given no colour of its own: callers name the plots by their values on the bar.
		/// </summary>
		protected void SetDefaultPlot(Color color, double value1, double value2)
		{
			for (int plot = 0; plot < Values.Length; plot++)
				if (Values[plot].ContainsValue(0) && !PlotColors[plot].ContainsValue(0) && (Values[plot][0] == value1 || Values[plot][0] == value2))
					PlotColors[plot][0] = color;
		}
		#endregion

		#region Drawing
		/// <summary>
		/// The chart objects this indicator drew, kept by tag; bars ago count from the current
		/// bar.
		/// </summary>
		private PlotObjects Objects
		{
			get
			{
				if (plotObjects == null)
					plotObjects = new PlotObjects(this, ChartControl);
				plotObjects.SetCurrentBar(CurrentBar);
				return plotObjects;
			}
		}

		/// <summary>
		/// Prints the object as drawn: the bar it is kept at, and its price.
		/// </summary>
		private void PrintDrawn(string what, string tag, PlotObjects.PlotObject drawn, double y)
		{
			Print(string.Format(CultureInfo.InvariantCulture, "bar {0} draw {1} {2} at bar {3}, {4}", CurrentBar, what, tag, drawn.barIdx, y));
		}

		protected void DrawLine(string tag, int startBarsAgo, double startY, int endBarsAgo, double endY, Color color)
		{
			PrintDrawn("line", tag, Objects.DrawLine(tag, startBarsAgo, startY, endBarsAgo, endY, color), startY);
		}

		protected void DrawText(string tag, string text, int barsAgo, double y, Color color)
		{
			PrintDrawn("text \"" + text + "\"", tag, Objects.DrawText(tag, text, barsAgo, y, color), y);
		}

		/// <summary>
		/// Every chart object widens the chart's scale, so autoScale changes nothing.
		/// </summary>
		protected void DrawDiamond(string tag, bool autoScale, int barsAgo, double y, Color color)
		{
			PrintDrawn("diamond", tag, Objects.DrawDiamond(tag, barsAgo, y, color), y);
		}

		public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			base.Plot(graphics, bounds, min, max);
			if (plotObjects != null)
				Objects.Plot(graphics, bounds, min, max);
		}

		public override void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
		{
			base.GetMinMaxValues(chartControl, ref min, ref max);
			if (plotObjects != null)
				Objects.GetMinMaxValues(chartControl, ref min, ref max);
		}
		#endregion
	}
}
