using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Cbi;

namespace NinjaTrader.Indicator
{
	[Description("SOLDERIO Precision Stop")]
	[Gui.Design.DisplayName("SOLDERIO Precision Stop")]
	public class SOLDERIOPrecisionStop : NinjaTrader.Indicator.Indicator
	{
	
	private const int PeriodLen = 10; // Period Length
	
	[XmlIgnore()]
	private DataSeries Trend;
    [XmlIgnore()]
    public DataSeries Signal;
    
	private TrailStopType pTrailStop; //WMA, SMA, AvgTrueRange, PercentTrailStop
	private double pMult;
	private int pAvgPeriod = AvgRange;
	private double pSensitivity;
	private string pSoundAlertFileName;
	private string m_tmpAlertFile;
	
	// additional calculations
	private const int Len = 2; 
	private const int AvgRange = 30;
	private bool ShowVolStop = false; // for volatility calc. -- has no switch
	private bool ShowVolAvg = false;
		
	private DataSeries VolTrend; // Volume Trend
	private DataSeries Range; // Range
	private DataSeries VHC; // Volume Highest Close
	private DataSeries VLC; // Volume Lowest Close
	private DataSeries VolUp; // Volume Up
	private DataSeries VolDown; // Volume Down
	private DataSeries Value4Series; 
	private DataSeries Value5Series;
	private DataSeries H_L;
	private DataSeries SOLDERIOMom;
	private DataSeries Stop; // for volatility calc -- not displayed
	private DataSeries AvgSeries;
	
	#region Misc Functions

	
    // Plots Trail Stop in different patterns that vary from up to down trends	
    protected override void Initialize()
    {
        Overlay = true;
        DrawOnPricePanel = true;
		
        Add(new Plot(new Pen(Color.Red, 2), PlotStyle.Dot, "SOLDERIO_Down"));
        Add(new Plot(new Pen(Color.Green, 2), PlotStyle.Dot, "SOLDERIO_Up"));
        Add(new Plot(new Pen(Color.Gold, 4), PlotStyle.Dot, "Stop"));
        Add(new Plot(new Pen(Color.Gold, 2), PlotStyle.Line, "Avg"));

        // CalculateOnBarClose is set true only while Trend is created and is false again on the
        // next line, so the study ends up updating on every tick.
        CalculateOnBarClose = true;
        Trend				= new DataSeries(this);
		CalculateOnBarClose	= false;

	    // including volume stop components
	    Add(new Plot(new Pen(Color.FromKnownColor(KnownColor.Black), 1), PlotStyle.Line, "Value4"));
	    Add(new Plot(new Pen(Color.FromKnownColor(KnownColor.Black), 1), PlotStyle.Line, "Value5")); 
 	    Add(new Plot(new Pen(Color.FromKnownColor(KnownColor.Black), 2), PlotStyle.Line, "Avg"));
		Add(new Plot(new Pen(Color.Transparent, 1), PlotStyle.Line, "H_L"));
		Add(new Plot(new Pen(Color.Transparent, 1), PlotStyle.Line, "SOLDERIO_Mom"));
 
        // Add Custom Signal DataSeries
        Signal = new DataSeries(this);

		// Store DataSeries
		VolTrend = new DataSeries(this);
		Range = new DataSeries(this);
		VHC	= new DataSeries(this);
		VLC = new DataSeries(this);
		VolUp = new DataSeries(this);
		VolDown = new DataSeries(this);
		// The volume stop components are the plots Value4 to SOLDERIO_Mom.
		Value4Series = Values[4];
		Value5Series = Values[5];
		H_L = Values[7];
		SOLDERIOMom = Values[8];
		Stop = new DataSeries(this);		

		AvgSeries = Values[6];
		
    }
    	
	/// <summary>
	/// Checks for Custom Sound Alert file
	/// If no Alert file specified in Indicator parameters, the default Alert Sound is used
	/// The Alert file must be located in the \NinjaTrader\Sounds\Alerts directory
	/// </summary>
	private void CheckAlertFile()
	{
		if ((pSoundAlertFileName != null) && (pSoundAlertFileName.Length > 0))
		{
			string soundFolder = Cbi.Core.InstallDir + @"\sounds\alerts" + @"\" + pSoundAlertFileName;

			if (File.Exists(soundFolder))
				m_tmpAlertFile = pSoundAlertFileName;
			else
				m_tmpAlertFile = "DING.WAV";
		}
		else
			m_tmpAlertFile = "DING.WAV";
	    	
	}

	/// <summary>
	/// Volume-Weighted Moving Average or "VolatilityVolume" Calculation
	/// </summary>
	double solderioCalc(int pAvgPeriodRange, double pSensitivity)
	{	
		// The bar's volume is negated when it is lower than the previous bar's, so VolTrend
		// carries direction as its sign. Volume[1] needs at least one earlier bar.
		VolTrend.Set((Volume[0] < Volume[1] ? -1*Volume[0] : Volume[0]));
		
		Range.Set(High[0]-Low[0]);
		double rangeAvg = SMA(Range, pAvgPeriodRange)[0];
		
		double Condition1H = (VolTrend[0] > VHC[1] ? VolTrend[0] : VHC[1]);
		// The running extreme, carried from the previous bar, only moves on bars wider than the
		// average range over pAvgPeriodRange bars.
		double Condition2H = (Range[0] > rangeAvg ? Condition1H : VHC[1]);
		VHC.Set(pAvgPeriodRange == 0 ? VolTrend[0] : Condition2H);
		
	    double Condition1L = (VolTrend[0] < VLC[1] ? VolTrend[0] : VLC[1]);
		double Condition2L = (Range[0] > rangeAvg ? Condition1L : VLC[1]);
		VLC.Set(pAvgPeriodRange == 0 ? VolTrend[0] : Condition2L);
		
		// Only one of VolUp and VolDown can be nonzero on a bar, because VolTrend cannot be both
		// above and below zero. Their sum is therefore the signed extreme, or zero on a narrow
		// bar.
		VolUp.Set((pAvgPeriodRange==0 ? VolTrend[0] : ((Range[0] > rangeAvg) && (VolTrend[0] > 0) ? VHC[0] : 0)));
		VolDown.Set((pAvgPeriodRange==0 ? VolTrend[0] : ((Range[0] > rangeAvg) && (VolTrend[0] < 0) ? VLC[0] : 0)));
		
		// The volume average spans BarsPeriod.Value * 10 bars. On a 5-minute chart that is SMA(50)
		// of the volume. A zero average makes the division return infinity or NaN.
		double SmaVolume = SMA(Volume, BarsPeriod.Value * PeriodLen)[0];
		
   		// With sensitivity 2, VolUp 3000 and an average of 1500, the result is 4. The caller
   		// multiplies it by 10 to get a price level.
   		return pSensitivity * (VolUp[0]+VolDown[0])/SmaVolume;  
	}

	/// <summary>
	/// Drag a series
	/// </summary>
	void DragSeries(DataSeries series)
	{
		series.Set(Opens[0][0]);
	}

	/// <summary>
	/// Format a price
	/// </summary>
	string FormatPrice(double price)
	{
		return string.Format("{0:" + (1.1).ToString("g") + "}", price);
	}

	/// <summary>
	/// This method is used to Weighted our data, more attention is put on closing price
	/// Weighted = (High + Low + 2 * Close) * 0.25
	/// </summary>
	double myWMA(IDataSeries data, int period)
	{
		double weightedSeries;

		double WeightedSumSeries = 0;
		double sum = 0;

		for (int idx = 0; idx < period; idx++)
		{
			// Each bar is weighted toward its close: high 10, low 8 and close 9 give (10 + 8 + 18)
			// * 0.25 = 9.
			weightedSeries = (High[idx] + Low[idx] + 2 * data[idx]) * .25;
        	// Linear weights run from period on the newest bar down to 1 on the oldest. For period
        	// 3 they sum to 6.
        	sum += weightedSeries * (period - idx);
			
			WeightedSumSeries += period - idx;
		}

		// A period of zero or less leaves the weight sum at zero, and 0 is returned instead of
		// dividing by it.
		if (WeightedSumSeries == 0)
			return 0;

		return sum / WeightedSumSeries;
	}
    	
    #endregion
    
    #region Data Accessors

	[Browsable(false)]
	[XmlIgnore()]	
	public DataSeries Down
	{
		get
		{ return Values[0]; }
	}

	[Browsable(false)]
	[XmlIgnore()]
	public DataSeries Up
	{
		get
		{ return Values[1]; }
	}

    #endregion

	/// <summary>
	/// 					PLOT SECTION			
	/// </summary>
    #region Plot
    protected override void OnBarUpdate()
    {
    	// With PeriodLen at 10, this returns for bars 0 to 8. Bar 9 onward runs, which leaves
    	// enough history for the [1] and [2] lookbacks below.
    	if (CurrentBar < PeriodLen - 1) return;
	                    
    	// VAR Calcs
    	double solderioMom = solderioCalc(pAvgPeriod, pSensitivity);  	
    	SOLDERIOMom.Set(solderioMom);
    	
    	// H_L keeps the level only when it falls strictly inside the bar's range; otherwise it is
    	// reset to 0 on every bar.
    	double level = 10*SOLDERIOMom[0];    	
    	H_L.Set(0.0);
		if (High[0] > level && Low[0] < level)
			H_L.Set(level);					
    	
    	// The stop sits one quarter of the way up the bar. High 104 and low 100 give 101. Level7
    	// sits two thirds up, at 102.67.
    	double calcStop = ((High[0] - Low[0]) / 4) + Low[0];	
    	Stop.Set(calcStop);
    	AvgSeries.Set(calcStop);
    	double Level7 = ((High[0] - Low[0]) * 2 / 3) + Low[0];
    	
	    // pat2 and pat3 only choose which of Value4Series or Value5Series carries the stop; the
	    // other gets 0.
	    double pat2 = Math.Min(.5 * ((High[1] - Low[1]) + (High[0] - Low[0])), 1.5 * Range[0]);
	    double pat3 = Math.Min(Math.Min(High[2] - Close[0], Close[0] - Low[2]), 2.0 * Range[1]);
    	
    	Stop.Set(AvgSeries[0]);
			
	    Value4Series.Set((pat2 > pat3 ? AvgSeries[0] : 0));
	    Value5Series.Set((pat2 > pat3 ? 0 : AvgSeries[0]));
	    
	    double pat1 = Stop[0];
	    double pattern;
	    
	    if (Close[0] >= Math.Max(pat1, Level7))
	    {
	    	pattern = pat1;
	    }
	    else
	    {
	    	// When the close is below the higher of the stop and Level7, the short test uses a
	    	// band below the previous bar's low instead. Sensitivity 2 and low 100 give 98.
	    	pattern = (1.0 - pSensitivity / 100.0) * Low[1];
	    }
		
		// The trend as the earlier ticks of this bar left it; 0 on the bar's first tick.
		double tickTrend = Trend[0];

		// Both trend tests run on every bar. If both pass, the later test for an uptrend
		// overwrites the -1.
		if (Close[0] < pattern)
		{
	        Trend.Set(-1); 
	    } 
	    
	    if (Close[0] <= Math.Min(pat1, Level7))
	    {
	    	pattern =pat1;
	    }
	    else
	    {
	    	pattern = (1.0 + pSensitivity / 100.0) * High[1];
	    }
	    
	    if (Close[0] > pattern)
        {         	    		
	        Trend.Set(1);
	    } 
	    
	    // When neither test fired, Trend[0] is still 0 and the prior trend is carried forward, so
	    // the state persists between signals.
	    if (Trend[0] == 0) // default to neutral
	        Trend.Set(Trend[1]);
	    
    	// Up, the SOLDERIO_Up plot, is filled while the trend is up. Down, the SOLDERIO_Down plot,
    	// takes every bar that is not up, including the neutral value 0.
    	Down.Set(Trend[0] != 1 ? Stop[0] : 0);
    	Up.Set(Trend[0] == 1 ? Stop[0] : 0);
    	Values[2].Set(Stop[0]); // main structure for stop 
    	Values[3].Set(Stop[0]); // main structure for avg
    		
        // The marker is drawn on every update during a bar where the trend differs from the
        // previous bar. The alert sounds only on the tick that turned it, not again on the later
        // ticks of the bar.
        if (Trend[0] != Trend[1])
        {
			if (Trend[0] != tickTrend)
			{
				CheckAlertFile();
				PlaySound(m_tmpAlertFile);
			}
	        	
			Signal.Set(0.0); 
            // The marker key includes CurrentBar, so redrawing on the same bar replaces the line
            // instead of adding another.
            if (Trend[0] == 1) 
            	DrawLine("SignalLine" + CurrentBar, 1, Low[0] - .3 * TickSize, 0, Low[0] - .8 * TickSize, Color.Black);
            else             
            	DrawLine("SignalLine" + CurrentBar, 1, High[0] +.3 * TickSize, 0, High[0] + .8 * TickSize, Color.Black);
        }
        else if ((CurrentBar > 0) && (Trend[0] == 1))
            Signal.Set(Low[0] - .8 * TickSize);
		else if ((CurrentBar > 0) && (Trend[0] != 1))
            Signal.Set(High[0] + .8 * TickSize);
        else
            Signal.Set(0.0);
    }
    #endregion

	/// <summary>
	/// Draws a point of a series at a bar, in the first color on an up trend and in the second otherwise
	/// </summary>
	private void DrawPoint(DataSeries series, Color color1, Color color2, Graphics graphics, Rectangle bounds, double min, double max, int barWidth, int count, int idx)
	{
		if (!series.IsValidPlot(idx))
			return;

		double value = series.Get(idx);
		int x = ChartControl.GetXByBarIdx(BarsArray[0], idx);
		// The value is mapped to pixels so that min lands at the panel bottom and max at its top,
		// using the chart's own max-minus-min guard.
		int y = (bounds.Y + bounds.Height) - (int)(((value - min) / ChartControl.MaxMinusMin(max, min)) * bounds.Height);

		using (SolidBrush brush = new SolidBrush(Trend.Get(idx) == 1 ? color1 : color2))
			graphics.FillEllipse(brush, x - barWidth / 2, y - barWidth / 2, barWidth, barWidth);
	}

	#region Stop Properties

	/// <summary>
	/// SOLDERIO Trailing Stop Type Property
	/// </summary>	
	[Description("SOLDERIO Trail Stop Type")]
	[Category("Parameters")]
	[Gui.Design.DisplayName("SOLDERIO  Trail Stop Type")]
	public TrailStopType p1_TrailStop
	{
		get { return pTrailStop; }
		set { pTrailStop = value; }
	}

	/// <summary>
	/// SOLDERIO Trailing Stop ATR Price Multiplier
	/// </summary>	
	[Description("SOLDERIO ATR Multiplier")]
	[Category("Parameters")]
	[Gui.Design.DisplayName("SOLDERIO ATR Multiplier")]
	public double p2_Mult
	{
		get { return pMult; }
		// A floor of 0.1 keeps the multiplier from reaching zero or going negative.
		set { pMult = Math.Max(0.1, value); }
	}
	
	/// <summary>
	/// SOLDERIO Trailing Stop Average Period Length
	/// </summary>
	[Description("SOLDERIO Volatility Average Period")]
	[Category("Parameters")]
	[Gui.Design.DisplayName("SOLDERIO Volatility Period")]
	public int p3_AvgPeriod
	{
		get { return pAvgPeriod; }
		// A floor of 1 keeps the period from reaching zero or going negative.
		set { pAvgPeriod = Math.Max(1, value); }
	}

	/// <summary>
	/// SOLDERIO Volume Sensitivity Property
	/// </summary>
	[Description("SOLDERIO Volatility Sensitivity - Higher=Less Noise, Suggested setings: (1.4),(2),(2.2),(2.4),(3)")]
	[Category("Parameters")]
	[Gui.Design.DisplayName("SOLDERIO Volatility Sensitivity")]
	public double p4_Sensitivity
	{
		get { return pSensitivity; }
		set { pSensitivity = value; }
	}

	/// <summary>
	/// Sound Alert File Name Property
	/// </summary>
	[Description("Sound Alert File Name")]
	[Category("Parameters")]
	[Gui.Design.DisplayName("Sound Alert File Name")]
	public string p5_SoundAlertFileName
	{
		get { return pSoundAlertFileName; }
		set { pSoundAlertFileName = value; }
	}
	
	#endregion
	}
}
