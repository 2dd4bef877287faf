// Stand-in for the host's part of ScriptHookVDotNet in GTA V: not the game. In its game folder (the
// current folder) it loads every .dll in scripts/, creates each Script subclass in it, then reads
// commands from standard input (wait MS, key NAME, hold NAME, release NAME, vehicle MODEL, leave).
// It prints each native call, a script's exception, and a frame's draw calls when they change.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GTA;
using GTA.Native;

static class Program
{
	static readonly List<Script> scripts = new List<Script>();
	static readonly Dictionary<Script, long> nextTick = new Dictionary<Script, long>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static readonly List<string> frame = new List<string>();
	static List<string> lastFrame = new List<string>();

	static void Main()
	{
		// The scripts name both scripts\ and Scripts\, and Mono folds no letter case.
		Directory.CreateDirectory("scripts");
		if (!Directory.Exists("Scripts"))
			Process.Start("ln", "-s scripts Scripts").WaitForExit();
		// The game's answer while no on-screen keyboard is shown.
		Function.Answers[Hash.UPDATE_ONSCREEN_KEYBOARD] = a => 3;

		foreach (string file in Directory.GetFiles("scripts", "*.dll"))
			foreach (Type type in Assembly.LoadFrom(file).GetTypes().Where(t => t.IsSubclassOf(typeof(Script)) && !t.IsAbstract))
				Run(type.Name, () => scripts.Add((Script)Activator.CreateInstance(type)));
		foreach (Script script in scripts)
			nextTick[script] = clock.ElapsedMilliseconds;
		Console.WriteLine("scripts: " + string.Join(", ", scripts.Select(s => s.GetType().Name)));

		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string arg = words.Length > 1 ? words[1] : "";
			Ped player = Game.Player.Character;
			switch (words[0]) {
			case "wait":
				Wait(int.Parse(arg));
				break;
			case "key":
				Keys key = ParseKey(arg);
				foreach (Script script in scripts)
					Run(script.GetType().Name, () => { script.RaiseKeyDown(key); script.RaiseKeyUp(key); });
				break;
			case "hold":
				Game.PressedKeys.Add(ParseKey(arg));
				break;
			case "release":
				Game.PressedKeys.Remove(ParseKey(arg));
				break;
			case "vehicle":
				player.SetIntoVehicle(World.CreateVehicle(arg, player.Position), VehicleSeat.Driver);
				Console.WriteLine("player in " + player.CurrentVehicle);
				break;
			case "leave":
				player.Task.LeaveVehicle();
				Console.WriteLine("player on foot");
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
		}
	}

	static Keys ParseKey(string name)
	{
		return (Keys)Enum.Parse(typeof(Keys), name, true);
	}

	// Runs every script's Tick on its Interval for ms real milliseconds; a frame is one round in
	// which any script ticked.
	static void Wait(int ms)
	{
		long end = clock.ElapsedMilliseconds + ms;
		while (clock.ElapsedMilliseconds < end) {
			bool ticked = false;
			foreach (Script script in scripts) {
				if (clock.ElapsedMilliseconds < nextTick[script])
					continue;
				nextTick[script] = clock.ElapsedMilliseconds + script.Interval;
				Run(script.GetType().Name, script.RaiseTick);
				ticked = true;
			}
			if (ticked)
				EndFrame();
			System.Threading.Thread.Sleep(1);
		}
	}

	static void Run(string name, Action action)
	{
		try {
			action();
		} catch (Exception ex) {
			Console.WriteLine(name + ": " + (ex.InnerException ?? ex));
		}
		PrintCalls();
	}

	static bool IsDraw(Hash hash)
	{
		string name = hash.ToString();
		return name.StartsWith("DRAW_") || name.StartsWith("_DRAW_") || name.Contains("_TEXT_");
	}

	// Native calls print as they come; draw calls are kept for the frame.
	static void PrintCalls()
	{
		foreach (var call in Function.Calls)
			if (IsDraw(call.Key))
				frame.Add(Function.Format(call));
			else
				Console.WriteLine(Function.Format(call));
		Function.Calls.Clear();
	}

	static void EndFrame()
	{
		if (!frame.SequenceEqual(lastFrame)) {
			Console.WriteLine(frame.Count == 0 ? "frame: nothing drawn" : "frame:");
			foreach (string call in frame)
				Console.WriteLine("  " + call);
			lastFrame = new List<string>(frame);
		}
		frame.Clear();
	}
}
