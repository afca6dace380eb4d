/*
 * Plots in its own panel a CCI scaled by a sensitivity factor (CCILine), a Hull-smoothed average
 * of a faster CCI (CCIAvg), dots, and a three-plot histogram whose colour tells where the CCI sits
 * against its average and zero. The colour also tells whether its distance from the average grew
 * since the previous bar. That previous distance is kept in ciLast, the only state carried between
 * bars, and it is updated after all colour choices. Fixed reference series at ±100, ±200 and 0 are
 * written each bar, and the alert block reads two of them. A sound file plays on qualifying ticks
 * unless its name is "Off" or null.
 */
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
	[Description("SOLDERIO Precision CCI"), Gui.Design.DisplayNameAttribute("SOLDERIO Precision CCI")]
	public class SOLDERIOPrecisionCCI : Indicator
	{

        /// <summary>
        /// Period of the main CCI. It also sets part of the warm-up length.
        /// </summary>
        private int pCCILength          = 13;
        /// <summary>
        /// Period of the faster CCI, used both for CCIFast and as the HMA length in the average.
        /// </summary>
        private int pTriggerLine        = 5;
        /// <summary>
        /// Pass count of the averaging loop, and added to the warm-up.
        /// </summary>
        private int pSignalLine         = 13;
        /// <summary>
        /// Multiplier applied to the main CCI. A value of 0 or less switches to the factor computed
        /// from the bar period and price.
        /// </summary>
        private double pSensitivity     = 2.4;
        private bool pShowCCIAvg        = true;
        /// <summary>
        /// When on, an average between -50 and 50 turns the histogram yellow.
        /// </summary>
        private bool pShowCongestion    = false;
        private bool pShowDots          = true;
        /// <summary>
        /// When off, the histogram colours become transparent and CCIHistUp carries the scaled CCI.
        /// </summary>
        private bool pShowFastCCI       = true;
        
        /// <summary>
        /// The sound alert is off when this is "Off" or null.
        /// </summary>
        private string pSoundAlertFileName  = "alert5.wav";
        /// <summary>
        /// Shadow copy of the alert name. The property setter and CheckAlertFile keep it equal to
        /// p9_SoundAlertFileName.
        /// </summary>
        private string m_tmpAlertFile = "alert5.wav";
        // The previous bar's distance of the CCI from its average.
        private double ciLast = 0;

		#region OnStartUp
		/// <summary>
		/// This method is used to configure the indicator and is called once before any bar data is loaded
		/// </summary>
		protected override void Initialize()
		{
			// Values indices follow this Add order, from 0 (CCIAvg) to 13 (CCILine). The properties
			// below depend on it.
			Add( new Plot ( Color.FromArgb(255, 76,153,  0), PlotStyle.Line, "CCIAvg" ) 	);		//CCIAvg
			Add( new Plot ( Color.FromArgb(255, 102,178,255), PlotStyle.Dot, "CCIDotDn" ) 	);		//CCIDotDn
			Add( new Plot ( Color.FromArgb(255, 102,178,255), PlotStyle.Dot, "CCIDotUp" ) 	);		//CCIDotUp
			Add( new Plot ( Color.FromArgb(255,   0,  0, 255), PlotStyle.Line, "CCIFast" ) 	);		//CCIFast
			// Plots 4, 5 and 6 form the histogram. OnBarUpdate gives all three the same colour on
			// each full bar.
			Add( new Plot ( Color.FromArgb(255, 255, 255,  0), PlotStyle.Line, "CCIHistCong" ) 	);		//CCIHistCong 
			Add( new Plot ( Color.FromArgb(255, 255,  0,  0), PlotStyle.Hash, "CCIHistDn" ) 	);		//CCIHistDn 
			Add( new Plot ( Color.FromArgb(255,   0, 255,  0), PlotStyle.Hash, "CCIHistUp" ) 	);		//CCIHistUp 
			Add( new Plot ( Color.FromArgb(255, 127,  0, 255), PlotStyle.Line, "Line100Neg" ) 	);		//Line100Neg
			Add( new Plot ( Color.FromArgb(255, 127,  0, 255), PlotStyle.Line, "Line100Pos" ) 	);		//Line100Pos
			Add( new Plot ( Color.FromArgb(255, 140, 140, 140), PlotStyle.Line, "Line200Neg" ) 	);		//Line200Neg
			Add( new Plot ( Color.FromArgb(255, 140, 140, 140), PlotStyle.Line, "Line200Pos" ) 	);		//Line200Pos
			Add( new Plot ( Color.FromArgb(255, 255,   0, 255), PlotStyle.Line, "ZeroLineDn" ) 	);		//ZeroLineDn
			Add( new Plot ( Color.FromArgb(255, 255,   0, 255), PlotStyle.Line, "ZeroLineUp" ) 	);		//ZeroLineUp
			Add( new Plot( Color.Yellow, 	PlotStyle.Line, "CCILine" ) );							//CCILine
			
			Overlay						= false;
			// With one call per closed bar, ciLast steps exactly one bar per call.
			CalculateOnBarClose		= true;
			// Shows the plots' last values on the price axis.
			PaintPriceMarkers			= true;
			
		}
		#endregion
		
        #region CheckAlertFile()
		/// <summary>
		/// Copies the alert name into m_tmpAlertFile when the two differ. A failure resets the copy
		/// to "alert5.wav".
		/// </summary>
		private void CheckAlertFile()
		{
			if (m_tmpAlertFile != p9_SoundAlertFileName)
				try
				{
                    m_tmpAlertFile = p9_SoundAlertFileName;
				}
				catch {m_tmpAlertFile = "alert5.wav";};
		}
		#endregion                 	
		#region FormatPrices()
		/// <summary>
		/// Fixed two-decimal text: 1234.567 becomes "1234.57", with the separator of the current
		/// culture.
		/// </summary>
		private string FormatPrice(double price)
		{
            return price.ToString("f2");
		}
		#endregion

		/// <summary>
		/// Called on each bar update event (incoming tick)
		/// </summary>
		protected override void OnBarUpdate()
		{
			int 		curBar 		 		= this.CurrentBar;
			// With the defaults this waits max(13, 5) + 13 = 26 bars past Bars.FirstBarIndex
			// before anything is set.
			if ( curBar < Bars.FirstBarIndex + Math.Max(p1_CCILength, p3_TriggerLine) + p2_SignalLine)
				return;
				
			int 		y 			 		= 0;
			double	curVal 		 		= 0;
			double	cciAvg		 		= 0;
			double	dif			 		= 0;
			double	cciAvgRaw	 		= 0;
			double	factor				= 0;

            if (p4_Sensitivity <= 0)
            {
                // A period of 5 gives max(25, 10) * 0.0001 = 0.0025, which the clamp raises to
                // 0.0035. A period of 100 gives 0.02.
                factor = (.0001 * Math.Max(25.0, 2 * BarsPeriod.Value));
                
                if(factor < .0035)
                    factor = 0.0035;
                
                if (factor > 0.173)
                    factor = 0.173;
                
                // Spans about 0.020 at the lower clamp to 1.020 at the upper, so the multiplier
                // below runs from about 120.4 to 141.4.
                double dPeriod = (factor - .0001) / (.173 - .0035);

                factor = AvgPrice() / (300 * Low[0]);

                // Worked: with AvgPrice() equal to Low[0] and dPeriod 0.02, the factor is 120.42 /
                // 300, about 0.40.
                factor = factor * (120.0 + ((141.0 - 120.0) * dPeriod));
            }
            else
                factor = p4_Sensitivity;
 
            // A CCI of 50 at the default 2.4 gives 120, so the ±100 and ±200 tests below apply to
            // the scaled value.
            curVal = CCI(p1_CCILength)[0] * factor;
			CCILine.Set(curVal);
			
			cciAvgRaw = CCI(p3_TriggerLine)[0];  	//We need to use the raw CCI for the CCIAvg ("CCI1") calculation because the HMA returns the same value for the first x number of bars!
			
			if (curBar < Bars.FirstBarIndex + p1_CCILength + p2_SignalLine)
			{
				cciAvg = cciAvgRaw;
				if (curVal < 0)
				{
					PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.FromArgb(255, 102,178,255) : Color.Transparent;
					PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.FromArgb(255, 102,178,255) : Color.Transparent;
					PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.FromArgb(255, 102,178,255) : Color.Transparent;
				}
				else if (curVal > 0)
				{
					PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
					PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
					PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
				};
			}
		  	else 
			{
				// Each pass reads the same current HMA value, so the loop sum divided by
				// SignalLine is just the Hull average over TriggerLine bars of CCI(TriggerLine).
				for (y=0; y<= p2_SignalLine-1; y++)
				{
					cciAvgRaw = HMA( CCI(p3_TriggerLine), p3_TriggerLine ).Value[0];
					cciAvg = cciAvg + cciAvgRaw;
					
				}
				// Sum over SignalLine passes divided by SignalLine.
				cciAvg = cciAvg / p2_SignalLine;
				
                
				if (curVal < 0)
				{
					 PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.DodgerBlue : Color.Transparent;
				}
				else if (curVal > 0)
				{
				   PlotColors[6][0]= (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
				};
				
				// Positive when the CCI is above its average. The next bar compares against this
				// value through ciLast.
				dif = curVal - cciAvg;
				CCILine.Set(curVal);

                if(p5_ShowCCIAvg == true && CCIAvg [0] < 0) CCIAvg.Set(0);

				// Up case: the CCI is at or above its average and not negative.
				if (curVal >= cciAvg && curVal >= 0)
				{
					// The dot sits on the scaled CCI.
					CCIDotUp.Set(curVal);
					if (curVal > 100)
					{
						// The distance from the average shrank or held since the previous bar.
						if ( dif <= ciLast )
						{
							// White means the distance did not grow. When the fast CCI is hidden
							// the colour is Transparent.
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.White : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.White : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.White : Color.Transparent;
							// Raw CCI(TriggerLine), not scaled by the factor.
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							// With the fast CCI hidden, the histogram carries the scaled CCI in
							// its place.
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							// The histogram plots CCIHistCong and CCIHistDn copy whatever Line100Pos
							// holds at this point.
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						}
						else
						{	
							// Lime means the distance above the average grew since the previous
							// bar.
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						};
					}
					else
					{
						// Between 0 and 100 the same plots are set the same way as above 100.
						if ( dif <= ciLast )
						{
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.White : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.White : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.White : Color.Transparent;
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						}
						else
						{	
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						};
					};

				}
			    
			    
				else if (curVal <= cciAvg && curVal <= 0)
				{
					// Reached only when the up case failed: the CCI is at or below its average and
					// not positive.
					CCIDotDn.Set(curVal);

					if ( curVal < -100)
					{
						// Example: dif -30 after ciLast -20 gives 10. Line100Pos is set back to
						// 100 further down, so this value reaches only the CCIHistCong and
						// CCIHistDn copies below.
						Line100Pos.Set( Math.Abs(dif-ciLast));

						// Yellow when dif did not fall, so the distance below the average shrank
						// or held. DodgerBlue when it grew.
						if ( dif >= ciLast )
						{
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Yellow : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Yellow : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Yellow : Color.Transparent;
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						}
						else
						{	
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.DodgerBlue : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.DodgerBlue : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.DodgerBlue : Color.Transparent;
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						};	
					}
					else
					{
						// Line100Neg[0] is read here before this bar sets it to -100.
						Line100Pos.Set( Line100Neg.Get(0) + dif);

						if ( dif >= ciLast )
						{
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Yellow : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Yellow : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Yellow : Color.Transparent;
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						}
						else
						{	
							PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.DodgerBlue : Color.Transparent;
							PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.DodgerBlue : Color.Transparent;
							PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.DodgerBlue : Color.Transparent;
							CCIFast.Set ( CCI(p3_TriggerLine)[0] );
							if(p8_ShowFastCCI == false)
							    CCIHistUp.Set(curVal);
							CCIHistCong.Set(Line100Pos.Get(0));
							CCIHistDn.Set(Line100Pos.Get(0));
						};	
					};
				}
				else
				{
					// Mixed case: the CCI is on the other side of zero from its position against
					// the average, e.g. -5 with an average of -20.
					CCIDotUp.Set(curVal);
					// Taken together, these tests give Red whenever ciLast is negative, or when it
					// is positive and curVal is at most ciLast. Lime remains for ciLast 0, or a
					// positive ciLast under curVal. Example: ciLast 10 and curVal -5 give Red.
					if (ciLast > 0 && curVal <= ciLast)
					{	
						PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						CCIFast.Set ( CCI(p3_TriggerLine)[0] );
						if(p8_ShowFastCCI == false)
						    CCIHistUp.Set(curVal);
						CCIHistCong.Set(Line100Pos.Get(0));
						CCIHistDn.Set(Line100Pos.Get(0));
					}
					else
					if (ciLast < 0 && curVal <= ciLast)
					{	
						PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						CCIFast.Set ( CCI(p3_TriggerLine)[0] );
						if(p8_ShowFastCCI == false)
						    CCIHistUp.Set(curVal);
						CCIHistCong.Set(Line100Pos.Get(0));
						CCIHistDn.Set(Line100Pos.Get(0));
					}
					else
					if (ciLast < 0 && curVal > ciLast)
					{	
						PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Red : Color.Transparent;
						CCIFast.Set ( CCI(p3_TriggerLine)[0] );
						if(p8_ShowFastCCI == false)
						    CCIHistUp.Set(curVal);
						CCIHistCong.Set(Line100Pos.Get(0));
						CCIHistDn.Set(Line100Pos.Get(0));
					}
					else
					{	
						PlotColors[4][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
						PlotColors[5][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
						PlotColors[6][0] = (p8_ShowFastCCI == true) ? Color.Lime : Color.Transparent;
						CCIFast.Set ( CCI(p3_TriggerLine)[0] );
						if(p8_ShowFastCCI == false)
						    CCIHistUp.Set(curVal);
						CCIHistCong.Set(Line100Pos.Get(0));
						CCIHistDn.Set(Line100Pos.Get(0));
					};
				};

				// CCIAvg
				CCIAvg.Set(cciAvg);

				// Hidden unless Show CCI Average is on.
				if ( p5_ShowCCIAvg == false) 
				    PlotColors[0][0] = Color.Transparent;
				else 
				{
					// Coloured by slope. A flat average takes Lime at or above zero and DodgerBlue
					// below it.
					if (CCIAvg[0] > CCIAvg[1])
					    PlotColors[0][0] = Color.Lime;
					else if (CCIAvg[0] < CCIAvg[1])
					    PlotColors[0][0] = Color.DodgerBlue;	
					else
					{
						if (CCIAvg[0] >= 0)
						    PlotColors[0][0] = Color.Lime;
						else
						    PlotColors[0][0] = Color.DodgerBlue;	
					};
				}
				
				
				// Overrides the histogram colours even when p8_ShowFastCCI is off.
				if ( p6_ShowCongestion == true && cciAvg >= -50 && cciAvg <= 50 )
				{
					PlotColors[4][0] = Color.Yellow;
					PlotColors[5][0] = Color.Yellow;
					PlotColors[6][0] = Color.Yellow;
				};
				
                        	//  Dots on CCI
                    	
				// The dots keep the CCI the branches above gave them, hidden unless Show Dots is on.
				if ( p7_ShowDots == false )
				{
				    // Hides both dot plots. Their values are still set.
				    PlotColors[1][0] = Color.Transparent;
                    PlotColors[2][0] = Color.Transparent;
				};
					
				// Line 100 Neg
				Line100Neg.Set(-100.0);
					
				// Line 100 Pos
				Line100Pos.Set(100.0);
					
				// Line 200 Neg
				Line200Neg.Set(-200.0);
					
				// Line 200 Pos
				Line200Pos.Set(200.0);
					
				// Zero lines
				ZeroLineDn.Set(0.0);
				ZeroLineUp.Set(0.0);
					
				// Must stay after every branch above, which compare against the previous bar's
				// distance. It starts at 0 and is only updated past the warm-up.
				ciLast = dif;


                // The & operators evaluate both sides. String inequality with null does not throw.
                // curBar is CurrentBar, so the right side holds on the first tick of a bar or when
                // this series is ahead of the primary.
                if ((p9_SoundAlertFileName != "Off" & p9_SoundAlertFileName != null) & ((curBar > CurrentBars[0]) || (FirstTickOfBar)))
                    if (UpTicks[0] > DownTicks[0])
                    {
                        // ZeroLineUp[0] was just set to 0.
                        if (CCIAvg[0] > ZeroLineUp[0])
                        {
                            // Any curVal other than NaN meets one of the first four tests, since a
                            // value failing <= 200 is above 0. The block therefore plays the sound
                            // once.
                            if (curVal <= 200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 200)
                                PlaySound(p9_SoundAlertFileName);
                        }
                        else
                        {
                            // Same coverage: <= 0 or > 0 catches any non-NaN value, so one sound
                            // plays.
                            if (curVal <= -200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -200)
                                PlaySound(p9_SoundAlertFileName);
                        };
                    }
                    else if (DownTicks[0] > UpTicks[0])
                    {
                        // Line200Pos[0] was just set to 200, so this tests an average above 200.
                        if (CCIAvg[0] > Line200Pos[0])
                        {
                            if (curVal <= 200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 200)
                                PlaySound(p9_SoundAlertFileName);
                        }
                        else
                        {
                            if (curVal <= -200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -200)
                                PlaySound(p9_SoundAlertFileName);
                        };
                    }
                    else if (UpDownTicksEqual[0] == -1)
                    {
                        // Reached when the up and down counts are equal.
                        if (CCIAvg[0] > Line200Pos[0])
                        {
                            if (curVal <= 200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 200)
                                PlaySound(p9_SoundAlertFileName);
                        }
                        else
                        {
                            if (curVal <= -200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -200)
                                PlaySound(p9_SoundAlertFileName);
                        };
                    }
                    else
                    {
                        // When CCIAvg[0] is exactly 0, neither branch plays a sound.
                        if (CCIAvg[0] > 0)
                        {
                            if (curVal <= 200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= 200)
                                PlaySound(p9_SoundAlertFileName);
                        }
                        else if (CCIAvg[0] < 0)
                        {
                            if (curVal <= -200)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal <= 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal > 0)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -100)
                                PlaySound(p9_SoundAlertFileName);
                            else if (curVal >= -200)
                                PlaySound(p9_SoundAlertFileName);
                        };
                    };
			};
			
		}
		#region Properties
		
		// Serializable Properties
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCILine
		{
			// Index 13, the last Add in Initialize.
			get	{ return Values[13]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCIAvg
		{
			get	{ return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCIDotDn
		{
			get	{ return Values[1]; }
		}


		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCIDotUp
		{
			get	{ return Values[2]; }
		}

		
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCIFast
		{
			get	{ return Values[3]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCIHistCong
		{
			get	{ return Values[4]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCIHistDn
		{
			get	{ return Values[5]; }
		}


		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries CCIHistUp
		{
			get	{ return Values[6]; }
		}

		
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Line100Neg
		{
			get	{ return Values[7]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Line100Pos
		{
			get	{ return Values[8]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Line200Neg
		{
			get	{ return Values[9]; }
		}


		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Line200Pos
		{
			get	{ return Values[10]; }
		}


		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ZeroLineDn
		{
			get	{ return Values[11]; }
		}


		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries ZeroLineUp
		{
			get	{ return Values[12]; }
		}


		[Description("CCI Period Length"), Gui.Design.DisplayNameAttribute("CCI Period Length")]
		[Category("Parameters")]
		public int p1_CCILength
		{
			get { return pCCILength; }
			set { pCCILength = value; }
		}

		
		[Description("CCI Signal Line"), Gui.Design.DisplayNameAttribute("CCI Signal Line")]
		[Category("Parameters")]
		public int p2_SignalLine
		{
			get { return pSignalLine; }
			set { pSignalLine = value; }
		}

		
		[Description("CCI Trigger Line"), Gui.Design.DisplayNameAttribute("CCI Trigger Line")]
		[Category("Parameters")]
		public int p3_TriggerLine
		{
			get { return pTriggerLine; }
			set { pTriggerLine = value; }
		}


		/// <summary>
		/// The text lists suggested values. Zero or below selects the computed factor in
		/// OnBarUpdate.
		/// </summary>
		[Description("SOLDERIO Sensitivity - Higher=Less Noise, Suggested setings: (1.4),(2),(2.2),(2.4),(3)"), Gui.Design.DisplayNameAttribute("Sensitivity")]
		[Category("Parameters")]
		public double p4_Sensitivity
		{
			get { return pSensitivity; }
			set { pSensitivity = value; }
		}


		[Description("Show CCI Average"), Gui.Design.DisplayNameAttribute("Show CCI Average")]
		[Category("Parameters")]
		public bool p5_ShowCCIAvg
		{
			get { return pShowCCIAvg; }
			set { pShowCCIAvg = value; }
		}

		
		[Description("Show Congestion - on CCI Histogram"), Gui.Design.DisplayNameAttribute("Show Congestion")]
		[Category("Parameters")]
		public bool p6_ShowCongestion
		{
			get { return pShowCongestion; }
			set { pShowCongestion = value; }
		}
		
		[Description("Show Dots on CCI"), Gui.Design.DisplayNameAttribute("Show Dots on CCI")]
		[Category("Parameters")]
		public bool p7_ShowDots
		{
			get { return pShowDots; }
			set { pShowDots = value; }
		}

		
		[Description("Show Fast CCI"), Gui.Design.DisplayNameAttribute("Show Fast CCI")]
		[Category("Parameters")]
		public bool p8_ShowFastCCI
		{
			get { return pShowFastCCI; }
			set { pShowFastCCI = value; }
		}

		
		[Description("Sound Alert File Name"), Gui.Design.DisplayNameAttribute("Sound Alert File Name")]
		[Category("Parameters")]
		public string p9_SoundAlertFileName
		{
			get { return pSoundAlertFileName; }
			// Setting the name also updates the shadow copy, so CheckAlertFile finds nothing to
			// copy right after a set.
			set { pSoundAlertFileName = value; m_tmpAlertFile = value; }
		}

		#endregion
	}
}
