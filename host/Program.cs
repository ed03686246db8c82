// The engine's part of a run: hands the engine stand-in the scene table, loads StartUp,
// runs frames, and turns typed lines into taps, drags, key presses and frames.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers each scene name with the class at its root and an optional setup, then fills in the
/// shared prefabs once.
/// </summary>
public static class SceneTable
{
	// Scene name to the class at its root; each scene file of the game would hold that object.
	static readonly string[,] roots = {
		{ "StartUp", "LoadLevelAsync" },
		{ "SplashScreenView", "SplashSceneController" },
		{ "LoadingView", "LoadingSceneController" },
		{ "AnnouncementView", "AnnouncementSceneController" },
		{ "LobbyView", "LobbySceneController" },
		{ "GameScene", "SolitaireGameSceneController" },
		{ "HighStakes", "HighStakesSceneController" },
		{ "Pirates", "PiratesSceneController" },
		{ "LogoutView", "RelaunchGame" },
	};

	public static void Register()
	{
		for (int i = 0; i < roots.GetLength(0); i++)
		{
			// The class is looked up in the assembly named Game; a missing one is logged and that
			// scene is skipped, leaving it unregistered.
			Type root = Type.GetType(roots[i, 1] + ", Game");
			if (root == null)
			{
				Console.WriteLine("[host] scene " + roots[i, 0] + ": class " + roots[i, 1] + " is not in the build");
				continue;
			}
			// Scenes without a branch below register with no setup.
			Action<Component> setup = null;
			if (roots[i, 0] == "StartUp")
			{
				// The StartUp root's public field named scene is set so that its load heads to
				// SplashScreenView.
				setup = c => c.GetType().GetField("scene").SetValue(c, "SplashScreenView");
			}
			else if (roots[i, 0] == "LobbyView")
			{
				setup = LobbyStages;
			}
			else if (roots[i, 0] == "GameScene")
			{
				setup = KlondikeTableLayout.Setup;
			}
			else if (roots[i, 0] == "AnnouncementView")
			{
				setup = AnnouncementAnimationEvents.Setup;
			}
			EngineHost.RegisterScene(roots[i, 0], root, setup);
		}
		// These run once, after every scene is registered and before StartUp is loaded.
		HighStakesPrefabs.Setup();
		SideFeaturePrefabs.Setup();
		AgeGatePrefabs.Setup();
		LeaderboardPrefabs.Setup();
		StorePrefabs.Setup();
		RoundPrefabs.Setup();
		GiftingPrefabs.Setup();
		OptionsPrefabs.Setup();
	}

	// The lobby scene's stage lists: the common one and the high rollers'.
	static void LobbyStages(Component root)
	{
		LobbyStagesController stages = ((LobbySceneController)root).StageController;
		// The common list is reached through GetComponent, while the high rollers' field is
		// already a StagesController.
		stages.commonStagesControllerPrefab.GetComponent<StagesController>().lobbyKey = "default";
		stages.highRollerStagesControllerPrefab.lobbyKey = BingoPop.LOBBY_HIGH_ROLLER;
		// Runs after both lobby keys are set, as LobbySceneContent expects.
		LobbySceneContent.Setup((LobbySceneController)root);
	}

	// Starts the game as the engine would: the first scene, then frames until it settles.
	public static void Start(string persistentDataPath)
	{
		// Reset comes first so registration and the first load work against a fresh host and data
		// path.
		EngineHost.Reset(persistentDataPath);
		Register();
		SceneManager.LoadScene("StartUp");
	}
}

public static class Commands
{
	public const int SettleFrames = 150;

	// Runs one typed line; returns false when the run should end.
	public static bool Run(string line)
	{
		// Splits on spaces and tabs; a blank line does nothing and runs no frames.
		string[] words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return true;
		}
		switch (words[0])
		{
		case "quit":
			EngineHost.Quit();
			return false;
		case "frames":
			// For example "frames 30" runs 30 frames, and "frames" runs one; neither adds the
			// settle frames.
			EngineHost.Frames(words.Length > 1 ? int.Parse(words[1]) : 1);
			return !EngineHost.QuitRequested;
		case "key":
			// The key name is matched without regard to case, so "key escape" and "key Escape" are
			// the same.
			EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
			break;
		case "tap":
			{
				string name;
				int index;
				Target(words[1], out name, out index);
				Dictionary<string, string> fields = new Dictionary<string, string>();
				// For example "tap Buy#2 count=5" taps the third Buy with fields {count: "5"}; a
				// repeated key keeps its last value, and a word without '=' throws.
				for (int i = 2; i < words.Length; i++)
				{
					int eq = words[i].IndexOf('=');
					fields[words[i].Substring(0, eq)] = words[i].Substring(eq + 1);
				}
				EngineHost.Tap(name, index, fields);
			}
			break;
		case "swipe":
			{
				string name;
				int index;
				Target(words[1], out name, out index);
				EngineHost.Swipe(name, index);
			}
			break;
		case "drag":
			{
				string from, to;
				int fromIndex, toIndex;
				Target(words[1], out from, out fromIndex);
				Target(words[2], out to, out toIndex);
				EngineHost.Drag(from, fromIndex, to, toIndex);
			}
			break;
		default:
			// An unknown word is reported and runs no frames.
			Console.WriteLine("[host] unknown command: " + words[0] + " (tap, drag, key, frames, quit)");
			return true;
		}
		// Key, tap, swipe and drag each get 150 frames afterwards to let the game settle.
		EngineHost.Frames(SettleFrames);
		return !EngineHost.QuitRequested;
	}

	static void Target(string word, out string name, out int index)
	{
		// "Card#3" gives name Card and index 3; "Card" gives index 0.
		int hash = word.IndexOf('#');
		name = hash < 0 ? word : word.Substring(0, hash);
		index = hash < 0 ? 0 : int.Parse(word.Substring(hash + 1));
	}
}

public static class Program
{
	public static void Main(string[] args)
	{
		// The data path is the first argument, or playerdata under the working directory.
		string data = args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
		EngineHost.SceneLoaded += name => Console.WriteLine("[host] scene loaded: " + name);
		SceneTable.Start(data);
		EngineHost.Frames(Commands.SettleFrames);
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			try
			{
				if (!Commands.Run(line))
				{
					break;
				}
			}
			catch (Exception e)
			{
				// A bad line, such as a missing word or a number that does not parse, is printed,
				// and reading goes on.
				Console.WriteLine("[host] " + e.Message);
			}
		}
		// Reached when input ends or quit was typed; Quit is called here only if it has not
		// already been requested.
		if (!EngineHost.QuitRequested)
		{
			EngineHost.Quit();
		}
	}
}
