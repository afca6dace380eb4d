// The host's part, for trying an indicator: replays recorded ticks into it, prints a line per
// bar, and paints its chart.
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using NinjaTrader.Data;
using NinjaTrader.Indicator;

namespace Chart
{
	public static class Program
	{
		const string Usage = "usage: Chart.exe <Indicator> <ticks.csv> [Property=Value ...] [--png chart.png]";

		public static int Main(string[] args)
		{
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
			if (args.Length < 2)
				return Fail(Usage);
			Type type = typeof(Indicator).Assembly.GetType("NinjaTrader.Indicator." + args[0]);
			if (type == null || !typeof(Indicator).IsAssignableFrom(type))
				return Fail("unknown indicator " + args[0] + "\n" + Usage);

			Indicator indicator = (Indicator)Activator.CreateInstance(type);
			Replay replay = new Replay(indicator, 1, 0.25);
			string png = null;
			for (int i = 2; i < args.Length; i++)
			{
				if (args[i] == "--png" && i + 1 < args.Length)
				{
					png = args[++i];
					continue;
				}
				// As in the platform's property grid: only the properties it shows can be set.
				string[] pair = args[i].Split(new[] { '=' }, 2);
				PropertyDescriptor property = TypeDescriptor.GetProperties(indicator)[pair[0]];
				if (pair.Length < 2 || property == null || property.IsReadOnly || !property.IsBrowsable)
					return Fail(args[0] + " has no property " + args[i] + "\n" + Usage);
				try
				{
					property.SetValue(indicator, property.Converter.ConvertFromInvariantString(pair[1]));
				}
				catch (Exception e)
				{
					return Fail(pair[0] + ": " + pair[1] + " is not a " + property.PropertyType.Name + " (" + e.Message + ")");
				}
			}

			replay.BarClosed += bar => Console.WriteLine(Describe(indicator, bar));
			using (TextReader ticks = File.OpenText(args[1]))
				replay.Run(ticks);
			if (png != null)
				replay.Paint(png);
			return 0;
		}

		/// <summary>
		/// The bar's time and prices, then each plot's value where the bar set one, with the
		/// colour the bar gave it.
		/// </summary>
		static string Describe(Indicator indicator, int bar)
		{
			StringBuilder line = new StringBuilder(string.Format("{0:yyyy-MM-dd HH:mm} bar {1} O={2} H={3} L={4} C={5} V={6}",
				indicator.Bars.GetTime(bar), bar, indicator.Open[0], indicator.High[0], indicator.Low[0], indicator.Close[0], indicator.Volume[0]));
			for (int plot = 0; plot < indicator.Values.Length; plot++)
				if (indicator.Values[plot].ContainsValue(0))
				{
					line.AppendFormat(" {0}={1:0.####}", indicator.Plots[plot].Name, indicator.Values[plot][0]);
					if (indicator.PlotColors[plot].ContainsValue(0))
						line.Append(" (" + indicator.PlotColors[plot][0].Name + ")");
				}
			return line.ToString();
		}

		static int Fail(string message)
		{
			Console.Error.WriteLine(message);
			return 2;
		}
	}
}
