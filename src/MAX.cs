#region Using declarations
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The Maximum shows the maximum of the last n bars.
	/// </summary>
	[Description("The Maximum shows the maximum of the last n bars.")]
	public class MAX : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, PlotStyle.Line, "MAX"));
			Overlay				= false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			#region --- Filling request 2008-03-05

			double xMax;
			int currentBar = CurrentBar;

			// Starting from the current value makes a one-bar window return it.
			xMax = Input[0];
			// Running maximum growing one bar back per step, over the bars there are. Example:
			// 5, 7, 6 from newest back give 5, 7, 7.
			for (int index = 0; index < Math.Min(Period, CurrentBar + 1); index++) {
				Debug.Assert (currentBar == CurrentBar);
				if (Input[index] > xMax)
					xMax = Input[index];
			}
			Value.Set(xMax);

			#endregion
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// At least 1, so the loop runs at least once.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
