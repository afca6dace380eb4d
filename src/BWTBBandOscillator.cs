/*
 * Computes two oscillator values per bar from the close: Squeeze scales the standard deviation
 * against the ATR, and Normal places the close relative to an EMA shifted down by kC ATRs.
 * Initialize registers the two plots and fixed reference lines. OnBarUpdate then fills both plots
 * through the Squeeze and Normal properties, which map to Values in the order the plots were
 * added. An alert is raised when Squeeze drops below AlertLine.
 */
#region Using declarations
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Data;
using NinjaTrader.Cbi;
#endregion

namespace NinjaTrader.Indicator {
	/// <summary>
	/// BB_Squeeze is an indicator based on the concept
	/// "The Volatility of The Bollinger Bands is Mean Reverting"
	/// </summary>
	[Description("TelraNo Squeeze Indicator")]
	public class BWTBBandOscillator : Indicator {
		#region Variables
		// Wizard generated variables
			private int length = 12;
			private double kC = 1;
			private int bB = 2;
			private int alertLine = 70;
		#endregion

		#region Object	
			private DataSeries myDataSeries;
			private  DataSeries LinRegDataSeries;
		#endregion

		protected override void Initialize() {
			myDataSeries = new DataSeries(this);
			LinRegDataSeries = new DataSeries(this);
			Add(new Plot(new Pen(Color.Blue,2), "Squeeze"));
			Add(new Plot(new Pen(Color.Black,1), "Normal"));
			Add(new Line(new Pen(Color.Lime, 1), 0, "0"));
			Add(new Line(new Pen(Color.Lime, 1), 50, "50"));
			Add(new Line(new Pen(Color.Yellow, 1), 5, "5"));
			Add(new Line(new Pen(Color.Orange, 1), 20, "20"));
			Add(new Line(new Pen(Color.Orange, 0), 30, "30"));
			Add(new Line(new Pen(Color.Red, 2), 40, "40"));

			Overlay = false;
			PriceTypeSupported	= false;
		}

		protected override void OnBarUpdate() {	
			// ATR, StdDev and EMA all use the same Length period; an ATR of zero or less returns
			// before either plot is set, since both formulas divide by it.
			double atrLen = ATR(Close,length)[0];
			double stDev = StdDev(Close, length)[0];
			if (atrLen <= 0)
				return;
			// Example: Close 101, EMA 100, ATR 2, kC 1 gives 50 + 50*(101-98)/400 = 50.375.
			double pr = 50 + (50 * (Close[0] - (EMA(Close, length)[0] - atrLen * kC))) / (atrLen * 200);
			// The int cast truncates the ratio term: StdDev 1.5, ATR 2 gives 37.5, cut to 37, so
			// Squeeze is 87.
			double psRef = (50 + (int)((50 * stDev)/(atrLen)));
			Squeeze.Set(psRef);
			Normal.Set(pr);

			// Alert on falling below alertLine
			if (
				(Squeeze.Count > 2 && Squeeze[2] >= alertLine)
				&& (Squeeze.Count > 1 && Squeeze[1] < alertLine)
				) {
				// This checks the crossing between the two previous bars and ignores the current
				// one, and the Count guards skip the earliest bars. The alert re-arms after 10
				// seconds.
				Alert("BWTBBandOscillator" + ": alertRed", Priority.Medium, "alertLine", "Alert1.wav", 10, Color.Black, Color.Red);
			}
		}

		#region Properties

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Squeeze
		{
			// Index 0 matches the first Add(Plot) in Initialize, so reordering those calls would
			// swap Squeeze and Normal.
			get { return Values[0]; }
		}

		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries Normal
		{
			get { return Values[1]; }
		}

		// User defined properties (add any user defined properties below)
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries BB_SqueezeUpLite
		{
			get { return myDataSeries; }
		}
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries BB_SqueezeUpDark
		{
			get { return LinRegDataSeries; }
		}
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries BB_SqueezeDnLite
		{
			get { return myDataSeries; }
		}
		[Browsable(false)]
		[XmlIgnore()]
		public DataSeries BB_SqueezeDnDark
		{
			get { return LinRegDataSeries; }
		}

		[Description("Length for ATR & Std. Deviation (SD) Calc")]
		[Category("Parameters")]
		public int Length
		{
			get { return length; }
			// The setter clamps Length to at least 1, so the indicator periods stay positive.
			set { length = Math.Max(1, value); }
		}

		// Note: kC can exceed the maximum of 3 standard deviations on BBands
		[Description("Keltner Channel ATRs from Average")]
		[Category("Parameters")]
		public double KC
		{
			get { return kC; }
			set { kC = value; }
		}

		[Description("Bollinger Band Std. Devs. from Average")]
		[Category("Parameters")]
		public int BB
		{
			get { return bB; }
			set { bB = value; }
		}

		[Description("BBS_index level at which to issue alerts")]
		[Category("Parameters")]
		public int AlertLine
		{
			get { return alertLine; }
			set { alertLine = value; }
		}
		#endregion
	}
}
