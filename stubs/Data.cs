// Stand-in for the trading platform's data API (namespace NinjaTrader.Data): the series, bars
// and market data events that the indicators call, written from those calls. The platform is a
// host program that cannot be had here; this is not its code.
using System;
using System.Collections.Generic;
using NinjaTrader.Indicator;

namespace NinjaTrader.Data
{
	/// <summary>
	/// A series of values, one per bar, read by bars ago.
	/// </summary>
	public interface IDataSeries
	{
		double this[int barsAgo] { get; }
		int Count { get; }
		double Get(int barsAgo);
		bool ContainsValue(int barsAgo);
	}

	/// <summary>
	/// Values kept per bar of the owner's chart and read by bars ago from the owner's current
	/// bar. A bar never set reads 0, and a bar before the first reads as the first bar.
	/// </summary>
	public class DataSeries : IDataSeries
	{
		private readonly IndicatorBase owner;
		private readonly Func<int, double> source;
		private readonly List<double> values = new List<double>();
		private readonly List<bool> isSet = new List<bool>();

		public DataSeries(IndicatorBase owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// A series whose values come from the bars, such as High or Volume.
		/// </summary>
		internal DataSeries(IndicatorBase owner, Func<int, double> source) : this(owner)
		{
			this.source = source;
		}

		public double this[int barsAgo]
		{
			get { return Get(barsAgo); }
		}

		/// <summary>
		/// The bars so far.
		/// </summary>
		public int Count
		{
			get { return owner.CurrentBar + 1; }
		}

		public double Get(int barsAgo)
		{
			int bar = Math.Max(0, owner.CurrentBar - barsAgo);
			if (source != null)
				return bar < owner.Bars.Count ? source(bar) : 0;
			return bar < values.Count ? values[bar] : 0;
		}

		public bool ContainsValue(int barsAgo)
		{
			int bar = owner.CurrentBar - barsAgo;
			if (source != null)
				return bar >= 0 && bar < owner.Bars.Count;
			return bar >= 0 && bar < isSet.Count && isSet[bar];
		}

		/// <summary>
		/// Whether the bar has a value to draw.
		/// </summary>
		public bool IsValidPlot(int barsAgo)
		{
			return ContainsValue(barsAgo);
		}

		public void Set(double value)
		{
			Set(0, value);
		}

		public void Set(int barsAgo, double value)
		{
			Store(barsAgo, value, true);
		}

		/// <summary>
		/// The bar reads value but counts as not set: it is neither drawn nor counted in the
		/// chart's scale.
		/// </summary>
		public void Reset(double value)
		{
			Store(0, value, false);
		}

		private void Store(int barsAgo, double value, bool set)
		{
			int bar = owner.CurrentBar - barsAgo;
			if (bar < 0)
				return;
			while (values.Count <= bar)
			{
				values.Add(0);
				isSet.Add(false);
			}
			values[bar] = value;
			isSet[bar] = set;
		}
	}

	/// <summary>
	/// One bar as the replay builds it from the trades in its time span.
	/// </summary>
	internal class Bar
	{
		internal DateTime Time;
		internal double Open, High, Low, Close;
		internal long Volume;
		internal int SessionStart;
		internal int UpTicks, DownTicks, LastDirection;
	}

	/// <summary>
	/// The bars of a chart, shared by an indicator and every study it calls. Current is the bar
	/// being calculated, for all of them at once.
	/// </summary>
	public class Bars
	{
		internal readonly List<Bar> List = new List<Bar>();
		internal int Current = -1;
		internal bool FirstTickOfBar = true;
		internal long Stamp;
		internal double Bid, Ask;

		public int Count
		{
			get { return List.Count; }
		}

		public int FirstBarIndex
		{
			get { return 0; }
		}

		/// <summary>
		/// 0 on the first bar of a session (a calendar day), then counting up.
		/// </summary>
		public int BarsSinceSession
		{
			get { return Current < 0 ? 0 : Current - List[Current].SessionStart; }
		}

		public DateTime GetTime(int bar)
		{
			return List[bar].Time;
		}
	}

	public enum PeriodType
	{
		Minute,
		Day,
		Second,
		Tick,
		Week,
		Volume,
		Range
	}

	/// <summary>
	/// The bar type and size of a chart, such as 1 Minute.
	/// </summary>
	public class Period
	{
		public Period(PeriodType id, int value)
		{
			Id = id;
			Value = value;
		}

		public PeriodType Id { get; private set; }
		public int Value { get; private set; }
	}

	public enum MarketDataType
	{
		Ask,
		Bid,
		Last,
		LastClose
	}

	public class MarketDataEventArgs : EventArgs
	{
		public MarketDataEventArgs(MarketDataType marketDataType, double price, long volume)
		{
			MarketDataType = marketDataType;
			Price = price;
			Volume = volume;
		}

		public MarketDataType MarketDataType { get; private set; }
		public double Price { get; private set; }
		public long Volume { get; private set; }
	}
}
