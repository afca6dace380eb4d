using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace Tests
{
	/// <summary>
	/// Runs a study as the program does: made, initialized by the chart, set up, then fed ticks.
	/// </summary>
	static class Replays
	{
		public static readonly string SampleTicks = File.ReadAllText(FindSample());

		/// <summary>
		/// Replays ticks into the study on 1-minute bars of tick size 0.25, after set; returns
		/// what the study printed. The study then stands on the last bar.
		/// </summary>
		public static string Run(Indicator study, string ticks, Action set = null)
		{
			Replay replay = new Replay(study, 1, 0.25);
			StringWriter output = new StringWriter();
			study.Output = output;
			if (set != null)
				set();
			replay.Run(new StringReader(ticks));
			return output.ToString();
		}

		/// <summary>
		/// One bar a minute from start, each with trades at the given prices, of volume 10 each,
		/// at the ask on an uptick and at the bid otherwise.
		/// </summary>
		public static string Bars(DateTime start, params double[][] bars)
		{
			StringBuilder ticks = new StringBuilder();
			double last = 0;
			for (int bar = 0; bar < bars.Length; bar++)
				for (int trade = 0; trade < bars[bar].Length; trade++)
				{
					double price = bars[bar][trade];
					bool up = price >= last;
					ticks.AppendFormat(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss},{1},10,{2},{3}\n",
						start.AddMinutes(bar).AddSeconds(trade), price, up ? price - 0.25 : price, up ? price : price + 0.25);
					last = price;
				}
			return ticks.ToString();
		}

		public static string Bars(params double[][] bars)
		{
			return Bars(new DateTime(2026, 3, 2, 9, 30, 0), bars);
		}

		/// <summary>
		/// One trade a bar, at each close.
		/// </summary>
		public static string Closes(params double[] closes)
		{
			return Bars(closes.Select(close => new[] { close }).ToArray());
		}

		/// <summary>
		/// The series' value on each bar, oldest first, with the study on its last bar.
		/// </summary>
		public static double[] History(IDataSeries series)
		{
			return Enumerable.Range(0, series.Count).Select(bar => series[series.Count - 1 - bar]).ToArray();
		}

		private static string FindSample()
		{
			for (DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string path = Path.Combine(dir.FullName, "examples", "ticks.csv");
				if (File.Exists(path))
					return path;
			}
			throw new FileNotFoundException("examples/ticks.csv");
		}
	}
}
