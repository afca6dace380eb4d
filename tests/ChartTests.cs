/*
 * Runs the chart program's entry point in-process with a study name, a tick file and property
 * settings, capturing what it prints, then checks its exit code, its per-bar lines, the PNG it
 * paints and where a drawn object lands.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
	public class ChartTests
	{
		static int Chart(out string printed, params string[] args)
		{
			// Both streams go to one writer, so refusal messages are checked in the same text as
			// bar lines; the finally block restores them and fills printed even if Main throws.
			TextWriter console = Console.Out, errors = Console.Error;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			Console.SetError(output);
			try
			{
				return global::Chart.Program.Main(args);
			}
			finally
			{
				Console.SetOut(console);
				Console.SetError(errors);
				printed = output.ToString();
			}
		}

		[Fact]
		public void ChartPrintsEachBarWithItsPlotsAndPaintsThePng()
		{
			string ticks = Path.GetTempFileName(), png = Path.GetTempFileName();
			File.WriteAllText(ticks, Replays.Closes(10, 20));
			string printed;

			Assert.Equal(0, Chart(out printed, "EMA", ticks, "Period=3", "--png", png));

			// With Period=3 the EMA weight is 2 / (3 + 1) = 0.5, so bar 1 is 10 + 0.5 × (20 − 10)
			// = 15.
			Assert.Equal(new[] { "2026-03-02 09:30 bar 0 O=10 H=10 L=10 C=10 V=10 EMA=10", "2026-03-02 09:31 bar 1 O=20 H=20 L=20 C=20 V=10 EMA=15" },
				printed.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
		}

		[Fact]
		public void ChartPaintsADrawnObjectInItsBarsColumn()
		{
			string ticks = Path.GetTempFileName(), png = Path.GetTempFileName(), printed;
			File.WriteAllText(ticks, Replays.SampleTicks);
			Assert.Equal(0, Chart(out printed, "SOLDERIOPrecisionTrend", ticks, "ShowMe=true", "--png", png));
			Assert.Contains("bar 35 draw diamond Buy35 at bar 35", printed);

			// Above the plots at 0, the only green is the diamond; a bar is 1180 / 250 pixels wide.
			int[] columns;
			using (Bitmap chart = new Bitmap(png))
				columns = Enumerable.Range(0, chart.Width).SelectMany(x => Enumerable.Range(0, 400).Where(y => chart.GetPixel(x, y).ToArgb() == Color.Green.ToArgb()).Select(y => x)).ToArray();
			Assert.NotEmpty(columns);
			// The width rounds down to 4 pixels, so bar 35's column spans x = 140 to 144.
			Assert.InRange(columns.Average(), 35 * 4, 36 * 4);
		}

		[Theory]
		[InlineData("unknown indicator Nothing", "Nothing")]
		[InlineData("EMA has no property Periods=3", "EMA", "Periods=3")]
		[InlineData("EMA has no property Value=3", "EMA", "Value=3")]
		[InlineData("Period: x is not a Int32", "EMA", "Period=x")]
		public void ChartRefusesWhatTheStudyDoesNotHave(string message, params string[] args)
		{
			string printed;
			// The tick path goes second so each case varies only the study and its properties;
			// exit code 2 marks a refusal.
			Assert.Equal(2, Chart(out printed, new[] { args[0], "ticks.csv" }.Concat(args.Skip(1)).ToArray()));
			Assert.StartsWith(message, printed);
		}
	}
}
