// Stand-in for the trading platform's instrument, settings and design-time API (namespaces
// NinjaTrader.Cbi, NinjaTrader.Core and NinjaTrader.Gui.Design), written from the indicators'
// calls. The platform is a host program that cannot be had here; this is not its code.
using System;
using System.Drawing;

namespace NinjaTrader.Cbi
{
	public static class Core
	{
		private static string installDir = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// The folder the platform's files, such as its sounds, are looked up in: a setting,
		/// by default the program's folder.
		/// </summary>
		public static string InstallDir
		{
			get { return installDir; }
			set { installDir = value; }
		}
	}

	public enum Priority
	{
		High,
		Medium,
		Low
	}

	public class Instrument
	{
		public Instrument(double tickSize)
		{
			MasterInstrument = new MasterInstrument(tickSize);
		}

		public MasterInstrument MasterInstrument { get; private set; }
	}

	public class MasterInstrument
	{
		public MasterInstrument(double tickSize)
		{
			TickSize = tickSize;
		}

		public double TickSize { get; private set; }

		/// <summary>
		/// The nearest price on the tick grid.
		/// </summary>
		public double Round2TickSize(double price)
		{
			return Math.Round(price / TickSize) * TickSize;
		}

		/// <summary>
		/// 0 for prices less than half a tick apart, else -1 or 1 as price1 is below or above
		/// price2.
		/// </summary>
		public int Compare(double price1, double price2)
		{
			if (Math.Abs(price1 - price2) < TickSize / 2)
				return 0;
			return price1 < price2 ? -1 : 1;
		}
	}
}

namespace NinjaTrader.Core
{
	public static class Globals
	{
		/// <summary>
		/// The most decimals a price is rounded to.
		/// </summary>
		public const int MaxDecimals = 10;
	}
}

namespace NinjaTrader.Gui.Design
{
	/// <summary>
	/// The name the property grid shows.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DisplayNameAttribute : Attribute
	{
		public DisplayNameAttribute(string displayName)
		{
			DisplayName = displayName;
		}

		public string DisplayName { get; private set; }
	}

	/// <summary>
	/// Marks a property that changes only how the chart looks.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class VisualizationOnlyAttribute : Attribute
	{
	}

	/// <summary>
	/// Colours as saved with a chart's settings.
	/// </summary>
	public static class SerializableColor
	{
		public static string ToString(Color color)
		{
			return ColorTranslator.ToHtml(color);
		}

		public static Color FromString(string value)
		{
			return ColorTranslator.FromHtml(value);
		}
	}
}
