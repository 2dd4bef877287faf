/*
 * Checks THelper's on-screen diagnostics against the stub game: per-slot timing of frame checks,
 * the list of pressed controls, and how the FPS coefficient follows the frame rate.
 */
using System.Linq;
using System.Threading;
using GTA;
using GTA.Native;
using Xunit;

public class DiagnosticsTests : GameTest
{
	[Fact]
	public void EachCheckOfAFrameKeepsItsOwnSlotWithTheLargestTime()
	{
		THelper.resetPerformanceCheck();
		// Frame one sleeps before its first check and frame two before its second, so slots 0 and
		// 1 should each keep about 60 ms while slot 2 stays near 0.
		foreach (int[] sleeps in new[] { new[] { 60, 0, 0 }, new[] { 0, 60, 0 } }) {
			THelper.clearPerformanceCheck();
			foreach (int ms in sleeps) {
				Thread.Sleep(ms);
				THelper.addPerformanceCheck();
			}
			THelper.performanceCheckShowInfo();
			Assert.Equal(3, THelper.performanceCheckList.Count);
		}
		Assert.InRange(THelper.performanceCheckList[0], 55, 1000);
		Assert.InRange(THelper.performanceCheckList[1], 55, 1000);
		Assert.InRange(THelper.performanceCheckList[2], 0, 50);
		Assert.All(calls(Hash.SET_TEXT_COLOUR), a => Assert.Equal(new object[] { 255, 255, 255, 255 }, a.Select(x => x.Value)));
	}

	[Fact]
	public void PressedControlsShowInWhiteWithTheirTimeKeepingTheLatest24()
	{
		// Controls 0 to 29 count as pressed, 30 in all; only the latest 24 are kept, so the list
		// runs from 6 to 29.
		Function.Answers[Hash.IS_CONTROL_JUST_PRESSED] = a => (int)a[1].Value < 30;
		THelper.showButtonPressed();

		string[] texts = calls(Hash._ADD_TEXT_COMPONENT_STRING).Select(a => (string)a[0].Value).ToArray();
		Assert.Equal(24, texts.Length);
		Assert.Matches(@"^6 - \d+:\d+:\d+$", texts[0]);
		Assert.StartsWith("29 - ", texts[23]);
		Assert.All(calls(Hash.SET_TEXT_COLOUR), a => Assert.Equal(new object[] { 255, 255, 255, 255 }, a.Select(x => x.Value)));
	}

	[Fact]
	public void FpsCoefficientMovesTowardTwoAt30Fps()
	{
		THelper.avgFPS = THelper.fpsBase;
		Game.FPS = 30;
		double first = THelper.getFPSCoef();
		for (int frame = 0; frame < 60; frame++)
			THelper.getFPSCoef();
		double later = THelper.getFPSCoef();
		// FPS is static, so it is set back before the asserts, leaving 60 for later tests even
		// when one fails.
		Game.FPS = 60;
		Assert.InRange(first, 1.05, 1.2);
		Assert.InRange(later, 1.9, 2);
	}
}
