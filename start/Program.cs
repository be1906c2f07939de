// The start program: does the host's part of the Unity editor's play button. It parses the options,
// starts the stages-server stand-in on loopback, builds the scene and runs the frame loop with
// typed commands (see README.md).
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string save = "save";
		string language = "English";
		bool testMode = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--save" && i + 1 < args.Length) save = args[++i];
			else if (args[i] == "--language" && i + 1 < args.Length) language = args[++i];
			else if (args[i] == "--test-mode") testMode = true;
			else { Console.WriteLine("usage: [--save DIR] [--language NAME] [--test-mode]"); return 2; }
		}

		SystemLanguage systemLanguage;
		if (!Enum.TryParse(language, true, out systemLanguage))
		{
			Console.WriteLine("unknown language: " + language);
			return 2;
		}

		StagesServer server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STAGES_SERVER")))
		{
			server = new StagesServer(Path.GetFullPath("server"));
			Environment.SetEnvironmentVariable("STAGES_SERVER", server.Start(StagesServer.FreePort()));
		}

		Scene.Build(save, systemLanguage, testMode);
		// The loading overlay shows for 2 s and fades; the main menu opens at 2.5 s.
		Engine.Run(3f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (line == "quit") break;
			string answer = Scene.Command(line);
			if (answer != null) Console.WriteLine(answer);
			if (Engine.HasQuit) break;
		}

		if (server != null) server.Stop();
		return 0;
	}
}
