using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using NinjaTrader.Gui.Chart;
using NinjaTrader.Indicator;
using Xunit;
using static Tests.Replays;

namespace Tests
{
	public class CustomStudyTests
	{
		/// <summary>
		/// The bars on which a printed line of the given kind appears.
		/// </summary>
		static int[] BarsPrinting(string printed, string kind)
		{
			return Regex.Matches(printed, @"^bar (\d+) " + kind, RegexOptions.Multiline).Cast<Match>()
				.Select(m => int.Parse(m.Groups[1].Value)).Distinct().ToArray();
		}

		[Fact]
		public void BandOscillatorSqueezeMovesWithVolatilityAndAlertsAfterFallingBelowTheLine()
		{
			BWTBBandOscillator oscillator = new BWTBBandOscillator();
			string printed = Run(oscillator, SampleTicks);

			double[] squeeze = History(oscillator.Squeeze);
			Assert.True(squeeze.Skip(12).Distinct().Count() > 10);
			int[] expected = Enumerable.Range(2, squeeze.Length - 2).Where(bar => squeeze[bar - 2] >= 70 && squeeze[bar - 1] < 70).ToArray();
			Assert.NotEmpty(expected);
			Assert.Equal(expected, BarsPrinting(printed, "alert Alert1.wav"));
		}

		[Fact]
		public void NaturalBandsSitAtTheAtrMultipleAroundTheMedian()
		{
			SOLDERIONaturalBands bands = new SOLDERIONaturalBands();
			Run(bands, Bars(new[] { 10.0, 12 }, new[] { 13.0, 11 }), () => bands.yBandATR = 1);

			// Median 12 and a true range of 2 give the x bands 3 * 2 away, the y bands 1 * 2 away,
			// and the mid band halfway between the low y band and the high x band.
			Assert.Equal(18, bands.pHiBand[0]);
			Assert.Equal(6, bands.pLoBand[0]);
			Assert.Equal(14, bands.pxtHiBand[0]);
			Assert.Equal(10, bands.pxtLoBand[0]);
			Assert.Equal(14, bands.pMidBandSingle[0]);
			Assert.False(bands.pHiBand.ContainsValue(1));
		}

		[Fact]
		public void NaturalBandsColourTheMidBandFallingFirstThenByDirection()
		{
			SOLDERIONaturalBands bands = new SOLDERIONaturalBands();
			Run(bands, Bars(new[] { 10.0, 12 }, new[] { 13.0, 11 }, new[] { 15.0, 17 }, new[] { 16.0, 14 }), () => bands.pShowMidBandColors = true);

			// Mid bands 13, 19, 16.5 on bars 1 to 3.
			Assert.Equal(new[] { false, true, false, true }, new[] { 3, 2, 1, 0 }.Select(bands.pMidBandFalling.ContainsValue));
			Assert.Equal(new[] { false, false, true, false }, new[] { 3, 2, 1, 0 }.Select(bands.pMidBandRising.ContainsValue));
			Assert.Equal(new[] { 0, 13.0, 19, 16.5 }, History(bands.pMidBandFalling).Zip(History(bands.pMidBandRising), (f, r) => f + r));
			Assert.False(bands.pMidBandSingle.ContainsValue(1));
		}

		[Fact]
		public void ParabolicBuyStopRatchetsUpOverTheLowsOnceTheBandIsWarm()
		{
			SOLDERIOParabolic parabolic = new SOLDERIOParabolic();
			Run(parabolic, SampleTicks);

			double[] stops = History(parabolic.BuyStop);
			double[] lows = History(parabolic.Low);
			Assert.False(parabolic.BuyStop.ContainsValue(stops.Length - 50));
			for (int bar = 50; bar < stops.Length; bar++)
				Assert.Equal(lows.Skip(50).Take(bar - 49).Max(), stops[bar]);
		}

		[Fact]
		public void PercentRStochNeutralCarriesTheSmoothedPercentR()
		{
			SOLDERIOPercentRStoch study = new SOLDERIOPercentRStoch();
			Run(study, SampleTicks);

			double[] neutral = History(study.Neutral).Skip(22).ToArray();
			Assert.All(neutral, value => Assert.InRange(value, -100, 0));
			Assert.True(neutral.Min() < -80 && neutral.Max() > -20);
			Assert.False(study.Stoch.ContainsValue(0));
		}

		[Fact]
		public void PercentRStochShowsTheStochasticOnlyWhenAskedTo()
		{
			SOLDERIOPercentRStoch study = new SOLDERIOPercentRStoch();
			Run(study, SampleTicks, () => study.pShowStoch = true);

			Assert.True(study.Stoch.ContainsValue(0));
			Assert.False(study.Stoch.ContainsValue(study.CurrentBar - 31));
			Assert.True(study.Stoch.ContainsValue(study.CurrentBar - 32));
			// The %R placed between its own extremes; a flat window gives NaN.
			Assert.All(History(study.Stoch).Skip(32), value => Assert.True(double.IsNaN(value) || value >= 0 && value <= 100, value.ToString()));
		}

		[Fact]
		public void PrecisionCciScalesTheCciBySensitivity()
		{
			SOLDERIOPrecisionCCI study = new SOLDERIOPrecisionCCI();
			Run(study, SampleTicks);
			CCI cci = new CCI();
			Run(cci, SampleTicks, () => cci.Period = 13);

			for (int barsAgo = 0; barsAgo <= study.CurrentBar - 26; barsAgo++)
				Assert.Equal(cci[barsAgo] * 2.4, study.CCILine[barsAgo], 9);
			Assert.False(study.CCILine.ContainsValue(study.CurrentBar - 25));
			// The average and the histogram stay on the CCI's scale, far from the price.
			Assert.All(History(study.CCIAvg).Concat(History(study.Values[8])), value => Assert.InRange(value, -1000, 1000));
		}

		/// <summary>
		/// The MA on each bar: the value of the one line plot the bar set.
		/// </summary>
		static double[] MovingAverage(SOLDERIOPrecisionMA study)
		{
			return Enumerable.Range(0, study.CurrentBar + 1).Select(bar =>
			{
				int barsAgo = study.CurrentBar - bar;
				int[] set = new[] { 2, 3, 4 }.Where(plot => study.Values[plot].ContainsValue(barsAgo)).ToArray();
				Assert.True(set.Length == (bar < 12 ? 0 : 1), "bar " + bar);
				return set.Length == 0 ? 0 : study.Values[set[0]][barsAgo];
			}).ToArray();
		}

		[Theory]
		[InlineData(BWTPMA_MAType.PrecisionMA)]
		[InlineData(BWTPMA_MAType.AdaptiveMA)]
		[InlineData(BWTPMA_MAType.SMA)]
		[InlineData(BWTPMA_MAType.EMA)]
		[InlineData(BWTPMA_MAType.DEMA)]
		[InlineData(BWTPMA_MAType.TEMA)]
		[InlineData(BWTPMA_MAType.VMA)]
		[InlineData(BWTPMA_MAType.WilderMA)]
		[InlineData(BWTPMA_MAType.WMA)]
		[InlineData(BWTPMA_MAType.HullMA)]
		[InlineData(BWTPMA_MAType.ZeroLagEMA)]
		public void PrecisionMaDrawsEachTypeOnThePlotItsSlopePicks(BWTPMA_MAType type)
		{
			SOLDERIOPrecisionMA study = new SOLDERIOPrecisionMA();
			Run(study, SampleTicks, () => study.p1_MAType = type);

			double[] ma = MovingAverage(study);
			double[] closes = History(study.Close);
			Color[] colors = { Color.Transparent, Color.Orange, Color.Black };
			for (int bar = 13; bar < ma.Length; bar++)
			{
				int barsAgo = study.CurrentBar - bar;
				int plot = ma[bar] > ma[bar - 1] ? 4 : ma[bar] < ma[bar - 1] ? 3 : 2;
				Assert.True(study.Values[plot].ContainsValue(barsAgo), "bar " + bar);
				Assert.Equal(colors[plot - 2], study.PlotColors[plot][barsAgo]);
			}
			// ZeroLagEMA magnifies the distance from its EMA about sevenfold, so the bound is loose.
			Assert.InRange(Enumerable.Range(80, ma.Length - 80).Average(bar => Math.Abs(ma[bar] - closes[bar])), 0, 30);
		}

		[Fact]
		public void PrecisionMaDotsFollowTheSlopeAndTheSoundNeedsATwoBarTurnWithTheTicks()
		{
			SOLDERIOPrecisionMA study = new SOLDERIOPrecisionMA();
			string printed = Run(study, SampleTicks);

			double[] ma = MovingAverage(study);
			double[] up = History(study.UpTicks);
			double[] down = History(study.DownTicks);
			List<int> sounds = new List<int>();
			for (int bar = 12; bar < ma.Length; bar++)
			{
				int barsAgo = study.CurrentBar - bar;
				double before = bar > 12 ? ma[bar - 1] : 0;
				double twoBefore = bar > 13 ? ma[bar - 2] : 0;
				Assert.Equal(ma[bar] > before, study.UpDot.ContainsValue(barsAgo));
				Assert.Equal(ma[bar] < before, study.DnDot.ContainsValue(barsAgo));
				// The line's colouring leaves the dots' colours as the dots section set them.
				Assert.Equal(ma[bar] > before ? Color.DodgerBlue : Color.Crimson, study.PlotColors[ma[bar] > before ? 0 : 1][barsAgo]);
				if (ma[bar] > before && ma[bar] > twoBefore ? up[bar] > down[bar] : ma[bar] < before && ma[bar] < twoBefore && down[bar] > up[bar])
					sounds.Add(bar);
			}
			Assert.NotEmpty(sounds);
			Assert.Equal(sounds, BarsPrinting(printed, "sound alert3.wav"));
		}

		[Fact]
		public void PrecisionMaWithoutDotsLeavesTheChartScaleOnThePrice()
		{
			SOLDERIOPrecisionMA study = new SOLDERIOPrecisionMA();
			Run(study, SampleTicks, () => study.p5_ShowDots = false);

			Assert.False(study.UpDot.ContainsValue(0) || study.DnDot.ContainsValue(0));
			ChartControl chart = new ChartControl(100, 100) { FirstBarPainted = 0, LastBarPainted = study.CurrentBar };
			double min = double.MaxValue, max = double.MinValue;
			study.GetMinMaxValues(chart, ref min, ref max);
			Assert.InRange(min, 4400, 4600);
		}

		[Fact]
		public void PrecisionMaGetsTheHullAverageWithItsWholeHistory()
		{
			SOLDERIOPrecisionMA study = new SOLDERIOPrecisionMA();
			Run(study, SampleTicks, () => study.p1_MAType = BWTPMA_MAType.HullMA);
			HMA hma = new HMA();
			Run(hma, SampleTicks, () => hma.Period = 13);

			double[] ma = MovingAverage(study);
			double[] expected = History(hma);
			for (int bar = 12; bar < ma.Length; bar++)
				Assert.Equal(expected[bar], ma[bar], 9);
		}

		[Fact]
		public void PrecisionStopPlotsItsVolumeStopComponents()
		{
			SOLDERIOPrecisionStop stop = new SOLDERIOPrecisionStop();
			Run(stop, SampleTicks);

			double[] highs = History(stop.High);
			double[] lows = History(stop.Low);
			for (int bar = 0; bar <= stop.CurrentBar; bar++)
			{
				int barsAgo = stop.CurrentBar - bar;
				Assert.Equal(bar >= 9, stop.Values[8].ContainsValue(barsAgo));
				if (bar < 9)
					continue;
				double quarter = (highs[bar] - lows[bar]) / 4 + lows[bar];
				Assert.Equal(quarter, stop.Values[6][barsAgo]);
				Assert.Equal(quarter, stop.Values[2][barsAgo]);
				Assert.Equal(quarter, stop.Values[4][barsAgo] + stop.Values[5][barsAgo]);
				Assert.Equal(0, stop.Values[4][barsAgo] * stop.Values[5][barsAgo]);
				Assert.Equal(0, stop.Values[7][barsAgo]);
			}
		}

		[Fact]
		public void PrecisionStopMarksEachTurnWithASoundAndALineFromTheBarBefore()
		{
			SOLDERIOPrecisionStop stop = new SOLDERIOPrecisionStop();
			string printed = Run(stop, SampleTicks, () => stop.p4_Sensitivity = -2);

			int[] sounds = BarsPrinting(printed, "sound DING.WAV");
			Assert.NotEmpty(sounds);
			Assert.Equal(sounds, BarsPrinting(printed, "draw line"));
			foreach (Match line in Regex.Matches(printed, @"^bar (\d+) draw line SignalLine(\d+) at bar (\d+),", RegexOptions.Multiline))
			{
				Assert.Equal(line.Groups[1].Value, line.Groups[2].Value);
				Assert.Equal(int.Parse(line.Groups[1].Value) - 1, int.Parse(line.Groups[3].Value));
			}
		}

		[Theory]
		[InlineData(false, "diamond Buy35")]
		[InlineData(true, "text \"Buy @ 4491.19\"")]
		public void PrecisionTrendMarksTheTurnOnTheChart(bool showText, string drawn)
		{
			SOLDERIOPrecisionTrend trend = new SOLDERIOPrecisionTrend();
			string printed = Run(trend, SampleTicks, () =>
			{
				trend.ShowMe = true;
				trend.ShowText = showText;
			});

			Assert.Equal(new[] { 35 }, BarsPrinting(printed, "draw " + Regex.Escape(drawn)));
			Assert.Equal(1, trend.TrendPrice[0]);
			Assert.False(trend.TrendPrice.ContainsValue(trend.CurrentBar - 34));
		}

		[Fact]
		public void PrecisionTrendTurnsOnTheLevelInsideTheBar()
		{
			SOLDERIOPrecisionTrend trend = new SOLDERIOPrecisionTrend();
			// Bars from 10 to 45 of volume 30, closing at 40 and 15 in turn: the level is 10 * 2.3
			// times the volume over the 30-bar average of the input, the close, 27.5.
			Run(trend, Bars(Enumerable.Range(0, 40).Select(bar => new[] { 10.0, 45, bar % 2 == 0 ? 40 : 15 }).ToArray()));

			Assert.Equal(new[] { -1.0, 1, -1, 1, -1 }, History(trend.TrendPrice).Skip(35));
			for (int barsAgo = 0; barsAgo < 5; barsAgo++)
				Assert.Equal(23 * 30 / 27.5, trend.Values[0][barsAgo] + trend.Values[1][barsAgo], 9);
		}

		[Fact]
		public void TickVolumeStartsFromHalfTheVolumeSignedByTheCandle()
		{
			SOLDERIOTickVolume tvi = new SOLDERIOTickVolume();
			// Trades of 10 each: 100 then 99 ends the first bar down, 99 then 101 the second up.
			string ticks = Bars(new[] { 100.0, 99 }, new[] { 99.0, 101 });
			Run(tvi, ticks, () => tvi.m_R = tvi.m_S = 1);

			// First tick of a bar +5, then the whole bar's 20 halved and signed: 5 - 10 and 5 + 10.
			Assert.Equal(new[] { -5.0, 15 }, History(tvi.pTVI));

			// Averaged over 3 bars first, the 15 meets the -5 halfway.
			SOLDERIOTickVolume averaged = new SOLDERIOTickVolume();
			Run(averaged, ticks, () =>
			{
				averaged.m_R = 3;
				averaged.m_S = 1;
			});
			Assert.Equal(5, averaged.pTVI[0]);
		}
	}
}
