#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The Average True Range (ATR) is a measure of volatility. It was introduced by Welles Wilder in his book 'New Concepts in Technical Trading Systems' and has since been used as a component of many indicators and trading systems.
	/// </summary>
	[Description("The Average True Range (ATR) is a measure of volatility. It was introduced by Welles Wilder in his book 'New Concepts in Technical Trading Systems' and has since been used as a component of many indicators and trading systems.")]
	public class ATR : Indicator
	{
		#region Variables
		/// <summary>
		/// Wilder smoothing over this many bars. The first bar of each session restarts from its
		/// own high-low range, as there is no earlier close in the session. Example: previous 2.0,
		/// period 14 and true range 3.0 give (26 + 3) / 14 ≈ 2.07.
		/// </summary>
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.FromKnownColor(KnownColor.SeaGreen), PlotStyle.Line, "ATR"));
			Overlay				= false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			#region --- Version 10.2.2007 ---
			// adjusted for Sessions
			if (Bars.BarsSinceSession <= 0)
				Value.Set( (High[0] - Low[0]));
			else
				Value.Set( ((Value[1] * (Period - 1)) + Math.Max(Math.Max(High[0] - Low[0], Math.Abs(High[0] - Close[1])), Math.Abs(Low[0] - Close[1]))) / Period);
			#endregion
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// At least 1, so the division by Period is defined.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
