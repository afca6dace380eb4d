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
	/// The Minimum shows the minimum of the last n bars.
	/// </summary>
	[Description("The Minimum shows the minimum of the last n bars.")]
	public class MIN : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, PlotStyle.Line, "MIN"));
			Overlay				= false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			#region --- Filling request 2008-03-05

			double xMin;
			int currentBar = CurrentBar;

			// Starting from the current value makes a one-bar window return it.
			xMin = Input[0];
			// Running minimum growing one bar back per step, over the bars there are. Example:
			// 5, 3, 4 from newest back give 5, 3, 3.
			for (int index = 0; index < Math.Min(Period, CurrentBar + 1); index++) {
				Debug.Assert (currentBar == CurrentBar);
				if (Input[index] < xMin)
					xMin = Input[index];
			}
			Value.Set(xMin);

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
