// Stand-in for the trading platform's indicator base class (namespace NinjaTrader.Indicator),
// written from the indicators' calls: their series, plots, bar and tick state, alerts and chart
// painting. The platform is a host program that cannot be had here; this is not its code.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
	/// <summary>
	/// A plot's colour per bar, read and set by bars ago. A colour set before the first bar is
	/// the plot's colour on every bar that sets none.
	/// </summary>
	public class ColorSeries
	{
		private readonly IndicatorBase owner;
		private Color defaultColor;
		private readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

		internal ColorSeries(IndicatorBase owner, Color defaultColor)
		{
			this.owner = owner;
			this.defaultColor = defaultColor;
		}

		public Color this[int barsAgo]
		{
			get
			{
				Color color;
				return colors.TryGetValue(owner.CurrentBar - barsAgo, out color) ? color : defaultColor;
			}
			set
			{
				if (owner.CurrentBar < 0)
					defaultColor = value;
				else
					colors[owner.CurrentBar - barsAgo] = value;
			}
		}

		/// <summary>
		/// Whether the bar set a colour of its own.
		/// </summary>
		public bool ContainsValue(int barsAgo)
		{
			return colors.ContainsKey(owner.CurrentBar - barsAgo);
		}
	}

	/// <summary>
	/// What the platform gives every indicator: its bars and price series, its plots, the state
	/// of the bar and tick being calculated, alerts, and drawing on the chart. An indicator is
	/// itself a series (its first plot), so another study can take it as input.
	/// </summary>
	public abstract class IndicatorBase : IDataSeries
	{
		private Bars bars;
		private IDataSeries input;
		private readonly List<Plot> plots = new List<Plot>();
		private readonly List<Line> lines = new List<Line>();
		private DataSeries[] values = new DataSeries[0];
		private ColorSeries[] plotColors = new ColorSeries[0];
		private int doneBar = -1;
		private long doneStamp = -1;

		protected IndicatorBase()
		{
			Open = new DataSeries(this, bar => bars.List[bar].Open);
			High = new DataSeries(this, bar => bars.List[bar].High);
			Low = new DataSeries(this, bar => bars.List[bar].Low);
			Close = new DataSeries(this, bar => bars.List[bar].Close);
			Volume = new DataSeries(this, bar => bars.List[bar].Volume);
			Median = new DataSeries(this, bar => (bars.List[bar].High + bars.List[bar].Low) / 2);
			TypicalPrice = new DataSeries(this, bar => (bars.List[bar].High + bars.List[bar].Low + bars.List[bar].Close) / 3);
			Opens = new DataSeries[] { Open };
			Highs = new DataSeries[] { High };
			Lows = new DataSeries[] { Low };
			Closes = new DataSeries[] { Close };
			Volumes = new DataSeries[] { Volume };
			UpTicks = new DataSeries(this, bar => bars.List[bar].UpTicks);
			DownTicks = new DataSeries(this, bar => bars.List[bar].DownTicks);
			UpDownTicksEqual = new DataSeries(this, bar => bars.List[bar].UpTicks == bars.List[bar].DownTicks ? bars.List[bar].LastDirection : 0);
			CalculateOnBarClose = true;
			Output = Console.Out;
		}

		#region Overridden by indicators
		/// <summary>
		/// Called once, before any bar.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		/// <summary>
		/// Called for each finished bar, or with CalculateOnBarClose false for each tick.
		/// </summary>
		protected virtual void OnBarUpdate()
		{
		}

		/// <summary>
		/// Called for each quote and trade.
		/// </summary>
		protected virtual void OnMarketData(MarketDataEventArgs e)
		{
		}

		/// <summary>
		/// Draws each plot in its colour per bar, and the lines, into bounds, where min is at the
		/// bottom and max at the top.
		/// </summary>
		public virtual void Plot(Graphics graphics, Rectangle bounds, double min, double max)
		{
			foreach (Line line in lines)
				if (line.Value >= min && line.Value <= max)
				{
					int y = ToY(line.Value, bounds, min, max);
					graphics.DrawLine(line.Pen, bounds.Left, y, bounds.Right, y);
				}

			for (int plot = 0; plot < plots.Count; plot++)
			{
				Point last = Point.Empty;
				bool hasLast = false;
				for (int bar = ChartControl.FirstBarPainted; bar <= ChartControl.LastBarPainted; bar++)
				{
					int barsAgo = CurrentBar - bar;
					if (!values[plot].ContainsValue(barsAgo) || !OnScale(values[plot][barsAgo]))
					{
						hasLast = false;
						continue;
					}
					Point point = new Point(ChartControl.GetXByBarIdx(Bars, bar), ToY(values[plot][barsAgo], bounds, min, max));
					using (Pen pen = new Pen(plotColors[plot][barsAgo], Math.Max(1, plots[plot].Pen.Width)))
					{
						int half = Math.Max(1, ChartControl.BarSpace / 2);
						switch (plots[plot].PlotStyle)
						{
							case PlotStyle.Line:
								if (hasLast)
									graphics.DrawLine(pen, last, point);
								break;
							case PlotStyle.Dot:
								using (SolidBrush brush = new SolidBrush(pen.Color))
									graphics.FillEllipse(brush, point.X - 2, point.Y - 2, 4, 4);
								break;
							case PlotStyle.Bar:
								graphics.DrawLine(pen, point.X, ToY(Math.Max(min, Math.Min(max, 0)), bounds, min, max), point.X, point.Y);
								break;
							case PlotStyle.Hash:
								graphics.DrawLine(pen, point.X - half, point.Y, point.X + half, point.Y);
								break;
						}
					}
					last = point;
					hasLast = true;
				}
			}
		}

		/// <summary>
		/// Widens min and max to the plotted values of the painted bars.
		/// </summary>
		public virtual void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
		{
			foreach (DataSeries series in values)
				for (int bar = chartControl.FirstBarPainted; bar <= chartControl.LastBarPainted; bar++)
				{
					int barsAgo = CurrentBar - bar;
					if (!series.ContainsValue(barsAgo) || !OnScale(series[barsAgo]))
						continue;
					min = Math.Min(min, series[barsAgo]);
					max = Math.Max(max, series[barsAgo]);
				}
		}
		#endregion

		#region Set up
		protected void Add(Plot plot)
		{
			plots.Add(plot);
			Array.Resize(ref values, plots.Count);
			values[plots.Count - 1] = new DataSeries(this);
			Array.Resize(ref plotColors, plots.Count);
			plotColors[plots.Count - 1] = new ColorSeries(this, plot.Pen.Color);
		}

		protected void Add(Line line)
		{
			lines.Add(line);
		}

		public bool Overlay { get; set; }
		public bool CalculateOnBarClose { get; set; }
		public bool PriceTypeSupported { get; set; }
		public bool PlotsConfigurable { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public bool DrawOnPricePanel { get; set; }
		#endregion

		#region Series
		public DataSeries Value
		{
			get { return values[0]; }
		}

		public DataSeries[] Values
		{
			get { return values; }
		}

		public Plot[] Plots
		{
			get { return plots.ToArray(); }
		}

		public ColorSeries[] PlotColors
		{
			get { return plotColors; }
		}

		/// <summary>
		/// The series the indicator is calculated on: the close, unless a study calling it gave
		/// another.
		/// </summary>
		public IDataSeries Input
		{
			get { return input ?? Close; }
		}

		public DataSeries Open { get; private set; }
		public DataSeries High { get; private set; }
		public DataSeries Low { get; private set; }
		public DataSeries Close { get; private set; }
		public DataSeries Volume { get; private set; }
		public DataSeries Median { get; private set; }
		public DataSeries TypicalPrice { get; private set; }

		public DataSeries[] Opens { get; private set; }
		public DataSeries[] Highs { get; private set; }
		public DataSeries[] Lows { get; private set; }
		public DataSeries[] Closes { get; private set; }
		public DataSeries[] Volumes { get; private set; }

		/// <summary>
		/// Per bar, the trades that rose against the trade before.
		/// </summary>
		public DataSeries UpTicks { get; private set; }

		/// <summary>
		/// Per bar, the trades that fell against the trade before.
		/// </summary>
		public DataSeries DownTicks { get; private set; }

		/// <summary>
		/// On a bar with as many up as down ticks, the direction of its last price change: 1, -1,
		/// or 0 for none; 0 on other bars.
		/// </summary>
		public DataSeries UpDownTicksEqual { get; private set; }

		public double this[int barsAgo]
		{
			get { return Value[barsAgo]; }
		}

		public int Count
		{
			get { return CurrentBar + 1; }
		}

		public double Get(int barsAgo)
		{
			return Value[barsAgo];
		}

		public bool ContainsValue(int barsAgo)
		{
			return Value.ContainsValue(barsAgo);
		}
		#endregion

		#region Bar and tick state
		/// <summary>
		/// The bar being calculated, from 0; -1 before the first.
		/// </summary>
		public int CurrentBar
		{
			get { return bars == null ? -1 : bars.Current; }
		}

		public int[] CurrentBars
		{
			get { return new int[] { CurrentBar }; }
		}

		public Bars Bars
		{
			get { return bars; }
		}

		public Bars[] BarsArray
		{
			get { return new Bars[] { bars }; }
		}

		public Period BarsPeriod { get; private set; }
		public Instrument Instrument { get; private set; }

		public double TickSize
		{
			get { return Instrument.MasterInstrument.TickSize; }
		}

		/// <summary>
		/// Always true when calculating on bar close; else true on a bar's first tick.
		/// </summary>
		public bool FirstTickOfBar
		{
			get { return bars.FirstTickOfBar; }
		}

		public Color BarColor { get; set; }

		public ChartControl ChartControl { get; private set; }

		protected double GetCurrentBid()
		{
			return bars.Bid;
		}

		protected double GetCurrentAsk()
		{
			return bars.Ask;
		}

		/// <summary>
		/// An indicator holds no position, so there is no exit to count from.
		/// </summary>
		protected int BarsSinceExit(int barsAgo)
		{
			return -1;
		}

		/// <summary>
		/// Whether series1 rose from at or below series2 to above it within the last
		/// lookBackPeriod bars.
		/// </summary>
		protected bool CrossAbove(IDataSeries series1, IDataSeries series2, int lookBackPeriod)
		{
			for (int barsAgo = 0; barsAgo < lookBackPeriod; barsAgo++)
				if (series1[barsAgo] > series2[barsAgo] && series1[barsAgo + 1] <= series2[barsAgo + 1])
					return true;
			return false;
		}

		/// <summary>
		/// Whether series1 fell from at or above series2 to below it within the last
		/// lookBackPeriod bars.
		/// </summary>
		protected bool CrossBelow(IDataSeries series1, IDataSeries series2, int lookBackPeriod)
		{
			for (int barsAgo = 0; barsAgo < lookBackPeriod; barsAgo++)
				if (series1[barsAgo] < series2[barsAgo] && series1[barsAgo + 1] >= series2[barsAgo + 1])
					return true;
			return false;
		}
		#endregion

		#region Output
		/// <summary>
		/// Where alerts, sounds and prints go: the speaker and the alert window are devices.
		/// </summary>
		public TextWriter Output { get; set; }

		protected void Print(string text)
		{
			Output.WriteLine(text);
		}

		protected void Alert(string id, Priority priority, string message, string soundLocation, int rearmSeconds, Color backColor, Color foreColor)
		{
			Print("bar " + CurrentBar + " alert " + soundLocation + " " + message);
		}

		protected void PlaySound(string fileName)
		{
			Print("bar " + CurrentBar + " sound " + fileName);
		}
		#endregion

		#region Run by the host
		/// <summary>
		/// Gives a study made for this indicator its input and this indicator's bars, chart and
		/// instrument, as the platform does for the studies an indicator calls.
		/// </summary>
		protected T Share<T>(T study, IDataSeries input) where T : IndicatorBase
		{
			study.input = input;
			study.Load(bars, ChartControl, Instrument, BarsPeriod, Output);
			return study;
		}

		internal void Load(Bars bars, ChartControl chartControl, Instrument instrument, Period period, TextWriter output)
		{
			Initialize();
			this.bars = bars;
			ChartControl = chartControl;
			Instrument = instrument;
			BarsPeriod = period;
			Output = output;
		}

		/// <summary>
		/// Brings the indicator up to the chart's current bar and tick: OnBarUpdate runs for each
		/// bar it has not seen, and again for the current bar on a new tick.
		/// </summary>
		public void Update()
		{
			int target = bars.Current;
			if (doneBar == target && doneStamp == bars.Stamp)
				return;
			for (int bar = doneBar + 1; bar < target; bar++)
				UpdateBar(bar, true);
			UpdateBar(target, bars.FirstTickOfBar);
		}

		private void UpdateBar(int bar, bool firstTick)
		{
			int current = bars.Current;
			bool first = bars.FirstTickOfBar;
			bars.Current = bar;
			bars.FirstTickOfBar = firstTick;
			try
			{
				OnBarUpdate();
			}
			finally
			{
				bars.Current = current;
				bars.FirstTickOfBar = first;
			}
			doneBar = bar;
			doneStamp = bars.Stamp;
		}

		internal void MarketData(MarketDataEventArgs e)
		{
			OnMarketData(e);
		}
		#endregion

		private bool OnScale(double value)
		{
			return !double.IsNaN(value) && !double.IsInfinity(value) && value != double.MaxValue && value != double.MinValue;
		}

		private static int ToY(double value, Rectangle bounds, double min, double max)
		{
			double y = bounds.Bottom - (value - min) / (max - min > 0 ? max - min : 1) * bounds.Height;
			return (int)Math.Max(-10000, Math.Min(10000, y));
		}
	}
}
