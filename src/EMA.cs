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
	/// The Exponential Moving Average is an indicator that shows the average value of a security's price over a period of time. When calculating a moving average. The EMA applies more weight to recent prices than the SMA.
	/// </summary>
	[Description("The Exponential Moving Average is an indicator that shows the average value of a security's price over a period of time. When calculating a moving average. The EMA applies more weight to recent prices than the SMA.")]
	public class EMA : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			// Recomputed on every tick, not only at bar close.
			CalculateOnBarClose	= false;
			Add(new Plot(Color.FromKnownColor(KnownColor.DarkCyan), PlotStyle.Line, "EMA"));
			Overlay				= true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The setter already keeps Period at 1 or more.
			if(Period == 0)
				return;
			
			// The first bar starts at the input. Smoothing factor is 2 / (1 + Period): 14 gives
			// about 0.133, and 1 gives 1, so the output equals the input.
			Value.Set(CurrentBar == 0 ? Input[0] : (Input[0] * (2.0/(1 + Period))) + (Value[1] * (1 - (2.0/(1 + Period)))));
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
