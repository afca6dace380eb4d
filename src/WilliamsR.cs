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
	/// The Williams %R is a momentum indicator that is designed to identify overbought and oversold areas in a nontrending market.
	/// </summary>
	[Description("The Williams %R is a momentum indicator that is designed to identify overbought and oversold areas in a nontrending market.")]
	public class WilliamsR : Indicator
	{
		#region Variables
		private int	period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			// Recomputed on every tick, not only at bar close.
			CalculateOnBarClose	= false;
			Add(new Plot(Color.FromKnownColor(KnownColor.Magenta), PlotStyle.Line, "WilliamsR"));
			// Reference lines sit on the -100 to 0 scale.
			Add(new Line(Color.Tomato, -20, "Overbought"));
			Add(new Line(Color.FromKnownColor(KnownColor.DodgerBlue),-80, "Oversold"));
			Add(new Line(Color.FromKnownColor(KnownColor.DarkViolet), -50, "Middle Line"));
			PriceTypeSupported = false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// The first Period bars output 0.
			if(CurrentBar < Period)
			{
				Value.Set(0);
				return;
			}	
			
			double high = MAX(High,Period)[0];
			double low = MIN(Low,Period)[0];
			
			// 0 when the close is at the highest high, -100 at the lowest low. Example: high 110,
			// low 100 and close 104 give -60. A flat window, where the highest high is the lowest
			// low, keeps the previous value.
			Value.Set(high == low ? Value[1] : (high - Close[0]) / (high - low) * -100);
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// At least 1, so the lookback covers the current bar.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
