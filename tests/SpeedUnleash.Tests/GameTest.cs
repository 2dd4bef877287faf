using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using GTA.Native;
using Xunit;

// The game's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs in a new game folder with scripts/ and the link Scripts, as the host makes them,
/// and starts with no native calls or answers left from another test.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		string folder = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(folder, "scripts"));
		Process.Start(new ProcessStartInfo("ln", "-s scripts Scripts") { WorkingDirectory = folder }).WaitForExit();
		Environment.CurrentDirectory = folder;
		Function.Calls.Clear();
		Function.Answers.Clear();
	}

	protected static List<InputArgument[]> calls(Hash hash)
	{
		return Function.Calls.Where(c => c.Key == hash).Select(c => c.Value).ToList();
	}
}
