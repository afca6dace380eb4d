#region Using declarations
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
#endregion

// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// TelraNo Trading Natural Bands Indicator
	/// </summary>
	[Description("TelraNo Trading Natural Bands Indicator")]
	public class SOLDERIONaturalBands : Indicator
	{
		#region Variables
		// Wizard generated variables
			private int AvgLen = 1; // Default setting for AvgLen
			private double xBand_ATRs = 3; // Default setting for xBand_ATRs
			private double yBand_ATRs = 2; // Default setting for yBand_ATRs
			private string m_AlertFileName = "Alert1.wav";
			private string m_tmpAlertFile = "";
			private bool ShowMidBand = true; // Default setting for ShowMidBand
			private bool ShowMidBandColors = false; // Default setting for ShowMidBandColors
		// User defined variables (add any user defined variables below)
		
			public double sum;

		#endregion
		private DataSeries MidBandSeries;
		/// <summary>
		/// Plot order fixes the Values indices 0 to 6 used by the properties below.
		/// </summary>
		protected override void Initialize()
		{
			CalculateOnBarClose	= true;
			Add(new Plot(Color.Blue, PlotStyle.Line, "pHiBand"));
			Add(new Plot(Color.Blue, PlotStyle.Line, "pLoBand"));
			Add(new Plot(Color.Gray, PlotStyle.Line, "pxtHiBand"));
			Add(new Plot(Color.Gray, PlotStyle.Line, "pxtLoBand"));
			MidBandSeries = new DataSeries(this);
			Add(new Plot(Color.FromArgb(255, 104, 247,  18), PlotStyle.Line, "pMidBandRising"));
			Add(new Plot(Color.FromArgb(255, 184, 28, 255), PlotStyle.Line, "pMidBandFalling"));
			Add(new Plot(Color.FromArgb(255, 255, 255, 255), PlotStyle.Line, "pMidBandSingle"));

			Overlay				= true;
		}

		protected override void OnBarUpdate()
		{
			double pStDev = 0;
			double pxStDev = 0;
			double pHigh = 0;
			double pLow = 0;
			double pxtHigh = 0;
			double pxtLow = 0;

			// Median is read back to AvgLen - 1 bars, so earlier bars leave every plot unset.
			if (CurrentBar >= AvgLen)
			{
	
				//Band Calculations:  Pass the Standard Deviation in Ninjatrader Ticks
				pStDev = Math.Abs(this.xBand_ATRs * ATR(AvgLen)[0]);
				pxStDev = Math.Abs(this.yBand_ATRs * ATR(AvgLen)[0]);
				//Bands are the size of the StDev from the Moving Average
				pHigh = SOLDERIO_MAvg(Median[0],AvgLen) + pStDev;
				// These outer bands sit on the raw median rather than the average and use the y
				// width.
				pxtHigh = Median[0] + pxStDev;
				pLow = SOLDERIO_MAvg(Median[0],AvgLen) - pStDev;
				pxtLow = Median[0] - pxStDev;
				
				//Draw bands
				pHiBand.Set(pHigh);
				pLoBand.Set(pLow);
				pxtHiBand.Set(pxtHigh);
				pxtLoBand.Set(pxtLow);

				// Draw Mid Band
				double pMid;
				// This is halfway between pxtLow and pHigh; pHigh 105 and pxtLow 95 give 100.
				pMid = ((pxtLow-pHigh)/2)+pHigh;
				if (ShowMidBand)
				{
					if (ShowMidBandColors)
					{
						// On the first computed bar there is no previous value, so the band starts
						// in the falling color, and an unchanged value also counts as falling.
						if (MidBandSeries.ContainsValue(1) && MidBandSeries[1] < pMid)
						{
							pMidBandRising.Set(pMid);
						} else {
							pMidBandFalling.Set(pMid);
						}
					} else {
						pMidBandSingle.Set(pMid);
					}
				}
							
	
				// Stored whether or not the band is shown, so the color test always has the
				// previous bar's value.
				MidBandSeries.Set(pMid);
			}
		}




		// BEGIN USER DEFINED METHODS 
		public double SOLDERIO_MAvg(double PriceSeries,int Length) 
		{
			// This is a simple mean of the given price and the previous Length - 1 medians; 10, 11
			// and 12 give 11. With Length 1 it returns the price itself, so pHigh then equals
			// pxtHigh.
			sum = PriceSeries;
			for (int x=1; x<Length; x++)
			{
				sum = sum + Median[x];
			}
			return (sum)/Length;
		}

		// END USER DEFINED METHODS


		
		#region Properties
		[Browsable(false)]
		[XmlIgnore]
		public DataSeries pHiBand
		{
			get{ return Values[0];}
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public DataSeries pLoBand
		{
			get{ return Values[1]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public DataSeries pxtHiBand
		{
			get{ return Values[2]; }
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public DataSeries pxtLoBand
		{
			get{ return Values[3]; }
		}

		[Browsable(false)]
		[XmlIgnore]
		public DataSeries pMidBandRising
		{
			get{ return Values[4]; }
		}
		
		[Browsable(false)]
		[XmlIgnore]
		public DataSeries pMidBandFalling
		{
			get{ return Values[5];}
		}

		[Browsable(false)]
		[XmlIgnore]
		public DataSeries pMidBandSingle
		{
			get{ return Values[6]; }
		}
		
		// User defined properties (add any user defined properties below)

		[Description("Sampling Period")]
		[Category("Parameters")]
		[Gui.Design.DisplayNameAttribute("Sampling Period")]
		public int AvgLength
		{
			get { return AvgLen; }
			// Kept at 1 or more so the average never divides by zero.
			set { AvgLen = Math.Max(1, value); }
		}


		[Description("X Band ATR")]
		[Category("Parameters")]
		[Gui.Design.DisplayNameAttribute("x Band ATR")]
		public double xBandATR
		{
			get { return xBand_ATRs; }
			// Band widths are kept non-negative.
			set { xBand_ATRs = Math.Max(0, value); }
		}

		[Description("Y Band ATR")]
		[Category("Parameters")]
		[Gui.Design.DisplayNameAttribute("y Band ATR")]
		public double yBandATR
		{
			get { return yBand_ATRs; }
			set { yBand_ATRs = Math.Max(0, value); }
		}

		[Description("Full name of the sound file used for Alert")]
		[Category("Display")]
		[Gui.Design.DisplayNameAttribute("Alert File Name")]
		public string AlertFileName 
		{ 
			get { return m_AlertFileName; }
			set { m_AlertFileName = value; }
		}
		
		[Description("When false, will exclude the middle band on the chart")]
		[Category("Display")]
		[Gui.Design.DisplayNameAttribute("Show MidBand")]
		public bool pShowMidBand
		{
			get { return ShowMidBand; }
			set { ShowMidBand = value; }
		}

		[Description("When false, will plot the middle band as a single color")]
		[Category("Display")]
		[Gui.Design.DisplayNameAttribute("Color MidBand")]
		public bool pShowMidBandColors
		{
			get { return ShowMidBandColors; }
			set { ShowMidBandColors = value; }
		}
		#endregion
	}
}
