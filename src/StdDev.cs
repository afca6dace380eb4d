#region Using declarations
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// Standard Deviation is a statistical measure of volatility. Standard Deviation is typically used as a component of other indicators, rather than as a stand-alone indicator. For example, Bollinger Bands are calculated by adding a security's Standard Deviation to a moving average.
	/// </summary>
	[Description("Standard Deviation is a statistical measure of volatility. Standard Deviation is typically used as a component of other indicators, rather than as a stand-alone indicator. For example, Bollinger Bands are calculated by adding a security's Standard Deviation to a moving average.")]
	public class StdDev : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.FromKnownColor(KnownColor.DarkCyan), PlotStyle.Line, "StdDev"));
			Overlay				= false;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			#region --- Filling request 2008-03-05

			// Need to set an empty Series.
			DataSeries series = new DataSeries(this);
			double sum;
			double avg;
			// Each window divides by its bar count, Period once that many bars exist: a population
			// standard deviation. Example: 1, 2 and 3 give sqrt(2/3) ≈ 0.82.
			double sumDiff = 0.0;
			int currentBar = CurrentBar;
			// Period windows, starting 0 to Period - 1 bars back and each Period bars wide, over
			// the bars there are: no bar before the first is read.
			for (int index = 0; index < Math.Min(Period, CurrentBar + 1); index++)
			{
				int count = Math.Min(Period, CurrentBar + 1 - index);
				sumDiff = 0.0;
				sum = 0.0;
				for (int sumIndex = index; sumIndex < (index + count); sumIndex++)
					sum += Input[sumIndex];

				avg = sum / count;
				for (int sumIndex = index; sumIndex < (index + count); sumIndex++)
					sumDiff += Math.Pow(Input[sumIndex] - avg, 2.0);

				// The bar must not move while the series is filled.
				Debug.Assert (currentBar == CurrentBar);
				series.Set(index, Math.Sqrt(sumDiff / count));
			}
			// series[index] holds the window starting index bars back; the output is the newest.
			Value.Set(series[0]);
			#endregion
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// At least 1, so no average divides by zero.
			set { period = Math.Max(1, value); }
		}
		#endregion
	}
}
