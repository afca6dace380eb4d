/*
 * Checks each stock study against hand-worked numbers. Each test makes a fresh study, sets its
 * Period in the callback that Run calls before any tick is fed, and replays generated ticks. It
 * then reads History, oldest bar first, or single bars by index, where index 0 is the last bar.
 * The third argument of Assert.Equal on doubles is the number of decimal places compared.
 */
using System;
using System.Linq;
using NinjaTrader.Indicator;
using Xunit;
using static Tests.Replays;

namespace Tests
{
	public class StockStudyTests
	{
		[Fact]
		public void EmaStartsAtTheFirstCloseThenWeighsByTwoOverPeriodPlusOneOnEachTick()
		{
			EMA ema = new EMA();
			// The second bar trades 20, then 30: only its last price counts.
			Run(ema, Bars(new[] { 10.0 }, new[] { 20.0, 30.0 }), () => ema.Period = 3);

			// Period 3 gives the factor 2 / (3 + 1) = 0.5, so the second bar is 0.5 × 30 + 0.5 ×
			// 10 = 20.
			Assert.Equal(new[] { 10.0, 20.0 }, History(ema));
		}

		[Fact]
		public void AtrSmoothsTheTrueRangeAndRestartsEachSession()
		{
			ATR atr = new ATR();
			// The second Bars call starts a day later, so its bar opens a new session.
			string ticks = Bars(new[] { 10.0, 12.0 }, new[] { 15.0, 14.0 })
				+ Bars(new DateTime(2026, 3, 3, 9, 30, 0), new[] { 20.0, 21.0 });
			// The first bar's range is 12 − 10 = 2. The second bar averages to (2 × 2 + 3) / 3 =
			// 7/3, and the next day's bar restarts at its own range, 21 − 20 = 1.
			Run(atr, ticks, () => atr.Period = 3);

			// The gap up from the close of 12 makes the second bar's true range 3.
			Assert.Equal(new[] { 2.0, 7.0 / 3, 1.0 }, History(atr));
		}

		[Fact]
		public void HmaFollowsAStraightLineWithoutLag()
		{
			HMA hma = new HMA();
			Run(hma, Closes(Enumerable.Range(0, 12).Select(i => 100.0 + i).ToArray()), () => hma.Period = 4);

			// Closes rise by 1 a bar from 100, so the last bar's close is 111 and the bar before
			// it closed at 110.
			Assert.Equal(111, hma[0], 9);
			Assert.Equal(110, hma[1], 9);
		}

		[Fact]
		public void LinRegGivesTheFittedValueOnTheCurrentBar()
		{
			LinReg linReg = new LinReg();
			// The first two values equal their own closes, 10 and 14.
			Run(linReg, Closes(10, 14, 12), () => linReg.Period = 3);

			// 12, 14, 10 from newest back fit y = 13 - x.
			Assert.Equal(new[] { 10.0, 14.0, 13.0 }, History(linReg));
		}

		[Fact]
		public void MaxIsTheHighestOfTheLastPeriodBars()
		{
			MAX max = new MAX();
			Run(max, Closes(5, 9, 7, 6, 8, 4, 3, 10, 2), () => max.Period = 3);

			// The first bars take the maximum of the fewer closes they have, so bar 1 is the
			// higher of 5 and 9.
			Assert.Equal(new[] { 5.0, 9, 9, 9, 8, 8, 8, 10, 10 }, History(max));
		}

		[Fact]
		public void MinIsTheLowestOfTheLastPeriodBars()
		{
			MIN min = new MIN();
			Run(min, Closes(5, 9, 7, 6, 8, 4, 3, 10, 2), () => min.Period = 3);

			Assert.Equal(new[] { 5.0, 5, 5, 6, 6, 4, 3, 3, 2 }, History(min));
		}

		[Fact]
		public void StdDevIsThePopulationDeviationOfTheLastPeriodBars()
		{
			double[] closes = { 1, 2, 3, 5, 8, 8, 8, 2, 4 };
			StdDev stdDev = new StdDev();
			Run(stdDev, Closes(closes), () => stdDev.Period = 3);

			double[] history = History(stdDev);
			// Before Period bars exist, the bars there are: 1 and 2 on bar 1.
			Assert.Equal(0, history[0]);
			Assert.Equal(0.5, history[1], 9);
			// Bar 2 holds 1, 2 and 3: the squared deviations 1, 0 and 1 are divided by 3, not by
			// 2.
			Assert.Equal(Math.Sqrt(2.0 / 3), history[2], 9);
			for (int bar = 3; bar < closes.Length; bar++)
			{
				double mean = closes.Skip(bar - 2).Take(3).Average();
				Assert.Equal(Math.Sqrt(closes.Skip(bar - 2).Take(3).Sum(c => (c - mean) * (c - mean)) / 3), history[bar], 9);
			}
		}

		[Fact]
		public void WilliamsRPlacesTheCloseBetweenTheHighestHighAndLowestLow()
		{
			WilliamsR williamsR = new WilliamsR();
			// On the third bar the two-bar window spans a high of 110 and a low of 100, so the
			// close of 102 gives -100 × (110 − 102) / 10 = -80.
			Run(williamsR, Bars(new[] { 100.0, 102 }, new[] { 101.0, 110, 104 }, new[] { 103.0, 100, 102 }, new[] { 105.0, 106 }, new[] { 104.0 }, new[] { 104.0 }),
				() => williamsR.Period = 2);

			// The last window is flat at 104 and keeps the value before it.
			Assert.Equal(new[] { 0.0, 0, -80, 0, -100, -100 }, History(williamsR));
		}

		[Fact]
		public void StudiesCalledByTheCustomOnesFollowTheirFormulas()
		{
			string ticks = Closes(1, 2, 4, 8);
			SMA sma = new SMA();
			Run(sma, ticks, () => sma.Period = 3);
			Assert.Equal(new[] { 1, 1.5, 7.0 / 3, 14.0 / 3 }, History(sma));

			WMA wma = new WMA();
			Run(wma, ticks, () => wma.Period = 3);
			// On the last bar the weights 1, 2 and 3 fall on 2, 4 and 8: (2 + 8 + 24) / 6 = 34/6.
			Assert.Equal(new[] { 1, 8.0 / 5, 17.0 / 6, 34.0 / 6 }, History(wma));

			Sum sum = new Sum();
			Run(sum, ticks, () => sum.Period = 3);
			Assert.Equal(new[] { 1.0, 3, 7, 14 }, History(sum));

			Momentum momentum = new Momentum();
			Run(momentum, ticks, () => momentum.Period = 2);
			Assert.Equal(new[] { 0.0, 1, 3, 6 }, History(momentum));

			// With 1, 2, 4 the mean is 7/3 and the mean deviation 10/9.
			CCI cci = new CCI();
			Run(cci, Closes(1, 2, 4), () => cci.Period = 3);
			// The result is (4 − 7/3) / (0.015 × 10/9) = (5/3) × 60 = 100.
			Assert.Equal(100, cci[0], 9);

			// 10, 20 with factor 0.5: the EMA gives 15, its EMA 12.5 and that one's 11.25.
			DEMA dema = new DEMA();
			Run(dema, Closes(10, 20), () => dema.Period = 3);
			// The result is 2 × 15 − 12.5 = 17.5.
			Assert.Equal(17.5, dema[0], 9);
			TEMA tema = new TEMA();
			// The result is 3 × 15 − 3 × 12.5 + 11.25 = 18.75.
			Run(tema, Closes(10, 20), () => tema.Period = 3);
			Assert.Equal(18.75, tema[0], 9);
		}
	}
}
