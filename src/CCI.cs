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
	/// The Commodity Channel Index (CCI) measures how far the typical price lies from its average, in units of 0.015 times its mean deviation.
	/// </summary>
	[Description("The Commodity Channel Index (CCI) measures how far the typical price lies from its average, in units of 0.015 times its mean deviation.")]
	public class CCI : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, PlotStyle.Line, "CCI"));
			Overlay				= false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Before Period bars exist, the bars there are.
			int count = Math.Min(Period, CurrentBar + 1);
			double mean = SMA(TypicalPrice, Period)[0];
			double deviation = 0;
			for (int barsAgo = 0; barsAgo < count; barsAgo++)
				deviation += Math.Abs(TypicalPrice[barsAgo] - mean);
			deviation /= count;
			// A window with no deviation gives 0.
			Value.Set(deviation == 0 ? 0 : (TypicalPrice[0] - mean) / (0.015 * deviation));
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
