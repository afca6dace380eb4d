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
	/// The Linear Regression is an indicator that 'predicts' the value of a security's price.
	/// </summary>
	[Description("The Linear Regression is an indicator that 'predicts' the value of a security's price.")]
	public class LinReg : Indicator
	{
		#region Variables
		private int period = 14;
		#endregion

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{
			Add(new Plot(Color.Orange, PlotStyle.Line, "LinReg"));
			Overlay				= true;
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			// Until Period bars exist the input passes through unchanged.
			if (CurrentBar < Period - 1)
				Value.Set(Input[0]);
			else
			{
				#region --- Filling request 2008-03-05
				double [] x1 = new double[Period];
				double [] x2 = new double[Period];
				double avgX = 0.0;
				double avgY = 0.0;
				double varX = 0.0;
				double covariance = 0.0;
				double beta = 0.0;
				double alpha = 0.0;
				int currentBar = CurrentBar;

				for(int index = 0; index < Period; index++)
				{
					// x counts bars ago, so 0 is the current bar and alpha is the fitted value
					// there.
					x1[index] = index;
					avgX = avgX + x1[index];
					x2[index] = Input[index];
					avgY = avgY + x2[index];
				}

				avgX = avgX / Period;
				avgY = avgY / Period;

				for(int index = 0; index < Period; index++)
				{
					Debug.Assert (currentBar == CurrentBar);
					x1[index] = x1[index] - avgX;
					x2[index] = x2[index] - avgY;
					varX += x1[index] * x1[index];
					covariance += x1[index] * x2[index];
				}

				// Example: 12, 11, 10 from newest back give avgX 1, avgY 11, covariance -2, varX
				// 2, beta -1 and alpha 12.
				if (Math.Abs(varX) > 0)
				{
					beta = covariance / varX;
					alpha = avgY - beta * avgX;
				}
				else
				{
					alpha = avgY;
					beta = 0;
				}

				Value.Set(alpha);
				#endregion
			}
		}

		#region Properties
		[Description("Numbers of bars used for calculations")]
		[Category("Parameters")]
		public int Period
		{
			get { return period; }
			// At least 2, so the x values differ and varX stays above zero.
			set { period = Math.Max(2, value); }
		}
		#endregion
	}
}
