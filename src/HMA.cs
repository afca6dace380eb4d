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
	/// The Hull Moving Average (HMA) employs weighted MA calculations to offer
	/// superior smoothing, and much less lag, over traditional SMA indicators.
	/// </summary>
	[Description("The Hull Moving Average (HMA) employs weighted MA calculations to offer superior smoothing, and much less lag, over traditional SMA indicators.")]
	public class HMA : Indicator
	{
		#region Variables
		private int period = 14;
		/// <summary>
		/// Kept as a series so WMA can look back over earlier differences.
		/// </summary>
		private DataSeries diffSeries;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			diffSeries = new DataSeries(this);
			Add(new Plot(Color.DarkCyan, PlotStyle.Line, "HMA"));
			Overlay				= true;
		}
	
		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Twice the WMA over half the period minus the WMA over the full period. Math.Round
			// rounds halves to even, so Period 5 gives 2, not 3.
			diffSeries.Set(2 * WMA(Input, (int) Math.Round(Period / 2.0))[0] - WMA(Input, Period)[0]);
			// The final WMA period is truncated: 14 gives 3.
			Value.Set(WMA(diffSeries, (int) Math.Sqrt(Period))[0]);
		}

		#region Properties
		[Description("Number of bars used for calculation")]
		[Category("Parameters")]
		public int Period
		{
			get{ return period; }
			// At least 2, so every inner WMA period is at least 1.
			set{ period = Math.Max(2, value); }
		}
		#endregion
	}
}
