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

			// A sensitivity set before the chart loads the study stays: 50 / 5 gives a band of 20.
			SOLDERIOParabolic sensitive = new SOLDERIOParabolic { Sensitivity = 5 };
			Run(sensitive, SampleTicks);
			Assert.False(sensitive.BuyStop.ContainsValue(sensitive.CurrentBar - 19));
			Assert.True(sensitive.BuyStop.ContainsValue(sensitive.CurrentBar - 20));
		}

		[Fact]
		public void PercentRStochNeutralCarriesTheSmoothedPercentR()
		{
			SOLDERIOPercentRStoch study = new SOLDERIOPercentRStoch();
			Run(study, SampleTicks);

			// %R of the close in the highest high and lowest low of 21 bars, weighted 3, 2, 1.
			double[] highs = History(study.High), lows = History(study.Low), closes = History(study.Close);
			double[] r = new double[closes.Length];
			for (int bar = 20; bar < closes.Length; bar++)
			{
				double high = highs.Skip(bar - 20).Take(21).Max(), low = lows.Skip(bar - 20).Take(21).Min();
				r[bar] = high == low ? r[bar - 1] : (high - closes[bar]) / (high - low) * -100;
			}
			double[] neutral = History(study.Neutral);
			for (int bar = 22; bar < closes.Length; bar++)
				Assert.Equal((3 * r[bar] + 2 * r[bar - 1] + r[bar - 2]) / 6, neutral[bar], 9);
			Assert.True(neutral.Min() < -80 && neutral.Max() > -20);
			Assert.False(study.Stoch.ContainsValue(0));
		}

		[Fact]
		public void PercentRStochShowsTheStochasticOnlyWhenAskedTo()
		{
			// Set before the chart loads the study, as the platform does.
			SOLDERIOPercentRStoch study = new SOLDERIOPercentRStoch { pShowStoch = true, StochLen = 5 };
			Run(study, SampleTicks);

			Assert.True(study.Stoch.ContainsValue(0));
			Assert.False(study.Stoch.ContainsValue(study.CurrentBar - 23));
			Assert.True(study.Stoch.ContainsValue(study.CurrentBar - 24));
			// The %R placed between its own extremes; a flat window keeps the value before it.
			Assert.All(History(study.Stoch).Skip(24), value => Assert.InRange(value, 0, 100));

			// A fall to 100, then 25 flat bars: the flat windows keep the values before them.
			SOLDERIOPercentRStoch flat = new SOLDERIOPercentRStoch { pShowStoch = true };
			Run(flat, Closes(Enumerable.Range(0, 55).Select(bar => Math.Max(100.0, 130 - bar)).ToArray()));
			Assert.All(History(flat.Neutral).Skip(22), value => Assert.Equal(-100, value));
			Assert.All(History(flat.Stoch), value => Assert.Equal(0, value));
		}

		[Fact]
		public void PrecisionCciScalesTheCciBySensitivity()
		{
			// Set before the chart loads the study, as the platform does: warm for 20 + 13 bars.
			SOLDERIOPrecisionCCI study = new SOLDERIOPrecisionCCI { p1_CCILength = 20 };
			Run(study, SampleTicks);
			CCI cci = new CCI();
			Run(cci, SampleTicks, () => cci.Period = 20);
			CCI fast = new CCI();
			Run(fast, SampleTicks, () => fast.Period = 5);

			for (int barsAgo = 0; barsAgo <= study.CurrentBar - 33; barsAgo++)
			{
				Assert.Equal(cci[barsAgo] * 2.4, study.CCILine[barsAgo], 9);
				Assert.Equal(fast[barsAgo], study.CCIFast[barsAgo], 9);
				Assert.Equal(new[] { -100.0, 100, -200, 200, 0, 0 }, new[] { 7, 8, 9, 10, 11, 12 }.Select(line => study.Values[line][barsAgo]));
			}
			Assert.False(study.CCILine.ContainsValue(study.CurrentBar - 32));
			// The average and the histogram stay on the CCI's scale, far from the price.
			Assert.All(History(study.CCIAvg).Concat(History(study.Values[5])), value => Assert.InRange(value, -1000, 1000));
		}

		[Fact]
		public void PrecisionCciMarksEachBarByTheCciAgainstItsAverageAndTheChangeOfTheirDistance()
		{
			SOLDERIOPrecisionCCI study = new SOLDERIOPrecisionCCI();
			Run(study, SampleTicks);

			double[] cci = History(study.CCILine), avg = History(study.CCIAvg);
			for (int bar = 27; bar < cci.Length; bar++)
			{
				int barsAgo = study.CurrentBar - bar;
				double dif = cci[bar] - avg[bar], before = cci[bar - 1] - avg[bar - 1];
				bool above = cci[bar] >= avg[bar] && cci[bar] >= 0, below = !above && cci[bar] <= avg[bar] && cci[bar] <= 0;
				// The dot on the CCI: down where it is at or below both zero and its average.
				Assert.Equal(below, study.CCIDotDn.ContainsValue(barsAgo));
				Assert.Equal(!below, study.CCIDotUp.ContainsValue(barsAgo));
				Assert.Equal(cci[bar], below ? study.CCIDotDn[barsAgo] : study.CCIDotUp[barsAgo]);
				// At or above both, white where the distance shrank since the bar before.
				if (above)
					Assert.Equal(dif <= before ? Color.White : Color.Lime, study.PlotColors[4][barsAgo]);
				// Below both, the histogram is the change of the distance under -100, else the distance.
				if (below)
					Assert.Equal(cci[bar] < -100 ? Math.Abs(dif - before) : dif, study.CCIHistDn[barsAgo], 9);
			}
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
				Assert.True(set.Length == (bar < study.p2_Length - 1 ? 0 : 1), "bar " + bar);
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
		public void PrecisionMaWilderWeighsTheNewestCloseByOneOverTheLength()
		{
			SOLDERIOPrecisionMA study = new SOLDERIOPrecisionMA();
			Run(study, SampleTicks, () => study.p1_MAType = BWTPMA_MAType.WilderMA);

			double[] ma = MovingAverage(study);
			double[] closes = History(study.Close);
			double wilder = closes[0];
			for (int bar = 1; bar < ma.Length; bar++)
			{
				wilder += (closes[bar] - wilder) / 13;
				if (bar >= 12)
					Assert.Equal(wilder, ma[bar], 9);
			}
		}

		[Fact]
		public void PrecisionMaAdaptiveMovesBetweenTheSlowAndFastFactorsByTheEfficiency()
		{
			SOLDERIOPrecisionMA study = new SOLDERIOPrecisionMA();
			// A straight run, a flat stretch, then a choppy one.
			double[] closes = { 100, 101, 102, 103, 104, 105, 105, 105, 105, 105, 103, 106, 104 };
			Run(study, Closes(closes), () =>
			{
				study.p1_MAType = BWTPMA_MAType.AdaptiveMA;
				study.p2_Length = 3;
				study.p3_AMAFast = 3;
				study.p4_AMASlow = 9;
			});

			double[] ma = MovingAverage(study);
			// From the seed bar at its price.
			double expected = closes[2];
			for (int bar = 3; bar < closes.Length; bar++)
			{
				double noise = Enumerable.Range(bar - 2, 3).Sum(i => Math.Abs(closes[i] - closes[i - 1]));
				double efficiency = noise > 0 ? Math.Abs(closes[bar] - closes[bar - 3]) / noise : 0;
				double factor = efficiency * (0.5 - 0.2) + 0.2;
				expected += factor * factor * (closes[bar] - expected);
				Assert.Equal(expected, ma[bar], 9);
			}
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
			string printed = Run(stop, SampleTicks, () => stop.p4_Sensitivity = 0.01);

			int[] sounds = BarsPrinting(printed, "sound DING.WAV");
			Assert.NotEmpty(sounds);
			Assert.Equal(sounds, BarsPrinting(printed, "draw line"));
			foreach (Match line in Regex.Matches(printed, @"^bar (\d+) draw line SignalLine(\d+) at bar (\d+),", RegexOptions.Multiline))
			{
				Assert.Equal(line.Groups[1].Value, line.Groups[2].Value);
				Assert.Equal(int.Parse(line.Groups[1].Value) - 1, int.Parse(line.Groups[3].Value));
			}
		}

		[Fact]
		public void PrecisionStopTurnsWhereTheCloseBreaksThePreviousBarBeyondTheSensitivity()
		{
			SOLDERIOPrecisionStop stop = new SOLDERIOPrecisionStop();
			// Ten quiet bars, then a bar through 1% over the high before it, then one 1% under the
			// low before it, each breaking on its second trade.
			double[][] bars = Enumerable.Repeat(new[] { 100.0, 101, 99, 100 }, 10)
				.Concat(new[] { new[] { 100.0, 103, 101, 102 }, new[] { 101.0, 97, 98 } }).ToArray();
			string printed = Run(stop, Bars(bars), () => stop.p4_Sensitivity = 1);

			Assert.Equal(new[] { 10, 11 }, BarsPrinting(printed, "sound"));
			// The up bar's stop, a quarter up the bar, is on Up; the down bar's on Down.
			Assert.Equal(new[] { 100.75, 0 }, new[] { stop.Up[1], stop.Down[1] });
			Assert.Equal(new[] { 0, 98.0 }, new[] { stop.Up[0], stop.Down[0] });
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
				trend.SoundAlertFileName = "trend.wav";
			});

			// Once for the turn, not again on the later ticks of its bar.
			Assert.Single(Regex.Matches(printed, "^bar 35 draw " + Regex.Escape(drawn), RegexOptions.Multiline));
			Assert.Single(Regex.Matches(printed, "^bar 35 sound DING.WAV$", RegexOptions.Multiline));
			Assert.Equal(new[] { 35 }, BarsPrinting(printed, "(draw|sound)"));
			Assert.Equal(1, trend.TrendPrice[0]);
			Assert.False(trend.TrendPrice.ContainsValue(trend.CurrentBar - 34));
		}

		[Fact]
		public void PrecisionTrendPlotsTheVolumeLevelInsideTheBarOnTheTrendsSide()
		{
			SOLDERIOPrecisionTrend trend = new SOLDERIOPrecisionTrend();
			// 39 bars of range 1 and volume 30, then one of range 20, wider than their average,
			// whose volume rises to 60 over six trades.
			double[][] bars = Enumerable.Repeat(new[] { 20.0, 21, 20.5 }, 39).Concat(new[] { new[] { 30.0, 10, 25, 25, 25, 25 } }).ToArray();
			Run(trend, Bars(bars), () => trend.SolderioSensitivity = 1);

			// The level is 10 times the volume 60 over the 30-bar average volume, 31: inside the
			// bar, under the close, in the up trend since bar 35.
			Assert.Equal(new[] { 1.0, 1, 1, 1, 1 }, History(trend.TrendPrice).Skip(35));
			Assert.Equal(600 / 31.0, trend.Values[1][0], 9);
			Assert.Equal(0, trend.Values[0][0]);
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
