// Stand-in for the trading platform's data feed and chart window: it replays recorded ticks into
// one indicator, building the bars as the platform would, and paints the indicator's chart into
// a PNG file. The platform is a host program that cannot be had here; this is not its code.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;

namespace NinjaTrader.Data
{
	public class Replay
	{
		private readonly IndicatorBase indicator;
		private readonly Bars bars = new Bars();
		private readonly ChartControl chart = new ChartControl(1200, 500);
		private readonly int minutes;
		private double lastPrice = double.NaN;

		/// <summary>
		/// Makes the chart for the indicator, of bars of the given minutes on an instrument of
		/// the given tick size, and initializes the indicator. Its properties can be set after
		/// this, as in the platform's property grid.
		/// </summary>
		public Replay(IndicatorBase indicator, int minutes, double tickSize)
		{
			this.indicator = indicator;
			this.minutes = minutes;
			indicator.Load(bars, chart, new Instrument(tickSize), new Period(PeriodType.Minute, minutes), indicator.Output);
		}

		/// <summary>
		/// Raised with a bar's number once the indicator has finished calculating it.
		/// </summary>
		public event Action<int> BarClosed;

		/// <summary>
		/// Replays ticks, one a line as time,price,volume,bid,ask, oldest first; a header line is
		/// passed over. Bars are of the chart's minutes, and a session is a calendar day.
		/// </summary>
		public void Run(TextReader ticks)
		{
			string line;
			while ((line = ticks.ReadLine()) != null)
			{
				string[] fields = line.Split(',');
				DateTime time;
				if (fields.Length < 5 || !DateTime.TryParse(fields[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out time))
					continue;
				double price = double.Parse(fields[1], CultureInfo.InvariantCulture);
				long volume = long.Parse(fields[2], CultureInfo.InvariantCulture);
				Tick(time, price, volume, double.Parse(fields[3], CultureInfo.InvariantCulture), double.Parse(fields[4], CultureInfo.InvariantCulture));
			}
			if (bars.Count > 0)
				CloseBar();
		}

		private void Tick(DateTime time, double price, long volume, double bid, double ask)
		{
			DateTime start = time.Date.AddMinutes(Math.Floor(time.TimeOfDay.TotalMinutes / minutes) * minutes);
			bool firstTick = bars.Count == 0 || bars.List[bars.Count - 1].Time != start;
			if (firstTick)
			{
				if (bars.Count > 0)
					CloseBar();
				bool newSession = bars.Count == 0 || bars.List[bars.Count - 1].Time.Date != start.Date;
				bars.List.Add(new Bar { Time = start, Open = price, High = price, Low = price, SessionStart = newSession ? bars.Count : bars.List[bars.Count - 1].SessionStart });
			}

			Bar bar = bars.List[bars.Count - 1];
			bar.High = Math.Max(bar.High, price);
			bar.Low = Math.Min(bar.Low, price);
			bar.Close = price;
			bar.Volume += volume;
			if (price > lastPrice)
			{
				bar.UpTicks++;
				bar.LastDirection = 1;
			}
			else if (price < lastPrice)
			{
				bar.DownTicks++;
				bar.LastDirection = -1;
			}
			lastPrice = price;

			bars.Current = bars.Count - 1;
			bars.FirstTickOfBar = firstTick;
			bars.Bid = bid;
			indicator.MarketData(new MarketDataEventArgs(MarketDataType.Bid, bid, volume));
			bars.Ask = ask;
			indicator.MarketData(new MarketDataEventArgs(MarketDataType.Ask, ask, volume));
			indicator.MarketData(new MarketDataEventArgs(MarketDataType.Last, price, volume));

			if (!indicator.CalculateOnBarClose)
			{
				bars.Stamp++;
				indicator.Update();
			}
		}

		private void CloseBar()
		{
			bars.Current = bars.Count - 1;
			if (indicator.CalculateOnBarClose)
			{
				bars.FirstTickOfBar = true;
				bars.Stamp++;
				indicator.Update();
			}
			if (BarClosed != null)
				BarClosed(bars.Current);
		}

		/// <summary>
		/// Paints every bar's plots into a PNG file, on the scale the indicator asks for.
		/// </summary>
		public void Paint(string path)
		{
			chart.FirstBarPainted = 0;
			chart.LastBarPainted = bars.Count - 1;
			chart.BarSpace = Math.Max(1, (chart.Bitmap.Width - 20) / Math.Max(1, bars.Count));
			double min = double.MaxValue;
			double max = double.MinValue;
			indicator.GetMinMaxValues(chart, ref min, ref max);
			if (min > max)
			{
				min = 0;
				max = 1;
			}
			using (Graphics graphics = chart.CreateGraphics())
			{
				graphics.Clear(Color.White);
				indicator.Plot(graphics, new Rectangle(0, 10, chart.Bitmap.Width - 1, chart.Bitmap.Height - 20), min, max);
			}
			chart.Bitmap.Save(path, ImageFormat.Png);
		}
	}
}
