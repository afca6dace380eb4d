/*
 * Draws stop dots and breakout lines on the price panel. The dots and lines come from an upper
 * band (HiAvg) and a lower band (LoAvg), built from highs and lows taken every other bar in a
 * window reaching 2 * RqD - 1 bars back. OnBarUpdate works in a fixed order: upper band, rounded
 * breakout levels and the two lines, BuyStop, lower band, SellStop, then plot colours. ShifterB
 * and LValH carry over from the upper half into the lower half. Until 2 * RqD bars exist, the
 * bands only copy the bar's high and low. The properties read the plots by their index in the Add
 * order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Indicator;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator 
{ 
	[Description("SOLDERIO Parabolic")]
	[Gui.Design.DisplayNameAttribute("SOLDERIO Parabolic")]
	public class SOLDERIOParabolic : Indicator
	{
		/// <summary>
		/// Bars-since-exit threshold. While BarsSinceExit(0) is at most this value (0 by default),
		/// the lines follow the breakout levels and each plot is coloured by its own sign. Above
		/// it, the lines park on a breakout and the colours follow the stops.
		/// </summary>
		private int 		pDisplace 				= 0;
		/// <summary>
		/// Divides Sens to give RqD and adds pSensitivity * 0.01 to both band factors. The default
		/// of 2 gives RqD 25 and 0.02.
		/// </summary>
		private double 		pSensitivity 			= 2;						
		private bool 		pShowDots 				= true;
		private bool 		pShowLines 				= true;

		/// <summary>
		/// Numerator of RqD. Initialize sets it to 50 again.
		/// </summary>
		private int 		Sens					= 50;						

		/// <summary>
		/// Upper band, one value per bar. The band code reads it at [1] as the previous bar's band.
		/// </summary>
		private DataSeries 	HiAvg;
		private DataSeries 	LoAvg;

		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded.
		/// </summary>
		
#region Methods

		
		protected override void Initialize()
		{
			// Internal series kept in step with the indicator's bars but not plotted.
			HiAvg        				= new DataSeries(this);
			LoAvg        				= new DataSeries(this);
			
			// OnBarUpdate runs once per closed bar, so HiAvg[1], LoAvg[1] and the stops at [1] are
			// always the previous completed bar.
			CalculateOnBarClose 		= true;
			
			//BuyStop
			Add(new Plot(Color.Blue, PlotStyle.Dot, "BuyStop"));
			//SellStop
			Add(new Plot(Color.Blue, PlotStyle.Dot, "SellStop"));
			//BuyLine
			Add(new Plot(Color.Yellow, PlotStyle.Line, "BuyLine"));			
			//SellLine
			Add(new Plot(Color.Red, PlotStyle.Line, "SellLine"));

			PlotsConfigurable 			= true;
			Overlay 					= true;

			// Keeps RqD at 50 / pSensitivity whatever the field held before.
			Sens 						= 50;
			
		}

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>

		protected override void OnBarUpdate()
		{
			
			// The cast truncates: 50 / 3 = 16.67 gives 16. Reads reach back 2 * RqD - 1 bars,
			// which is why the warm-up below waits 2 * RqD bars.
			int RqD 					= (int)(Sens / pSensitivity);
			bool ShowUp;
			double HValH;
			double LValH;
			double HighLevelB;
			double LowLevelB;
			bool HighBreaking;
			bool LowBreaking;
			
			// Seeding the bands with the bar's high and low gives HiAvg[1] and LoAvg[1] a value on
			// the first band bar. No plot value is set during these bars.
			if(CurrentBar < (2 * RqD))
			{
				HiAvg.Set(High[0]);			
				LoAvg.Set(Low[0]);			
			}
			else
			{
				//    Parabolic Band Code (UPPER)
				
				int i 					= 0;
				int j 					= 0;
				double ShifterB 		= 0;
				double sensitivityAlpha	= 0;
				double AlphaUp 			= 0;
				double AlphaDn 			= 0;
				double alphaStep		= 0;
				// Starts from the oldest bar of the window, High[2 * RqD - 1].
				double HValB 			= High[((RqD +RqD) -1)];
				double bandStep			= 0;

				// i runs -RqD, -RqD + 2, … while negative. With RqD 25 that is 13 passes, over
				// High[24], High[26] … High[48].
				i 						= (-RqD);
				while(i < 0)
				{
					ShifterB 			= 0.001 + ShifterB;
					// ShifterB gains 0.002 instead of 0.001 on a pass where the running high has
					// risen no more above the oldest high than the previous bar's SMA(21) stands
					// above its SMA(55).
					if((HValB - High[((RqD +RqD) -1)]) <= (SMA(21)[1] - SMA(55)[1]))
						ShifterB 		= 0.001 + ShifterB;
					
					HValB 				= Math.Max(HValB, High[((RqD +RqD) -1)+i]);

					i 					= i + 2;
				}
				
				// When the current low is under the close RqD bars back, the middle bar's high
				// joins the maximum.
				if(Low[0] < Close[RqD]) 
					HValB 				= Math.Max(HValB, High[RqD]);

				// True when the current high clears every sampled high.
				ShowUp 					= High[0] > HValB;

				i 						= (-RqD);
				while(i < 0)
				{
					// i is negative, so this adds 0.002 * |i|. With RqD 25 the |i| values 25, 23 …
					// 1 sum to 169, adding 0.338.
					if(ShowUp)
						ShifterB 		= ShifterB - 0.002 * i;

					i 					= i + 2;
				}

				// Worked: pSensitivity 2 and ShifterB 0.013 (13 single steps) give 0.002 + 0.02 +
				// 0.013 = 0.035. AlphaUp is then 0.037.
				sensitivityAlpha		= 0.002 + pSensitivity * 0.01 + ShifterB;
				AlphaUp					= 0.002 + sensitivityAlpha;
				AlphaDn					= sensitivityAlpha;

				// i counts from RqD - 1 down by 2 to 0 or 1, so High[2 * RqD - 1 - i] walks from
				// the middle of the window toward its oldest bar.
				i 						= RqD -1;
				while (i > -1)
				{
					alphaStep 			= AlphaUp * i / RqD;
					if(High[((RqD +RqD) -1)-i] >= HiAvg[1] - (alphaStep) / 2)
						alphaStep		= alphaStep / 2;
					
					j 					= -i;
					while (j < 0)
					{
						alphaStep 		= AlphaUp * j / RqD;
						if(High[((RqD +RqD) -1)+j] >= HiAvg[1] - (alphaStep) / 2)
							alphaStep	= alphaStep / 2;
						
						// Scaled by half the distance between the sampled high HValB and the bar
						// at i.
						bandStep		= alphaStep * Math.Abs(HValB - High[((RqD +RqD) -1)-i]) / 2;
						if(High[((RqD +RqD) -1)-i] + bandStep - HiAvg[1] > 0)
						{
							if(ShowUp)
								alphaStep = bandStep;
							else
								alphaStep = 0;
							
							if(High[((RqD +RqD) -1)-i] + alphaStep > HiAvg[1] )
							{
								if(j == 0)
									HiAvg.Set(High[((RqD +RqD) -1)-i] + alphaStep);
								
								if(j > 0)
									HiAvg.Set(High[((RqD +RqD) -1)] + alphaStep);
							}
						}

						j 				= j + 2;
					}
					i 					= i - 2; 
				}

				// Holds the band at least at the middle bar's high under the same low-below-close
				// test used for HValB.
				if(Low[0] < Close[RqD]) 
					HiAvg.Set(Math.Max(HiAvg[0], High[RqD]));
				
				// Restarts the band just above the current high when the previous band sits above
				// it, or when the band is 0. With AlphaDn 0.035 that is 0.0175 above High[0].
				if(HiAvg[1] > High[0] || HiAvg[0] == 0)
					HiAvg.Set(High[0] + AlphaDn / 2);

				#region First section of OHL definition
				// The same sampled highest high as HValB, computed again for the breakout levels.
				HValH 					= High[((RqD +RqD) -1)];
				i 						= (-RqD);
				while(i < 0)
				{
					HValH 				= Math.Max(HValH, High[((RqD +RqD) -1)+i]);

					i 					= i + 2;
				}
				if(Low[0] < Close[RqD]) 
					HValH 				= Math.Max(HValH, High[RqD]);

				ShowUp 					= High[0] > HValH;

				// Lowest of the sampled lows. The middle bar's low joins only when the close is
				// above the close RqD bars back.
				LValH 					= Low[((RqD +RqD) -1)];
				i 						= (-RqD);
				while(i < 0)
				{
					LValH 				= Math.Min(LValH, Low[((RqD +RqD) -1)+i]);

					i 					= i + 2;
				}
				if(Close[0] > Close[RqD]) 
					LValH 				= Math.Min(LValH, Low[RqD]);

				// Rounded so that the >= and <= tests against bar prices compare at instrument
				// precision.
				HighLevelB 				= Math.Round(HValH,Core.Globals.MaxDecimals);
				LowLevelB 				= Math.Round(LValH,Core.Globals.MaxDecimals);
				
				HighBreaking 			= (High[0] >= HighLevelB);
				LowBreaking 			= (Low[0]  <= LowLevelB);

				if (BarsSinceExit(0) <= pDisplace)
				{
					try
					{
						// On an unchanged high the line parks at double.MaxValue or 0, chosen by
						// the sign of BuyLine[0] as read before this bar's Set.
						if (High[0] == High[1])
						{
							if (BuyLine[0] > 0) 
							{
								BuyLine.Set(double.MaxValue);
							}
							else
							{
								BuyLine.Set(0);
							}
						}
						else
						{
							// A break above sets the line at the high level. Otherwise a break
							// below sets it at the low level.
							if (High[0] >= HighLevelB)
							{
								BuyLine.Set(HighLevelB);
							}
							else
							{
								if (Low[0] <= LowLevelB)
								{
									BuyLine.Set(LowLevelB);
								}
								else
								{
									if(BuyLine[0] > 0) 
                                        BuyLine.Set(double.MaxValue);
                                    else
                                        BuyLine.Set(0);
								}
							}
						}
					}
					catch (Exception)
					{
						// Any exception in the block above leaves the line at 0 for this bar.
						BuyLine.Set(0);
					};
					
					try
					{
						if (Low[0] == Low[1])
						{
							if (SellLine[0] > 0) 
							{
								SellLine.Set(double.MaxValue);
							}
							else
							{
								SellLine.Set(0);
							}
						}
						else
						{
							if (High[0] >= HighLevelB)
							{
								SellLine.Set(HighLevelB);
							}
							else
							{
								if (Low[0] <= LowLevelB)
								{
									SellLine.Set(LowLevelB);
								}
								else
								{
									if(SellLine[0] > 0) 
                                        SellLine.Set(double.MaxValue);
                                    else
                                        SellLine.Set(0);
								}
							}
						}
					}
					catch (Exception)
					{
						SellLine.Set(0);
					};
				}
				else
				{
					try
					{
						// Past the displace window the line parks while the high is breaking and
						// otherwise draws at HighLevelB.
						if (HighBreaking)
						{
							if(BuyLine[0] > 0) 
                                BuyLine.Set(double.MaxValue);
                            else
                                BuyLine.Set(0);
						}
						else
						{
							BuyLine.Set(HighLevelB);
						}
					}
					catch (Exception)
					{
						BuyLine.Set(0);
					};
					
					try
					{
						if (LowBreaking)
						{
							if(SellLine[0] > 0) 
                                SellLine.Set(double.MaxValue);
                            else
                                SellLine.Set(0);
						}
						else
						{
							SellLine.Set(LowLevelB);
						}
					}
					catch (Exception)
					{
						SellLine.Set(0);
					};
				}

				#endregion

				// Trails upward: previous stop 100.5 with low 101.2 gives 101.2, and with low
				// 100.1 it stays 100.5. The test is on HiAvg, not on BuyStop.
				if(HiAvg[0] > 0) 
				{
					BuyStop.Set(Math.Max(Low[0],BuyStop[1]));
				}
				else
                {
                    // Otherwise the stop moves one tick down: below the low on the exit bar, below
                    // the previous stop after it.
                    if(BarsSinceExit(0) == 0)
					    BuyStop.Set(Low[0] - TickSize);
                    else
                        BuyStop.Set(BuyStop[1] - TickSize);
                }

				//  Parabolic Band Code (LOWER)	
				
				i 						= (-RqD);
				// ShifterB is not reset, and LValH comes from the breakout section, so both keep
				// their values from above.
				while(i < 0)
				{
					ShifterB 			= 0.001 + ShifterB;
					// The extra 0.001 comes when the sampled high minus the running low is larger
					// than the SMA(21) - SMA(55) gap.
					if((High[((RqD +RqD) -1)+i] - LValH) > (SMA(21)[1] - SMA(55)[1]))
						ShifterB 		= 0.001 + ShifterB;

					LValH 				= Math.Min(LValH, Low[((RqD +RqD) -1)+i]);

					i 					= i + 2;
				}

				if(Close[0] > Close[RqD]) 
					LValH 				= Math.Min(LValH, Low[RqD]);

				// Here ShowUp means the current low is under every sampled low.
				ShowUp 					= Low[0] < LValH;

				i 						= (-RqD);
				while(i < 0)
				{
					if(ShowUp)
					{
						ShifterB 		= ShifterB - 0.002 * i;
						if(ShifterB < 0)
							ShifterB 	= 0;
					}

					i 					= i + 2;
				}

				// Both factors end equal here: 0.004 + pSensitivity * 0.01 + ShifterB.
				sensitivityAlpha		= 0.002 + pSensitivity * 0.01 + ShifterB;
				AlphaDn					= 0.002 + sensitivityAlpha;
				AlphaUp					= 0.002 + sensitivityAlpha;

				bandStep				= 0;

				i 						= RqD -1;
				while (i > -1)
				{
					alphaStep 			= AlphaDn * i / RqD;
					if(Low[((RqD +RqD) -1)-i] <= LoAvg[1] + alphaStep / 2)
						alphaStep		= alphaStep / 2;
					
					j 					= -i;
					while (j < 0)
					{
						alphaStep 		= AlphaDn * j / RqD;
						if(Low[((RqD +RqD) -1)+j] <= LoAvg[1] + alphaStep / 2)
							alphaStep	= alphaStep / 2;
						
						bandStep		= alphaStep * Math.Abs(LValH - Low[((RqD +RqD) -1)-i]) / 2;
						// Mirror of the upper test: the step is subtracted and compared below
						// LoAvg[1].
						if(Low[((RqD +RqD) -1)-i] - bandStep - LoAvg[1] < 0)
						{
							if(ShowUp)
								alphaStep = bandStep;
							else
								alphaStep = 0;

							if(Low[((RqD +RqD) -1)-i] - alphaStep < LoAvg[1])
							{
								if(j == 0)
									LoAvg.Set(Low[((RqD +RqD) -1)-i] - alphaStep);
								
								if(j > 0)
									LoAvg.Set(Low[((RqD +RqD) -1)] - alphaStep);
							}
						}
						
						j 				= j + 2;
					}
					i 					= i - 2;
				}

				// Holds the band at most at the middle bar's low when the close is under the close
				// RqD bars back.
				if(Close[0] < Close[RqD]) 
					LoAvg.Set(Math.Min(LoAvg[0], Low[RqD]));
				
				// Restarts the band just under the current low by AlphaUp / 2.
				if(LoAvg[1] < Low[0] || LoAvg[0] == 0)
					LoAvg.Set(Low[0] - AlphaUp / 2);
				
				// Trails downward through the minimum of the high and the previous stop. The test
				// is also on HiAvg.
				if(HiAvg[0] > 0)
				{
					SellStop.Set(Math.Min(High[0],SellStop[1]));
				}
				else
                {
                    if(BarsSinceExit(0) == 0)
                        SellStop.Set(High[0] + TickSize);
                    else
					    SellStop.Set(SellStop[1] + TickSize);
                }
			};
			
			
			#region Plots
			if(pShowDots)
			{
				if(BarsSinceExit(0) <= pDisplace)
				{
                    // Plot 0 is BuyStop and plot 1 is SellStop, each shown where its stop is
                    // positive.
                    if(SellStop[0] > 0)
                        PlotColors[1][0]= Color.Blue;
                    else
				        PlotColors[1][0]= Color.Transparent;  //SellStop
                
                    if(BuyStop[0] > 0)
					    PlotColors[0][0]= Color.Blue;  //BuyStop
                    else
                        PlotColors[0][0]= Color.Transparent;  //BuyStop
				}
				else
				{
					// When both stops are positive, only BuyStop is shown. When neither is, this
					// bar's colours are left as they were.
					if(BuyStop[0] > 0)
					{
						PlotColors[0][0]= Color.Blue;
						PlotColors[1][0]= Color.Transparent;
					}
					else
					{
						if(SellStop[0] > 0)
						{
							PlotColors[0][0]= Color.Transparent;
							PlotColors[1][0]= Color.Blue;
						}
					}
				}
			}
			else
			{
				PlotColors[0][0]= Color.Transparent;
				PlotColors[1][0]= Color.Transparent;
			}

			if(pShowLines)
			{
				if(BarsSinceExit(0) <= pDisplace)
				{
                    if(BuyLine[0] > 0)
					    PlotColors[2][0]= Color.Yellow;  //Buyline
                    else
                        PlotColors[2][0]= Color.Transparent;  //Buyline
                    
                    if(SellLine[0] > 0)
					    PlotColors[3][0]= Color.Red;  //Sellline
                    else
                        PlotColors[3][0]= Color.Transparent;  //Sellline
                    
				}
				else
				{
					// Outside the displace window the lines are picked by the stops' signs, not by
					// their own values.
					if(BuyStop[0] > 0)
					{
						PlotColors[2][0]= Color.Yellow; //Buyline
						PlotColors[3][0]= Color.Transparent;
					}
					else
					{
						if(SellStop[0] > 0)
						{
							PlotColors[2][0]= Color.Transparent;
							PlotColors[3][0]= Color.Red;  //Sellline
						}
					}
				}
			}
			else
			{
				PlotColors[2][0]= Color.Transparent;
				PlotColors[3][0]= Color.Transparent;
			}
			#endregion
			
		}
		#endregion
				
		#region Properties

		/// <summary>
		/// Reads Values[2], the same series as BuyLine.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ConfirmDn
		{
			get	{ return Values[2]; }
		}


		/// <summary>
		/// Reads Values[1], the same series as SellStop.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ConfirmUp
		{
			get	{ return Values[1]; }
		}


		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries BuyStop
		{
			// Index 0 follows the first Add in Initialize. BuyStop, SellStop, BuyLine and SellLine
			// take 0 to 3 in that order.
			get	{ return Values[0]; }
		}


		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries SellStop
		{
			get	{ return Values[1]; }
		}

		
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries BuyLine
		{
			get	{ return Values[2]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries SellLine
		{
			get	{ return Values[3]; }
		}

		[Description("Displace")]
		[Gui.Design.DisplayNameAttribute("Displace")]
		[Category("Parameters")]
		public int Displace
		{
			get	{ return pDisplace;  }
			set	{ pDisplace = value; }
		}
		
		[Description("Sensitivity")]
		[Gui.Design.DisplayNameAttribute("Sensitivity")]
		[Category("Parameters")]
		public double Sensitivity
		{
			get	{ return pSensitivity;  }
			set	{ pSensitivity = value; }
		}
		
		[Description("ShowDots")]
		[Gui.Design.DisplayNameAttribute("ShowDots")]
		[Category("Parameters")]
		public bool ShowDots
		{
			get	{ return pShowDots;  }
			set	{ pShowDots = value; }
		}
		
		[Description("ShowLines")]
		[Gui.Design.DisplayNameAttribute("ShowLines")]
		[Category("Parameters")]
		public bool ShowLines
		{
			get	{ return pShowLines;  }
			set	{ pShowLines = value; }
		}

		#endregion
	}
}
