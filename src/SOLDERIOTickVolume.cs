/*
 * Builds a tick volume oscillator in its own panel from the signed volume of each update.
 * OnBarUpdate signs the volume, either by the bar's close against its open on the first ten bars
 * or through setTicks after that. It adds the result into UpVolume or DnVolume for the bar and
 * stores their difference in sTVI. getTVI smooths sTVI into the TVI plot, getDWAverage derives the
 * signal line from it, and crosses of the two are marked and sounded. OnMarketData runs alongside
 * on live quotes and trades, updating the same bid, ask, trade price, upTick, dnTick and volume
 * fields that OnBarUpdate and setTicks read.
 */
using System;
using System.Drawing;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Data;
using System.IO;
using NinjaTrader.Cbi;
using System.ComponentModel;
using System.Xml.Serialization;

namespace NinjaTrader.Indicator
{
	[Description("TelraNo Trading Tick Volume Indicator (TVI)")]
    public class SOLDERIOTickVolume : NinjaTrader.Indicator.Indicator
    {	
		#region Variables

		/// <summary>
		/// Periods of the first and second EMA in getTVI; the properties keep both at 1 or more.
		/// </summary>
		private int m_r = 89;
		private int m_s = 34;
		
		/// <summary>
		/// Level used by the zero line and the cross tests; the property setter raises anything
		/// below 1 to 1, so the default 0 holds only until the property is assigned.
		/// </summary>
		private int m_zeroline = 0;
		private int m_siglen = 3;
		private int m_trigger = 0;
		
		// calc type
		private BWTTVI_CalcType tickcalcMode = BWTTVI_CalcType.BidAskTickVolume;
		
		// alert
		private string m_AlertFileName = "DING.WAV";
		private string m_tmpAlertFile = "";

		/// <summary>
		/// Running buy and sell volume for the bar; each classification carries the previous values
		/// forward and negates the side the trade did not hit.
		/// </summary>
		private DataSeries upTick, dnTick;
		
		private DataSeries sTVI;
		
		/// <summary>
		/// Shared between OnMarketData, setTicks and OnBarUpdate; VolOnTicks is the signed volume
		/// of the latest update.
		/// </summary>
		private int TickDirection, VolOnTicks, AskVolume, BidVolume;
		private int UpVolume, DnVolume, TotalVolume;
		private double LastTransactedPrice, TheAskPrice, TheBidPrice;

		#endregion

        /// <summary>
        /// The order of the plots fixes the Values indexes the properties read: TVI 0, Signal 1,
        /// CrossUp 2, CrossDn 3.
        /// </summary>
        protected override void Initialize()
        {						        
            Add(new Plot(new Pen(Color.Blue, 2), PlotStyle.Line, "TVI"));
            Add(new Plot(new Pen(Color.Red, 2), PlotStyle.Line, "Signal"));
            Add(new Plot(new Pen(Color.Blue, 2), PlotStyle.Dot, "CrossUp"));
            Add(new Plot(new Pen(Color.Red, 2), PlotStyle.Dot, "CrossDn"));
            
            Add(new Line(Color.Lime, m_ZeroLine, "ZeroLine"));
            Add(new Line(Color.Lime, -m_Trigger, "NegTrigger"));
            Add(new Line(Color.Lime, m_Trigger, "PosTrigger"));

            // OnBarUpdate runs on every tick, which the first-tick reset and the later
            // accumulation of UpVolume and DnVolume rely on.
            CalculateOnBarClose = false;
			
            Overlay = false;
            PriceTypeSupported = false;

		    upTick = new DataSeries(this);
		    dnTick = new DataSeries(this);
	    		
			sTVI = new DataSeries(this);
       
        }

		/// <summary>
		/// Falls back to DING.WAV when the name is null or empty, or the file is not in the
		/// install's sounds\alerts folder; it is called before each PlaySound.
		/// </summary>
		private void CheckAlertFile()
		{
			if ((m_AlertFileName != null) && (m_AlertFileName.Length > 0))
			{
				string soundFolder = Cbi.Core.InstallDir + @"\sounds\alerts" + @"\" + m_AlertFileName;

				if (File.Exists(soundFolder))
					m_tmpAlertFile = m_AlertFileName;
				else
					m_tmpAlertFile = "DING.WAV";
			}
			else
				m_tmpAlertFile = "DING.WAV";
		}

        protected override void OnBarUpdate()
        {
			// Only OnMarketData sets a nonzero direction.
			TickDirection = 0;

            // On the first ten bars half the bar volume is signed by close against open;
            // Math.Round rounds halves to even, so volume 101 on an up bar gives 50. The third
            // mode takes the raw volume unsigned.
            if (CurrentBar < 10)
				if (tickcalcMode == BWTTVI_CalcType.CompleteTickVolume)
					VolOnTicks = Closes[0][0] >= Opens[0][0] ? (int)Math.Round(Volumes[0][0] / 2.0) : (int)-Math.Round(Volumes[0][0] / 2.0);
				else
					if (tickcalcMode == BWTTVI_CalcType.BidAskTickVolume)
						VolOnTicks = Closes[0][0] >= Opens[0][0] ? (int)Math.Round(Volumes[0][0] / 2.0) : (int)-Math.Round(Volumes[0][0] / 2.0);
					else
						VolOnTicks = (int)Volume[0];
			else
				setTicks();

            // The first tick of a bar restarts the totals from this update; a positive VolOnTicks
            // goes to UpVolume and a negative one, negated, to DnVolume.
            if (FirstTickOfBar)
            {
				UpVolume = VolOnTicks > 0 ? VolOnTicks : 0;
				DnVolume = VolOnTicks > 0 ? 0 : -VolOnTicks;
            }
            else
            {
				UpVolume += VolOnTicks > 0 ? VolOnTicks : 0;
				DnVolume += VolOnTicks > 0 ? 0 : -VolOnTicks;
            }
            
            // Recomputed here, so the increments OnMarketData adds are replaced by the sum.
            TotalVolume = UpVolume + DnVolume;

            // Net volume, e.g. up 300 and down 120 give 180.
            sTVI.Set(UpVolume - DnVolume);
			 
			// getTVI smooths sTVI twice: over m_R, then over m_S.
			pTVI.Set(getTVI(m_R, m_S));
			// The signal line is computed over m_SigLen bars of TVI, starting one bar back.
			pSigLine.Set(getDWAverage(pTVI, m_SigLen,1));
			// The plot holds m_ZeroLine on a cross above the signal made below that level and 0
			// otherwise; with a zero line of 0 both outcomes are 0.
			pCrossUp.Set((CrossAbove(pTVI,pSigLine,1) & pTVI[0] < m_ZeroLine) ? m_ZeroLine : 0);
			pCrossDn.Set((CrossBelow(pTVI,pSigLine,1) & pTVI[0] > m_ZeroLine) ? m_ZeroLine : 0);
			
			// Compared with the previous bar's value, so the sound plays on every update of a bar
			// where the marker appears or clears.
			if (pCrossUp[0] != pCrossUp[1]) //You can adjust this to your liking, gives an Alert when crossing over the Zero Line
			{
				CheckAlertFile();
				PlaySound(m_tmpAlertFile);
			}			
        }
		
        /// <summary>
        /// From bar 10 on this replaces VolOnTicks: it resets the per-update values and reads the
        /// current bid and ask.
        /// </summary>
        private void setTicks()
        {
			AskVolume = VolOnTicks = BidVolume = TickDirection = 0;
			
			TheBidPrice = GetCurrentBid();
			TheAskPrice = GetCurrentAsk();

			// After a bar's first tick the price tested is the bid-ask midpoint rounded to the
			// tick size; on the first tick LastTransactedPrice keeps its last value.
			if (CurrentBars[0] > 1 && !FirstTickOfBar)
			{
				upTick.Set(upTick[1]);
				dnTick.Set(dnTick[1]);
				LastTransactedPrice = Instrument.MasterInstrument.Round2TickSize(((TheBidPrice + TheAskPrice) / 2));
			}
			else
			{
				upTick.Set(0);
				dnTick.Set(0);
			}
			
			if (LastTransactedPrice > TheAskPrice)
			{
				upTick.Set(upTick[0] + Volume[0]);
				dnTick.Set(-dnTick[0]);
			}
			else
			{
				if (LastTransactedPrice < TheBidPrice)
				{
					upTick.Set(-upTick[0]);
					dnTick.Set(dnTick[0] + Volume[0]);
				}
				else
				{
					upTick.Set(-upTick[0]);
					dnTick.Set(-dnTick[0]);
				}
			}
				
           // In BidAskTickVolume mode, up 40 and down 25 give -40, and up 25 and down 40 give 40.
           if (tickcalcMode == BWTTVI_CalcType.CompleteTickVolume)
				VolOnTicks = Closes[0][0] >= Opens[0][0] ? (int)Math.Round(Volumes[0][0] / 2.0) : (int)-Math.Round(Volumes[0][0] / 2.0);
			else
             if (tickcalcMode == BWTTVI_CalcType.BidAskTickVolume)
                VolOnTicks = dnTick[0] > upTick[0] ? (int)dnTick[0] : (int)-upTick[0];
             else
                VolOnTicks = (int)(Volume[0] * (dnTick[0] > upTick[0] ? 1 : -1));
        }
		
		/// <summary>
		/// Defaults give an EMA(89) of sTVI, smoothed again by an EMA(34).
		/// </summary>
		private double getTVI(int r, int s)
        {
            return EMA(EMA(sTVI, r), s)[0];
        }
		
		/// <summary>
		/// Fills a scratch series with twice the earlier input values and weights the first half of
		/// them. With r = 3 and offset 1: hr = 1, r2 = 1, m[0] = 2·P[1], result = (2·P[1] − P[1])·2
		/// = 2·P[1], and that is returned.
		/// </summary>
		private double getDWAverage(DataSeries PriceSeries, int r, int offSet)
        {	
        	double result = 0;
			double hr = Math.Floor(r / 2.0);
			int r2 = (int)(Math.Sqrt(r));
			DataSeries m = new DataSeries(this);

			// The input is read, and m set, only on bars there are: on the first bars the first
			// bar stands in for older ones.
			for(int i = Math.Min(r-1, CurrentBar); i >= 0; i--)
				m.Set(i, 2*PriceSeries[Math.Min(i+offSet, CurrentBar)]);

			for(int i = (int)hr-1; i >= 0; i--)
			{
				int l = r - i - 1;
				result += (m[i] - PriceSeries[Math.Min(i+offSet, CurrentBar)])*l;	
			}

			
			m.Set(r2-1, result);

			// Runs only when r2 is at least 2, that is r of 4 or more.
			for(int i = r2 - 2; i >= 0; i--)
				m.Set(i, m[i+1] + (m[i+1] - m[i+2])*(r-i)/((r-hr)*hr + (r+hr)*r));

			return m[0];
        }
		
		#region OnMarketData()

		///<summary>
        /// This method is used to calculate the value for UpTick and DnTick.
        ///</summary>
        protected override void OnMarketData(MarketDataEventArgs e)
        {
            // Keeps the latest ask and bid rounded to tick size, with their sizes, for classifying
            // trades.
            if (e.MarketDataType == MarketDataType.Ask)
            {
				TheAskPrice = Instrument.MasterInstrument.Round2TickSize(e.Price);
				AskVolume = (int)e.Volume;
            }
            else
            {
				if (e.MarketDataType == MarketDataType.Bid)
				{
					TheBidPrice = Instrument.MasterInstrument.Round2TickSize(e.Price);
					BidVolume = (int)e.Volume;
				}
				else
					if ((e.MarketDataType == MarketDataType.Last) || (e.MarketDataType == MarketDataType.LastClose))
					{
						LastTransactedPrice = Instrument.MasterInstrument.Round2TickSize(e.Price);
						
						if (CurrentBars[0] > 1 && !FirstTickOfBar)
						{
							upTick.Set(upTick[1]);
							dnTick.Set(dnTick[1]);
						}
						else
						{
							upTick.Set(0);
							dnTick.Set(0);
						}
						
						// A trade above the ask counts as buying and adds straight into UpVolume
						// and TotalVolume between bar updates.
						if (LastTransactedPrice > TheAskPrice)
						{	
							TickDirection = 1;
							upTick.Set(upTick[0] + e.Volume);
							dnTick.Set(-dnTick[0]);
							UpVolume += (int)e.Volume;
							TotalVolume += (int)e.Volume;
						}
						else
						{
							if (LastTransactedPrice < TheBidPrice)
							{
								TickDirection = -1;
								upTick.Set(-upTick[0]);
								dnTick.Set(dnTick[0] + e.Volume);
								DnVolume += (int)e.Volume;
								TotalVolume += (int)e.Volume;
							}
							else
							{
								upTick.Set(-upTick[0]);
								dnTick.Set(-dnTick[0]);
							}
						}
		
						if (tickcalcMode == BWTTVI_CalcType.CompleteTickVolume)
						{
							// A trade inside the spread is signed by the previous bar's close:
							// volume 10 at or above it gives 10, below gives -10.
							VolOnTicks = (int)(e.Volume * (TickDirection == 0 ? (LastTransactedPrice >= Closes[0][1] ? 1 : -1) : (TickDirection == 1 ? (Instrument.MasterInstrument.Compare(TheAskPrice, LastTransactedPrice) == 0 ? 0.5 : 1) : (Instrument.MasterInstrument.Compare(TheBidPrice, LastTransactedPrice) == 0 ? -0.5 : -1))));
						}
						else
						{
							if (tickcalcMode == BWTTVI_CalcType.BidAskTickVolume)
							{
								if (TickDirection == 0)
								{
									// An inside trade takes the quoted ask or bid size instead of
									// its own, and both sizes are cleared so they count once.
									VolOnTicks = LastTransactedPrice >= Closes[0][1] ? AskVolume : -BidVolume;
									AskVolume = 0;
									BidVolume = 0;
								}
								else
									VolOnTicks = (int)((dnTick[0] > upTick[0] ? 1 : -1) * e.Volume);
							}
							else
								VolOnTicks = (int)(e.Volume * (dnTick[0] > upTick[0] ? 1 : -1));
						}				
					}
            }
        }

        #endregion
		
		#region Properties
		
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries pTVI
		{
			get { return Values[0]; }
		}
	
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries pSigLine
		{
			get { return Values[1]; }
		}
		
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries pCrossUp
		{
			get { return Values[2]; }
		}
	
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries pCrossDn
		{
			get { return Values[3]; }
		}
		
        /// <summary>
        /// Mov Avg Fast.
        /// </summary>
        [Description("Moving Average 2")]
        [Category("Parameters")]
		[Gui.Design.DisplayName("Average 2")]
        public int m_S
        {
            get { return m_s; }
            set { m_s = Math.Max(1, value); }
        }

        [Description("Moving Average 1")]
        [Category("Parameters")]
		[Gui.Design.DisplayName("Average 1")]
        public int m_R
        {
            get { return m_r; }
            set { m_r = Math.Max(1, value); }
        }

        [Description("Zero Line")]
        [Category("Parameters")]
		[Gui.Design.DisplayName("Zero Line")]
        public int m_ZeroLine
        {
            get { return m_zeroline; }
            set { m_zeroline = Math.Max(1, value); }
        }
		
        [Description("Signal Length")]
        [Category("Parameters")]
		[Gui.Design.DisplayName("Signal Length")]
        public int m_SigLen
        {
            get { return m_siglen; }
            // A signal length of 2 or more is kept.
            set { m_siglen = Math.Max(2, value); }
        }
		
        [Description("Trigger")]
        [Category("Parameters")]
		[Gui.Design.DisplayName("Trigger")]
        public int m_Trigger
        {
            get { return m_trigger; }
            set { m_trigger = Math.Max(1, value); }
        }
		
        /// <summary>
        /// Alert Filename parameter
        /// </summary>
        [Description("Full name of the sound file used for Alert")]
        [Category("Parameters")]
		[Gui.Design.DisplayName("Alert File Name")]
        public string AlertFileName
        {
            get { return m_AlertFileName; }
            set { m_AlertFileName = value; }
        }

		[Description("Three possible ways to handle tick volume")]
		[Category("Parameters")]
		[Gui.Design.DisplayName("Tick Calculation Mode")]
		public BWTTVI_CalcType TickCalculationMode
        {
            get { return tickcalcMode; }
            set { tickcalcMode = value; }
        }

		#endregion
	}
}
