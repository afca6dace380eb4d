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
	/// The Triple Exponential Moving Average lags less than the EMA and the DEMA: three times the EMA, less three times its EMA, plus the EMA of that.
	/// </summary>
	[Description("The Triple Exponential Moving Average lags less than the EMA and the DEMA: three times the EMA, less three times its EMA, plus the EMA of that.")]
	public class TEMA : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Green, PlotStyle.Line, "TEMA"));
			Overlay				= true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			EMA ema1 = EMA(Input, Period);
			EMA ema2 = EMA(ema1, Period);
			Value.Set(3 * ema1[0] - 3 * ema2[0] + EMA(ema2, Period)[0]);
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
