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
	/// The Weighted Moving Average weights the input of the last n bars linearly, n on the newest bar down to 1 on the oldest.
	/// </summary>
	[Description("The Weighted Moving Average weights the input of the last n bars linearly, n on the newest bar down to 1 on the oldest.")]
	public class WMA : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Red, PlotStyle.Line, "WMA"));
			Overlay				= true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Before Period bars exist, the weights cover the bars there are.
			int count = Math.Min(Period, CurrentBar + 1);
			double sum = 0;
			double weights = 0;
			for (int barsAgo = 0; barsAgo < count; barsAgo++)
			{
				sum += Input[barsAgo] * (Period - barsAgo);
				weights += Period - barsAgo;
			}
			Value.Set(sum / weights);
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
