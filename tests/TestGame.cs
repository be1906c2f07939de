// The tests' harness: the scene that the start program builds, in a fresh save folder, with the
// stages-server stand-in on a free loopback port, driven by the start program's commands.
using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class TestGame : IDisposable
{
	public readonly string Folder;
	public readonly StagesServer Server;
	public readonly StringBuilder Log = new StringBuilder();

	public TestGame(bool testMode = false, string folder = null)
	{
		Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Server = new StagesServer(Path.Combine(Folder, "server"));
		WWW.serverOverride = Server.Start(StagesServer.FreePort());
		Engine.Log = s => Log.AppendLine(s);
		Start(testMode);
	}

	/// <summary>Starts the program again on the same save folder, as a second run would.</summary>
	public void Start(bool testMode = false, SystemLanguage language = SystemLanguage.English)
	{
		Log.Clear();
		Scene.Build(Path.Combine(Folder, "save"), language, testMode);
		Engine.Run(3f);
	}

	/// <summary>Runs a command as typed; fails the test on a command that finds nothing.</summary>
	public string Do(string command)
	{
		string answer = Scene.Command(command);
		Assert.True(answer == null || command == "look", command + ": " + answer);
		return answer;
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands) Do(command);
	}

	public string Look()
	{
		return Scene.Look();
	}

	/// <summary>Moves as keys: r, l, u, d.</summary>
	public void Play(string moves)
	{
		foreach (char c in moves) Do("key " + "daws"["rlud".IndexOf(c)]);
	}

	/// <summary>Whether the screen shows the text of that key.</summary>
	public bool Shows(string key)
	{
		return Look().Contains(Localization.Get(key));
	}

	public void Dispose()
	{
		Engine.Reset();
		Server.Stop();
		WWW.serverOverride = null;
		Engine.Log = Console.WriteLine;
		try { Directory.Delete(Folder, true); } catch (IOException) { }
	}
}
