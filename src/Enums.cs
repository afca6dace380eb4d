// This namespace holds all indicators and is required. Do not change it.
namespace NinjaTrader.Indicator
{
	/// <summary>
	/// The moving averages SOLDERIOPrecisionMA can draw.
	/// </summary>
	public enum BWTPMA_MAType
	{
		PrecisionMA,
		AdaptiveMA,
		SMA,
		EMA,
		DEMA,
		TEMA,
		VMA,
		WilderMA,
		WMA,
		HullMA,
		ZeroLagEMA
	}

	/// <summary>
	/// Three possible ways for SOLDERIOTickVolume to handle tick volume.
	/// </summary>
	public enum BWTTVI_CalcType
	{
		CompleteTickVolume,
		BidAskTickVolume,
		UpDownTickVolume
	}

	/// <summary>
	/// The trailing stop types of SOLDERIOPrecisionStop.
	/// </summary>
	public enum TrailStopType
	{
		WMA,
		SMA,
		AvgTrueRange,
		PercentTrailStop
	}
}
