#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
#endregion

namespace NinjaTrader.Indicator
{ 
	/// <summary>
	/// Plots a weighted-smoothed Williams %R, on a scale of -100 to 0, as the Neutral line, with
	/// optional stochastic series.
	/// </summary>
	[Description("Plots Williams %R and Stochastics")]
	public class SOLDERIOPercentRStoch : Indicator
	{
		#region Variables
		private int 				length 				= 21; 
		private int 				smooth				=  3;
		private int 				stochLen  			= 13;
		private int 				OverSold  			= -80;
		private int 				OverBought			= -20;
		private int 				MidLine				= -50;
		private bool				ShowStoch 			= false;
		private string 				m_AlertFileName			= "alert1.wav";
		private string 				m_tmpAlertFile			= "alert1.wav";

		private DataSeries			RDataSeries			= null;
		private DataSeries			myLowSeries			= null;	
		private DataSeries			myHighSeries		= null;	
		private DataSeries			RatioDataSeries		= null;	
		private DataSeries			PctRSeries			= null;
		private DataSeries			PctKDataSeries		= null;					
		private DataSeries			DRatioDataSeries	= null;					
		private DataSeries			DPctKDataSeries		= null;
		private DataSeries			StochValSeries		= null;					
		#endregion

		#region OnStartUp
		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{

			RDataSeries 			= new DataSeries(this);
			myLowSeries 			= new DataSeries(this);
			myHighSeries 			= new DataSeries(this);
			RatioDataSeries 		= new DataSeries(this);
			PctRSeries 				= new DataSeries(this);
			PctKDataSeries 			= new DataSeries(this);
			DRatioDataSeries 		= new DataSeries(this);
			DPctKDataSeries 		= new DataSeries(this);
			StochValSeries 			= new DataSeries(this);

			OverSold 				= -80;
			OverBought				= -20;
			MidLine					= -50;

			Overlay 				= false;
			PriceTypeSupported 		= false;
			PlotsConfigurable		= true;
			
			//  ABOVE series
			Add(new Plot(Color.Transparent,   PlotStyle.Bar,  "Above"));
					// The per-bar colour is set right after each Add, so the plot index has to
					// match the order of the Add calls.
					PlotColors[0][0] = Color.Transparent;
			//  NEUTRAL series
			Add(new Plot(Color.DodgerBlue,    PlotStyle.Line, "Neutral"));
					PlotColors[1][0] = Color.DodgerBlue;
			//  BELOW series
			Add(new Plot(Color.Transparent,   PlotStyle.Bar,  "Below"));
					PlotColors[2][0] = Color.Transparent;
			//  Stoch plot series
			Add(new Plot(Color.Transparent,   PlotStyle.Hash, "Stoch"));
					PlotColors[3][0] = Color.Transparent;
			//  TICK series
			Add(new Line(Color.NavajoWhite,     0, "TICK"));
			//  ALERTS series
			Add(new Plot(Color.Transparent,   PlotStyle.Dot, "OverSold" ));
			Add(new Plot(Color.Transparent,   PlotStyle.Dot, "OverBought" ));
			//  MID LINE series
			Add(new Line(Color.Transparent,     0, "MidLine" ));

		}
		#endregion
		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			double	HighestH		 = 0;
			double	LowestL		 = 0;
			double	StochValue	 = 0;


			// Default values
			SetPlot(0,0,0,0,0,0);
			
			// Output is zeroed while fewer than length bars exist. The %R calculation below
			// already starts one bar earlier, at length - 1.
			if (CurrentBar < length)
			{
				this.Above.Set(0);
				this.Neutral.Set(0);
				this.Below.Set(0);
				this.Stoch.Set(0);
				this.OscAlertDn.Set(0);
				this.OscAlertUp.Set(0);
				this.PctKDataSeries.Set(0);

			};

			if (CurrentBar >= (length -1))
			{

                // The window is length bars, 21 by default.
                HighestH = HHighest(High, length);

                LowestL = LLowest(Low, length);

				// This gives 0 when the close is at the highest high and -100 at the lowest low. A
				// flat window, where HighestH == LowestL, keeps the previous value.
				RDataSeries.Set(HighestH == LowestL ? RDataSeries[1] : (( HighestH - Close[0]) / (HighestH-LowestL)) *-100);

                PctRSeries.Set(WMA(RDataSeries, smooth)[0]);
                Neutral.Set(PctRSeries[0]);

				// The stochastic part waits for both look-backs: (13 - 1) + (21 - 1) = 32 bars by
				// default.
				if (CurrentBar >= ((stochLen-1) +(length-1)))
				{
					int j = 0;
					
					// Both extremes here are taken over the %R series with the smooth period.
					HighestH = HHighest(PctRSeries, smooth);

					LowestL = LLowest(PctRSeries, smooth);

					// A flat %R window keeps the previous value.
					StochValue = HighestH == LowestL ? StochValSeries[1] : (((PctRSeries[0] - LowestL) / (HighestH - LowestL)) *100);
					
					PctKDataSeries.Set(WMA(TypicalPrice, 3)[0]);

					DPctKDataSeries.Set(DStoch(stochLen));

					StochValSeries.Set(StochValue);
					if (ShowStoch)
						Stoch.Set(StochValue);

					switch (this.BarsPeriod.Id)
					{
						
					    case PeriodType.Minute:
		
							// On minute bars this runs only when the bar number is a multiple of
							// the period value.
							if ((CurrentBar % this.BarsPeriod.Value) == 0)
							{

								SetDefaultPlot(PlotColors[3][0], OscAlertUp.Get(1), OscAlertDn.Get(1));

							};

							break;
		
						case PeriodType.Day:
						case PeriodType.Second:
						case PeriodType.Tick:
						case PeriodType.Week:
						case PeriodType.Volume:
						case PeriodType.Range:

							j = (CurrentBar - Bars.FirstBarIndex);
	
						   // On the other bar types it runs on bars whose previous bar's minute is
						   // 1, 31 or 59, and on the first loaded bar.
						   if ( 
								(Bars.GetTime(CurrentBar-1).Minute == 01) 
								|| (Bars.GetTime(CurrentBar-1).Minute == 31)
								|| (Bars.GetTime(CurrentBar-1).Minute == 59) 
								|| (j == 0) 
							)
							{

								SetDefaultPlot(PlotColors[3][0], OscAlertUp.Get(1), OscAlertDn.Get(1));

							}
							break;						
					};
				};
			}

		}
		#region PercentR DStoch
		/// <summary> 
		/// Return a weighted 4 period moving average of the input series of length DStLen. 
		/// </summary> 
		/// 
		/// <param name="DStLen"> The DStLen period. </param> 
		public double DStoch(int DStLen)
		{
			// If there are not enough bars to calculate the indicator
			// then return. We need 'n' bars to return a 'n' period WMA.
			if (CurrentBar < DStLen)
				return 0;
			
			// Weights 1, 2, 3 and 4 on the last four bars of %K sum to 10.
			double DValueW 		= (1.0 *PctKDataSeries.Get(0) + 2.0 *PctKDataSeries.Get(1) + 3.0 *PctKDataSeries.Get(2) + 4.0 *PctKDataSeries.Get(3)) / 10.0;
			return DValueW;
		}
		#endregion
		#region HHighest
		/// <summary> 
		/// Highest ( PriceSeries, Length ) 
		/// 
		/// Highest N bars 
		/// </summary> 
		/// <param name="PriceSeries"> The PriceSeries period. </param> 
		/// <param name="Length"> The Length period. </param> 
		public double HHighest(DataSeries PriceSeries, int Length)
		{
			// If there are not enough bars to calculate the indicator
			// then return. We need 'n' bars to return a 'n' period High.
			if (CurrentBar < Length - 1)
				return 0;

			// myHighSeries ends up holding the running maximum for this bar. The loop overwrites
			// the same slot.
			myHighSeries.Set(0);

			double maximum 	= PriceSeries[0];
			
			for (int i = 0; i <= Length -1; i++)
			{
				maximum = Math.Max(maximum, PriceSeries[i]);

				myHighSeries.Set(maximum);
			}
			
			return maximum;
		}
		#endregion
		#region LLowest
		/// <summary> 
		/// Lowest ( PriceSeries, Length ) 
		/// 
		/// Lowest N bars 
		/// </summary> 
		/// <param name="PriceSeries"> The PriceSeries period. </param> 
		/// <param name="Length"> The Length period. </param> 
		public double LLowest(DataSeries PriceSeries, int Length)
		{
			// If there are not enough bars to calculate the indicator
			// then return. We need 'n' bars to return a 'n' period Low.
			if (CurrentBar < Length - 1)
				return 0;

			myLowSeries.Set(0);

			double minimum 	= PriceSeries[0];
		
			for (int i = 0; i <= Length  -1; i++)
			{
				minimum = Math.Min(minimum, PriceSeries[i]);

				myLowSeries.Set(minimum);
			}
			
			return minimum;
		}
		#endregion

		#region Properties

		/// <summary>
		/// 
		/// Period of Williams%R Study 
		/// 
		/// </summary>
		[Description("Sampling period")]
		[Category("Parameters")]
		[Gui.Design.DisplayNameAttribute("%R Length")]
		public int Length
		{
			get	{ return length;  }
			set	{ length = value; }
		}
		
		/// <summary>
		/// 
		/// Period of WMA Smoothing 
		/// 
		/// </summary>
		[Description("Weighted Moving Average period")]
		[Category("Parameters")]
		[Gui.Design.DisplayNameAttribute("Smoothing Length")]
		public int Smooth
		{
			get	{ return smooth;  }
			set	{ smooth = value; }
		}

		/// <summary>
		/// 
		/// Period of Stochastic Length  
		/// 
		/// </summary>
		[Description("Stochastic Period")]
		[Category("Parameters")]
		[Gui.Design.DisplayNameAttribute("Stochastic Length")]
		public int StochLen
		{
			get	{ return stochLen;  }
			set	{ stochLen = value; }
		}
		

		/// <summary>
		/// 
		/// Full name of the sound file used for Alert 
		/// 
		/// </summary>
		[Description("Full name of the sound file used for Alert")]
		[Gui.Design.DisplayNameAttribute("Alert File Name")]
		[Category("Display")]
		public string AlertFileName
		{
			get	{ return m_AlertFileName;  }
			set	{ m_AlertFileName = value; m_tmpAlertFile = value; }
		}

		#region Plot PercentR
		/// <summary>
		/// 
		/// Above 
		/// 
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Above
		{
			get { return Values[0]; }
		}

		/// <summary>
		/// 
		/// Neutral 
		/// 
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Neutral
		{
			get { return Values[1]; }
		}

		/// <summary>
		/// 
		/// Below 
		/// 
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Below
		{
			get { return Values[2]; }
		}

		/// <summary>
		/// 
		/// Stoch 
		/// 
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Stoch
		{
			get { return Values[3]; }
		}

		/// <summary>
		/// 
		/// OscAlertDn 
		/// 
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries OscAlertDn
		{
			get { return Values[5]; }
		}

		/// <summary>
		/// 
		/// OscAlertUp 
		/// 
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries OscAlertUp
		{
			get { return Values[4]; }
		}
		#endregion

		
		#region Plot Stochastic
		[Description("When false, will exclude the indicator plot on the chart")]
		[Gui.Design.DisplayNameAttribute("Show Stochastics")]
		[Category("Display")]
		public bool pShowStoch
		{
			get	{ return ShowStoch;  }
			set	{ ShowStoch = value; }
		}
		#endregion

		#endregion
	}
}
