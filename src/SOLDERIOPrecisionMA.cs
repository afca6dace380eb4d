#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Data;
using NinjaTrader.Indicator;
#endregion

namespace NinjaTrader.Indicator
{ 
	/// <summary>
	/// Overlay moving average of a selectable type. It colours turning-point dots and the line by
	/// slope, and plays a sound on a two-bar turn confirmed by tick direction.
	/// </summary>
	[Description("GalveLia Precision Moving Average")]
	public class SOLDERIOPrecisionMA : Indicator
	{
        #region Variables
		private int 				length 				= 13;
		private int 				amafast 			= 2;
		private int 				amaslow 			= 30;

		private BWTPMA_MAType 		matype    			= BWTPMA_MAType.PrecisionMA;

        private bool 				showDots			= true;
		private string 				m_AlertFileName		= "alert3.wav";
		private string 				m_tmpAlertFile		= "alert3.wav";
		
		private DataSeries		MADataSeries = null;
		#endregion
		#region OnStartUp
		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		protected override void Initialize()
		{

			MADataSeries 			= new DataSeries(this);

			Overlay 				= true;
			PriceTypeSupported 		= false;
			PlotsConfigurable		= true;

			Add(new Plot(Color.DodgerBlue,    PlotStyle.Hash, "UpDot"));
				// The plot index must match the order of the Add calls. The Falling and Rising
				// plots get their visible colours here, while their pens are transparent.
				PlotColors[0][0] = Color.DodgerBlue;
			Add(new Plot(Color.Crimson,       PlotStyle.Hash, "DnDot"));
				PlotColors[1][0] = Color.Crimson;
			Add(new Plot(new Pen(Color.Transparent, 1),   PlotStyle.Line, "NeutralPlot"));
				PlotColors[2][0] = Color.Transparent;
			Add(new Plot(new Pen(Color.Transparent, 3),    PlotStyle.Line, "FallingPlot"));
				PlotColors[3][0] = Color.Orange;
			Add(new Plot(new Pen(Color.Transparent, 3),    PlotStyle.Line, "RisingPlot"));
				PlotColors[4][0] = Color.Black;
		}
		#endregion
		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{

			// Default values
			SetPlot(0,0,0,0,0,0);

			// With fewer than length bars, no value is set and the plots stay empty.
			if (CurrentBar < (length -1))
				return;

			//  Skip plot during FIRST TICK of new BAR
			//
			if ( CalculateOnBarClose   == true ) 
			{
				// Repeats the previous value when the primary series is on another bar than this
				// one, on a chart of more than one series.
				if (CurrentBars[0] != CurrentBar)
				{
					MADataSeries.Set (MADataSeries [1]);
					return;
				};
			};

			if ( p1_MAType == BWTPMA_MAType.PrecisionMA
					|| p1_MAType == BWTPMA_MAType.AdaptiveMA
					|| p1_MAType == BWTPMA_MAType.SMA
					|| p1_MAType == BWTPMA_MAType.EMA
					|| p1_MAType == BWTPMA_MAType.DEMA
					|| p1_MAType == BWTPMA_MAType.TEMA
					|| p1_MAType == BWTPMA_MAType.VMA
					|| p1_MAType == BWTPMA_MAType.WilderMA
					|| p1_MAType == BWTPMA_MAType.WMA
					|| p1_MAType == BWTPMA_MAType.HullMA
					|| p1_MAType == BWTPMA_MAType.ZeroLagEMA )
			{ 
					
				//  Precision EMA
				if ( p1_MAType == BWTPMA_MAType.PrecisionMA )
				{
					// The seed bar takes PMA, which returns AvgPrice at this bar.
					if ( CurrentBar == (length -1) )
					{
						MADataSeries.Set(PMA(p2_Length) );
					}
					else 
					{
						// Step = (Close - previous MA) / length, truncated to a whole number and
						// nudged 0.001 away from zero. For example, 2.7 becomes 2.001 and -0.4
						// becomes -0.001.
						double temp = (Close[0] - MADataSeries[1]) / length;
						temp = (temp < 0) ? (int) temp - .001 : (int) temp + .001; 

						// After the nudge, temp is neither zero nor whole, so this block is not
						// entered. Each bar therefore moves by the truncated whole step plus or
						// minus 0.001.
						if ( temp == 0 || (int)temp == temp)
						{
							if (temp < 0)
								temp = -.99;
							else
								temp = .99;
						}

						MADataSeries.Set(MADataSeries[1] + temp);
						
					};
				}
				else
					
					//  Adaptive EMA
					if ( p1_MAType == BWTPMA_MAType.AdaptiveMA )
					{
						MADataSeries.Set(AMA(p2_Length, p3_AMAFast, p4_AMASlow));
					}
					else
						//  SMA - Simple MA
						if ( p1_MAType == BWTPMA_MAType.SMA )
						{
							MADataSeries.Set(SMA(length).Value[0]);
						}
						else
							//  DEMA - Dual Exponential MA: Exponential Average helps to reduce the lag of EMA
							if ( p1_MAType == BWTPMA_MAType.DEMA )
							{
								MADataSeries.Set(DEMA(length)[0]);
							}
							else
								//  HMA - Hull MA
								if ( p1_MAType == BWTPMA_MAType.HullMA )
								{
									MADataSeries.Set(HMA(length).Value[0]);
								}
								else
									//  EMA - Standard MA
									if ( p1_MAType == BWTPMA_MAType.EMA )
									{
										MADataSeries.Set(EMA(length).Value[0]);
									}
									else
										//  TEMA - Triple Exponential Moving Average: Triple EMA yields a less laggy moving average
										if ( p1_MAType == BWTPMA_MAType.TEMA )
										{
											MADataSeries.Set(TEMA(length)[0]);
										}
										else
											//  VMA - Volatility Adjusted Moving Average
											if ( p1_MAType == BWTPMA_MAType.VMA )
											{
												MADataSeries.Set(VariableMA(length));
											}
											else
												//  WilderMA - Welles Wilder Smoothing Method of MA Calculation
												if ( p1_MAType == BWTPMA_MAType.WilderMA )
												{
													// Wilder's smoothing weighs the newest bar by
													// 1 / length, as an EMA of 2 * length - 1 does.
													MADataSeries.Set(EMA(2 * length - 1).Value[0]);
												}
												else
													//  WMA - Linear Weighted Moving Average: current period values are weighted more than prior period values.
													if ( p1_MAType == BWTPMA_MAType.WMA )
													{
														MADataSeries.Set(WMA(length).Value[0]);
													}
													else
														//  ZeroLag Moving Average - Zero Lag Exponential
														if ( p1_MAType == BWTPMA_MAType.ZeroLagEMA )
														{				
															if (CurrentBar == (length - 1))
															{
																MADataSeries.Set(AvgPrice());
															}
															else
															{
																double EMAtmp 				= EMA(length).Value[0];
																// Zero-lag formula: EMA + (1 + n/2) * (Close - EMA)
																// - (n/2) * (Close - EMA n/2 bars back). With
																// integer division, n = 13 reads EMA[6].
																MADataSeries.Set(EMAtmp + ((1.0 + length/2.0) * (Close[0] - EMAtmp) - (length/2.0) * (Close[0] - EMA(length).Value[length/2])));
															};
														}

			}
			else
				//  TEMA - Triple Exponential Moving Average: Triple EMA yields a less laggy moving average.
			{
				// Any value of the enum not listed above falls back to TEMA.
				MADataSeries.Set(TEMA(length)[0]);
			};
									
			//
			//   Colored Dot
			//
			if ( showDots == true  )
			{
				if ( MADataSeries.Get(0) > MADataSeries.Get(1) )
				{ 	
					UpDot.Set(MADataSeries.Get(0));
					SetDefaultPlot(PlotColors[0][0], UpDot.Get(0), 	DnDot.Get(0));
				
				}
				
				if ( MADataSeries.Get(0) < MADataSeries.Get(1) )
				{ 	
					DnDot.Set(MADataSeries.Get(0));
					SetDefaultPlot(PlotColors[1][0], UpDot.Get(0), 	DnDot.Get(0));
				
				}
			};
			
			//
			//   PLOTS
			//
			
			if 		(MADataSeries.Get(0) > MADataSeries.Get(1))	
			{
				RisingPlot.Set(MADataSeries.Get(0));
				{ 	SetDefaultPlot(PlotColors[4][0], FallingPlot.Get(0), RisingPlot.Get(0)); }
			}
			else 	if (MADataSeries.Get(0) < MADataSeries.Get(1))	
			{  	
				FallingPlot.Set(MADataSeries.Get(0));
				{	SetDefaultPlot(PlotColors[3][0], FallingPlot.Get(0), RisingPlot.Get(0)); }
			}
			else 
			{ 	
				NeutralPlot.Set(MADataSeries.Get(0));
				{	SetDefaultPlot(PlotColors[2][0], FallingPlot.Get(0), RisingPlot.Get(0)); }
			};
			
	
  #region ALERTS
		//
		//   ALERTS
		//
			if ((p6_AlertFileName != "Off" & p6_AlertFileName != null) & ((CurrentBar > CurrentBars[0]) || (FirstTickOfBar)))
			{
				
				// The alert needs a rise over both of the last two bars, together with more up
				// ticks than down ticks on the bar.
				if ( MADataSeries.Get(0) > MADataSeries.Get(1) && MADataSeries.Get(0) > MADataSeries.Get(2) ) 
				{ 
					if ( UpTicks[0] > DownTicks[0] ) 
					{
						PlaySound(p6_AlertFileName); 
					};
				}
				else if ( MADataSeries.Get(0) < MADataSeries.Get(1) && MADataSeries.Get(0) < MADataSeries.Get(2) )
				{ 	
					if ( DownTicks[0] > UpTicks[0] ) 
					{
						PlaySound(p6_AlertFileName);
					};
					 
				}; 
			};
  #endregion
            }


		#region PrecisionMA
        /// <summary> 
        /// Return a Precision MovingAverage of the input series of length iPeriod. 
        /// </summary> 
        /// 
        /// <param name="iPeriod"> The iPeriod period. </param> 
        public double PMA(int iPeriod)
        {
            // If there are not enough bars to calculate the indicator
            // then return. We need 'n' bars to return a 'n' period MA.
            if (CurrentBar < (length -1))
                return 0;
					
				
					// Set to the first Value of the adjusted series
					if ( CurrentBar == (length -1) )
					{
						return (AvgPrice());
					}
					else 
					{
						double temp = (Close[0] - MADataSeries[1]) / length;
						temp = (temp < 0) ? (int) temp - .001 : (int) temp + .001; 

						return MADataSeries[1] + temp;			
												
					}
        }
		
		#endregion

		#region VariableMA
        /// <summary> 
        /// Return a Volatility Adjusted MovingAverage of Close of length iPeriod: an EMA whose
        /// factor is scaled by the short over the long volatility (StdDev over iPeriod and
        /// 2 * iPeriod bars), so it follows price faster when it moves more than usual.
        /// </summary> 
        /// 
        /// <param name="iPeriod"> The iPeriod period. </param> 
        public double VariableMA(int iPeriod)
        {
            // The first bar starts from AvgPrice, as PMA does.
            if ( CurrentBar == (length -1) )
                return AvgPrice();

            double longDev = StdDev(Close, 2 * iPeriod)[0];
            double ratio = longDev > 0 ? StdDev(Close, iPeriod)[0] / longDev : 1;
            double alpha = Math.Min(1, ratio * 2.0 / (1 + iPeriod));

            return MADataSeries[1] + alpha * (Close[0] - MADataSeries[1]);
        }
		#endregion

        #region AMA
        /// <summary> 
        /// Return a Adaptive MovingAverage of the input series of length iPeriod. 
        /// </summary> 
        /// 
        /// <param name="iPeriod">  The period. 		length		</param> 
        /// <param name="iFast">    The Fast Period 	amafast 	</param> 
        /// <param name="iSlow">    The Slow Period		amaslow		</param> 
        public double AMA(int iPeriod, int iFast, int iSlow)
        {
            // Until iPeriod bars are there to look back on, the seed bar starts from AvgPrice, as
            // PMA does.
            if (CurrentBar < iPeriod)
                return AvgPrice();

            // The EMA factors of the fast and of the slow period.
            double fastAlpha = 2.0 / (iFast + 1);

            double slowAlpha = 2.0 / (iSlow + 1);

            // The efficiency ratio: the net change over iPeriod bars against the sum of the
            // bar-to-bar changes, 1 on a straight run and near 0 where price only churns.
            Momentum netChange = Momentum(Close, iPeriod);

            double changeSum = 0;
            for (int i = 0; i < iPeriod; i++)
                changeSum += Math.Abs(Close[i] - Close[i + 1]);

            double efficiency = changeSum > 0 ? Math.Abs(netChange[0]) / changeSum : 0;

            // The factor moves from the slow one to the fast one with the ratio, squared.
            double adaptiveAlpha = Math.Pow(efficiency * (fastAlpha - slowAlpha) + slowAlpha, 2);

            return MADataSeries[1] + adaptiveAlpha * (Close[0] - MADataSeries[1]);
        }

        #endregion


        #region Plot Series Set Objects

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries RisingPlot
        {
            get { return Values[4]; }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries FallingPlot
        {
            get { return Values[3]; }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries NeutralPlot
        {
            get { return Values[2]; }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries DnDot
        {
            get { return Values[1]; }
        }

        [Browsable(false)]
        [XmlIgnore()]
        public DataSeries UpDot
        {
            get { return Values[0]; }
        }
		#endregion

		#region Properties

		[Description("SOLDERIO Moving Average Type")]
		[Category("Parameters")]
		public BWTPMA_MAType p1_MAType
		{
			get	{ return matype;  	}
			set	{ matype = value; 	}
		}
		[Description("Average Length")]
		[Category("Parameters")]
		public int p2_Length
		{
			get	{  return length;  	}
			set	{ length = value; 	}
		}
		
		[Description("Adaptive Moving Average (AMA) Fast Period")]
		[Category("Parameters")]
		public int p3_AMAFast
		{
			get	{ 	return amafast;  	}
			set	{ 	amafast = value; 	}
		}
		[Description("Adaptive Moving Average (AMA) Slow Period")]
		[Category("Parameters")]
		public int p4_AMASlow
		{
			get	{ 	return amaslow;  	}
			set	{ 	amaslow = value; 	}
		}
		
		[Description("Display dot at turning point")]
		[Category("Parameters")]
		public bool p5_ShowDots
		{
			get	{	return showDots;  }
			set	{	showDots = value; }
		}

		[Description("Full name of the sound file used for Alert")]
		[Category("Parameters")]
		public string p6_AlertFileName
		{
			get	{ return m_AlertFileName;  }
			set	{ m_AlertFileName = value; m_tmpAlertFile = value; }
		}
		#endregion
	}
}
