using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using Xunit;

public class SpeedUnleashTests : GameTest
{
	private static SpeedUnleash startedScript()
	{
		var script = new SpeedUnleash();
		// The script does its start work only once 200 ms have passed.
		Thread.Sleep(210);
		script.RaiseTick();
		return script;
	}

	private static string[] textsDrawn()
	{
		return calls(Hash._ADD_TEXT_COMPONENT_STRING).Select(a => (string)a[0].Value).ToArray();
	}

	[Fact]
	public void StartWaits200msThenWritesHotkeysSignalAndSettings()
	{
		var script = new SpeedUnleash();
		// A tick inside the first 200 ms writes nothing.
		script.RaiseTick();
		Assert.False(File.Exists("scripts/NIBScripts.ini"));

		Thread.Sleep(210);
		script.RaiseTick();
		Assert.Equal("[hotkeys]\nhkShowMenu=N\nhkShowMenuKeyTwo=LControlKey\n", File.ReadAllText("scripts/NIBScripts.ini"));
		// This file signals that the mod is present.
		Assert.Equal("SpeedUnleash", File.ReadAllText("Scripts/SpeedUnleash.nibmod"));
		var ini = new CustomIniFile("");
		Assert.StartsWith("http://", ini.ReadINI("help", "hotkeys", ""));
		Assert.Equal("2000", ini.ReadINI("speedLimit", "general", ""));
	}

	[Theory]
	[InlineData("150", 150f)]
	[InlineData("3000", 2000f)]
	[InlineData("fast", 2000f)]
	public void EachNewVehicleIsCappedAtTheIniLimitButNeverAbove2000(string limit, float expected)
	{
		// 150 is kept, 3000 is cut to 2000, and the unreadable "fast" falls back to 2000.
		File.WriteAllText("Scripts/SpeedUnleash.ini", "[general]\nspeedLimit=" + limit + "\n");
		var script = startedScript();
		Vehicle car = World.CreateVehicle("adder", Vector3.Zero);
		Game.Player.Character.SetIntoVehicle(car, VehicleSeat.Driver);
		Function.Calls.Clear();

		// There are two ticks but only one cap, because a vehicle is capped once, when it is new.
		script.RaiseTick();
		script.RaiseTick();
		InputArgument[] cap = Assert.Single(calls(Hash.SET_ENTITY_MAX_SPEED));
		Assert.Same(car, cap[0].Value);
		Assert.Equal(expected, cap[1].Value);
	}

	[Fact]
	public void MenuOpensOnTheSignalIsDrawnAndClosesOnItsCloseItem()
	{
		Function.Answers[Hash.UPDATE_ONSCREEN_KEYBOARD] = a => 3;
		var script = startedScript();
		var scriptsIni = new CustomIniFile("scripts/NIBScripts.ini");
		scriptsIni.WriteINI("menu", "display", "SpeedUnleash");
		Thread.Sleep(1000);
		Function.Calls.Clear();

		script.RaiseTick();
		// Reading the signal consumes it, leaving the key empty.
		Assert.Equal("", scriptsIni.ReadINI("menu", "display", "unread"));
		Assert.Equal(new[] { "SpeedUnleash", "Close" }, textsDrawn());

		// Down then Enter picks the Close item.
		script.RaiseKeyDown(Keys.Down);
		script.RaiseKeyDown(Keys.Enter);
		Function.Calls.Clear();
		script.RaiseTick();
		Assert.Empty(textsDrawn());
	}

	[Fact]
	public void MenuClosesOnBothHotkeysAndIgnoresKeysWhileTheKeyboardIsOpen()
	{
		var script = startedScript();
		new CustomIniFile("scripts/NIBScripts.ini").WriteINI("menu", "display", "SpeedUnleash");
		Thread.Sleep(1000);
		script.RaiseTick();

		Function.Answers[Hash.UPDATE_ONSCREEN_KEYBOARD] = a => 0;
		// Keys pressed while the keyboard answer is 0 are ignored. With 3, N alone does not close
		// the menu either.
		script.RaiseKeyDown(Keys.Enter);
		Function.Answers[Hash.UPDATE_ONSCREEN_KEYBOARD] = a => 3;
		script.RaiseKeyDown(Keys.N);
		Function.Calls.Clear();
		script.RaiseTick();
		Assert.Contains("Close", textsDrawn());

		// N closes the menu only while LControlKey is held.
		Game.PressedKeys.Add(Keys.LControlKey);
		script.RaiseKeyDown(Keys.N);
		Game.PressedKeys.Clear();
		Function.Calls.Clear();
		script.RaiseTick();
		Assert.Empty(textsDrawn());
	}
}
