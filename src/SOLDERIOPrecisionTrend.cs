using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using NinjaTrader.Data;
using System.ComponentModel;
using System.Xml.Serialization;
using NinjaTrader.Gui.Chart;

namespace NinjaTrader.Indicator
{
	[Description("SOLDERIO Precision Trend")]
	[Gui.Design.DisplayName("SOLDERIO Precision Trend")]
	public class SOLDERIOPrecisionTrend : NinjaTrader.Indicator.Indicator
	{

	#region SOLDERIO Variables     
		
	private const	int AvgRange = 30;
    private			double solderioSensitivity = 2.3;
	private			string soundAlertFileName = "";
		
	private		string m_tmpAlertFile = "";
	
	private 	bool paintBar  = false;
   	private 	bool showMe = false;
   	private 	bool showText = false;

	private SolidBrush BuySignalBrush = new SolidBrush(Color.LightGreen);
	private SolidBrush SellSignalBrush = new SolidBrush(Color.LightCoral); // Color.PaleVioletRed
    private Color signalTextColor = Color.Black;
    
    private DataSeries VolTrend; // Volume Trend
	private DataSeries Range; // Range
	private DataSeries VHC; // Volume Highest Close
	private DataSeries VLC; // Volume Lowest Close
	private DataSeries VolUp; // Volume Up
	private DataSeries VolDown; // Volume Down
   
    #endregion
    
    [XmlIgnore()] 
    private DataSeries Trend;
    [XmlIgnore()] 
    private DataSeries signalSeries;
	private PlotObjects po;
    
    #region misc code

    protected override void Initialize()
    {
 		CalculateOnBarClose = true;
        Overlay				= true;
        DrawOnPricePanel	= true;
		Trend				= new DataSeries(this);
        CalculateOnBarClose = false;
  
      	Add(new Plot(new Pen(Color.Red, 4), PlotStyle.Dot, "PrimaryDn"));
        Add(new Plot(new Pen(Color.Green, 4), PlotStyle.Dot, "PrimaryUp"));

		// Store DataSeries
		VolTrend = new DataSeries(this);
		Range = new DataSeries(this);
		VHC	= new DataSeries(this);
		VLC = new DataSeries(this);
		VolUp = new DataSeries(this);
		VolDown = new DataSeries(this);
        
        signalSeries = new DataSeries(this);
        po = new PlotObjects(this);
        BuySignalBrush.Color = Color.LightGreen;
        SellSignalBrush.Color = Color.LightCoral;		
    }
    
    
	/// <summary>
	/// Checks for Custom Sound Alert file
	/// If no Alert file specified in Indicator parameters, the default Alert Sound is used
	/// The Alert file must be located in the \NinjaTrader\Sounds\Alerts directory
	/// </summary>
	private void CheckAlertFile()
	{
		if ((soundAlertFileName != null) && (soundAlertFileName.Length > 0))
		{
			string soundFolder = Cbi.Core.InstallDir + @"\sounds\alerts" + @"\" + soundAlertFileName;


			if (File.Exists(soundFolder))
				m_tmpAlertFile = soundAlertFileName;
			else
				m_tmpAlertFile = "DING.WAV";
		}
		else
			m_tmpAlertFile = "DING.WAV";
	}
    
    /// <summary>
	/// Volume-Weighted Moving Average or "VolatilityVolume" Calculation
	/// </summary>
	double solderioCalc(int avgRange, double solderioSensitivity)
	{	
		// The volume average here spans BarsPeriod.Value * 30 bars. On a 1-minute chart that is
		// SMA(30) of the volume, so the 35-bar warm-up covers it only when the period value is 1.
		double SmaVolume = SMA(Volume, BarsPeriod.Value * avgRange)[0];
		
		VolTrend.Set((Volume[0] < Volume[1] ? -1*Volume[0] : Volume[0]));
		
		Range.Set(High[0]-Low[0]);
		double rangeAvg = SMA(Range, avgRange)[0];
		
		// The running extreme, carried from the previous bar, only moves on bars wider than the
		// average range over avgRange bars.
		double Condition1H = (VolTrend[0] > VHC[1] ? VolTrend[0] : VHC[1]);
		double Condition2H = (Range[0] > rangeAvg ? Condition1H : VHC[1]);
		VHC.Set(avgRange == 0 ? VolTrend[0] : Condition2H);
		
	    double Condition1L = (VolTrend[0] < VLC[1] ? VolTrend[0] : VLC[1]);
		double Condition2L = (Range[0] > rangeAvg ? Condition1L : VLC[1]);
		VLC.Set(avgRange == 0 ? VolTrend[0] : Condition2L);
		
		VolUp.Set((avgRange==0 ? VolTrend[0] : ((Range[0] > rangeAvg) && (VolTrend[0] > 0) ? VHC[0] : 0)));
		VolDown.Set((avgRange==0 ? VolTrend[0] : ((Range[0] > rangeAvg) && (VolTrend[0] < 0) ? VLC[0] : 0)));		
 
   		// This returns the same signed extreme scaled by sensitivity as the stop study. The 10x
   		// level conversion is done by the caller.
   		return solderioSensitivity * (VolUp[0]+VolDown[0])/SmaVolume;  
	}                  
	         
	string FormatPrice(double price)
	{
		// Two decimals, whatever the instrument's tick size.
		return price.ToString("f2");
	}

	#endregion
    
    #region Plot

    protected override void OnBarUpdate()
    {

    	// CurrentBar < BarsRequired but have to satisfy AvgRange + 5 (35) 
    	if (CurrentBar < 35) return;
		
		// Main Calculation
      	double solderioMom = solderioCalc(AvgRange,solderioSensitivity);
    
		double level = 10*solderioMom;
		double x = 0.0;
		
		// The previous trend is copied only on a bar's first tick. Later ticks start from whatever
		// earlier ticks on the same bar left behind.
		if (FirstTickOfBar)
			Trend.Set(Trend[1]);
		// The trend as the earlier ticks of this bar left it: a turn is shown and sounded only on
		// the tick that makes it.
		double tickTrend = Trend[0];
		
		// x stays 0 unless the level lies strictly inside the bar.
		if (High[0] > level && Low[0] < level)
			x = level;

	    // PLOT MAIN INDICATOR
      	Values[0].Set(0, Trend[0] != 1 ? x : 0);
      	Values[1].Set(0, Trend[0] == 1 ? x : 0);
   		     
	   	if (Close[0] > x - 0.25 * TickSize)
			Trend.Set(Trend[1]);	
					            
		// A close exactly equal to x leaves the trend as set by the carry-forward above.
		if (Close[0] < x)
		    Trend.Set(-1);
		    
		else if (Close[0] > x)
		    Trend.Set(1);
		    
		
		if (ShowMe == true)
		{
			if (Trend[0] != Trend[1] && Trend[0] != tickTrend && Trend[0] == 1) 
			{
				if (ShowText)
					DrawText("Buy" + CurrentBar, "Buy @ " + FormatPrice(Low[0] - 0.25 * TickSize), 0, Low[0] - 0.30 * TickSize, SignalTextColor);
				else
					DrawDiamond("Buy" + CurrentBar, false, 0, Lows[0][0] - 0.25 * TickSize, Color.Green);
			
				// When ShowMe is on, the sound is played only if a file name was given.
				// CheckAlertFile then falls back to DING.WAV if that file is absent.
				if ((soundAlertFileName != null ) && (soundAlertFileName.Length > 0))
				{
					CheckAlertFile();
					PlaySound(m_tmpAlertFile);
				}
			}
			else if (Trend[0] != Trend[1] && Trend[0] != tickTrend && Trend[0] == -1) 
			{
				if (ShowText)
					DrawText("Sell" + CurrentBar, "Sell @ " + FormatPrice(High[0] + 0.25 * TickSize), 0, High[0] + 0.25 * TickSize, SignalTextColor);
				else
					DrawDiamond("Sell" + CurrentBar, false, 0, High[0] + 0.25 * TickSize, Color.Red);
			
				if ((soundAlertFileName != null ) && (soundAlertFileName.Length > 0))
				{
					CheckAlertFile();
					PlaySound(m_tmpAlertFile);					
				}
			}
		}
		
		
       	if (Trend[0] != Trend[1] && Trend[0] == 1) 
        {	
        	signalSeries.Set(0.0);	
            // With ShowMe on, the block above plays the sound; else it plays here, once, on the
            // tick that turned the trend, if a file name was given.
            if (!ShowMe && Trend[0] != tickTrend && soundAlertFileName != null && soundAlertFileName.Length > 0)
			{
				CheckAlertFile();				
				PlaySound(m_tmpAlertFile);
			}
        } 
		else if (Trend[0] != Trend[1] && Trend[0] == -1)
        {	
			signalSeries.Set(0.0);
            if (!ShowMe && Trend[0] != tickTrend && soundAlertFileName != null && soundAlertFileName.Length > 0)
			{
				CheckAlertFile();
				PlaySound(m_tmpAlertFile);
			}
        }
       	else if ((CurrentBar > 0) && (Trend[0] == 1))
			signalSeries.Set(Low[0] - .8 * TickSize);
		else if ((CurrentBar > 0) && (Trend[0] != 1))
			signalSeries.Set(High[0] + .8 * TickSize);
		else
			signalSeries.Set(0.0);  
		
		
		// Signal Bars
    	if (paintBar)
        {
			if (Trend[0] == 1) 
				BarColor = Color.LightBlue;
			
			else if (Trend[0] == -1)
				BarColor = Color.LightPink;
        }
	}     
    #endregion
  
    /// <summary>
    /// Extends the scale to the highs and lows of the painted bars
    /// </summary>
    public override void GetMinMaxValues(ChartControl chartControl, ref double min, ref double max)
    {
        base.GetMinMaxValues(chartControl, ref min, ref max);

        if (Bars == null)
            return;

        // The loop is clamped to the last existing bar, so painting past the data does not index
        // out of range.
        int to = Math.Min(chartControl.LastBarPainted, Bars.Count - 1);
        for (int idx = chartControl.FirstBarPainted; idx <= to; idx++)
        {
            max = Math.Max(max, High.Get(idx));
            min = Math.Min(min, Low.Get(idx));
        }
    }
    
    /// <summary>
    /// Place chart painting code in the Plot() method
    /// </summary>
    public override void Plot(Graphics graphics, Rectangle bounds, double min, double max)
    {
        if (Bars == null || ChartControl == null)
            return;

        base.Plot(graphics, bounds, min, max);
    }
    
    [Browsable(false)]
    [XmlIgnore()]	
	public DataSeries Signal
	{
		get
		{
			return signalSeries;
		}
	}

	[XmlIgnore()] 
	[Browsable(false)]
	public DataSeries TrendPrice
	{
		get
		{
			return Trend;
		}
	}
	
	#region Properties
	
	/// <summary>
	/// Sound Alert File Name Property
	/// </summary>
	[Description("Sound Alert File Name")]
	[Category("Parameters")]
	[Gui.Design.DisplayName("Sound Alert File Name")]
	public string SoundAlertFileName
	{
		get { return soundAlertFileName; }
		set { soundAlertFileName = value; }
	}
	
	/// <summary>
	/// SOLDERIO Sensitivity Property
	/// </summary>
	[Description("SOLDERIO Sensitivity - Higher=Less Noise, Suggested setings: (1.4),(2),(2.2),(2.4),(3)")]
	[Category("Parameters")]
	[Gui.Design.DisplayName(" SOLDERIO Sensitivity")]
	public double SolderioSensitivity
	{
		get { return solderioSensitivity; }
		set { solderioSensitivity = value; }
	}
		
	/// <summary>
	/// Paint Bar Property
	/// </summary>
	[Description("Paint Bar")]
	[Category("Display")]
	[Gui.Design.DisplayName("Paint Bar")]
	public bool PaintBar
	{
		get { return paintBar; }
		set { paintBar = value; }
	}	 
	
	/// <summary>
	/// Show Me Property
	/// </summary>
	[Description("Show Me")]
	[Category("Display")]
	[Gui.Design.DisplayName("Show Me")]
	public bool ShowMe
	{
		get { return showMe; }
		set { showMe = value; }
	}

	/// <summary>
	/// Show Text Property
	/// </summary>
	[Description("Show Text")]
	[Category("Display")]
	[Gui.Design.DisplayName("Show Text")]
	public bool ShowText
	{
		get { return showText; }
		set { showText = value; }
	}

    /// <summary>
    /// Signal Color Properties - Sell Color
    /// </summary>
    [NinjaTrader.Gui.Design.VisualizationOnly]
    [Description("Color for sell signal")]
    [Category("Display")]
    [Gui.Design.DisplayName("Signal Color - Sell")]
    [XmlIgnore]
    public Color SellSignalColor
    {
        get { return SellSignalBrush.Color; }
        set { SellSignalBrush.Color = value; }
    }

    [Browsable(false)]
    public string SellColorSerialize
    {
        get { return Gui.Design.SerializableColor.ToString(SellSignalBrush.Color); }
        set { SellSignalBrush.Color = Gui.Design.SerializableColor.FromString(value); }
    }

    /// <summary>
    /// Signal Color Properties - Buy Color
    /// </summary>
    [NinjaTrader.Gui.Design.VisualizationOnly]
    [Description("Color for buy signal")]
    [Category("Display")]
    [Gui.Design.DisplayName("Signal Color - Buy")]
    [XmlIgnore]
    public Color BuySignalColor
    {
        get { return BuySignalBrush.Color; }
        set { BuySignalBrush.Color = value; }
    }

    [Browsable(false)]
    public string BuyColorSerialize
    {
        get { return Gui.Design.SerializableColor.ToString(BuySignalBrush.Color); }
        set { BuySignalBrush.Color = Gui.Design.SerializableColor.FromString(value); }
    }
    
    /// <summary>
    /// Signal Color Properties - Text or Price Level Color
    /// </summary>
    [NinjaTrader.Gui.Design.VisualizationOnly]
    [Description("Color for signal price")]
    [Category("Display")]
    [Gui.Design.DisplayName("Signal Color - Text")]
    [XmlIgnore]
    public Color SignalTextColor
    {
        get { return signalTextColor; }
        set { signalTextColor = value; }
    }

    [Browsable(false)]
    public string SignalTextColorSerialize
    {
        get { return Gui.Design.SerializableColor.ToString(signalTextColor); }
        set { signalTextColor = Gui.Design.SerializableColor.FromString(value); }
    }           
    
    #endregion    
    
	}
}
