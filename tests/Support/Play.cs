// Test helper: runs the game as the host does (scene table, StartUp, frames, taps), against the
// game-server stand-in started once for the run on a free port of 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// One server stand-in a data set: the default data, or a folder of tests/data whose files replace its own.
	static readonly Dictionary<string, int> servers = new Dictionary<string, int>();
	public static int Port { get; private set; }
	public static string DataPath { get; private set; }

	public static void EnsureServer(string data)
	{
		int port;
		if (servers.TryGetValue(data ?? "", out port))
		{
			Port = port;
			return;
		}
		// A server that exits at once (its port taken meanwhile by an outgoing connection) is started again on another.
		for (int attempt = 0; attempt < 3; attempt++)
		{
			if (StartServer(data))
			{
				return;
			}
		}
		throw new Exception("server stand-in did not start");
	}

	static bool StartServer(string data)
	{
		int port;
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string args = "\"" + Path.Combine(AppContext.BaseDirectory, "Server.dll") + "\" " + port;
		if (data != null)
		{
			args += " \"" + Path.Combine(AppContext.BaseDirectory, "data", data) + "\"";
		}
		ProcessStartInfo info = new ProcessStartInfo("dotnet", args);
		info.RedirectStandardOutput = true;
		info.RedirectStandardInput = true;
		info.UseShellExecute = false;
		Process server = Process.Start(info);
		server.OutputDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (Exception) { } };
		for (int i = 0; i < 300 && !server.HasExited; i++)
		{
			try
			{
				using (TcpClient c = new TcpClient("127.0.0.1", port)) { }
				// Up when it answers its first request, so the game's first network check finds it.
				using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
				{
					http.GetStringAsync("http://127.0.0.1:" + port + "/status").Wait();
				}
				servers[data ?? ""] = port;
				Port = port;
				return true;
			}
			catch (Exception)
			{
				System.Threading.Thread.Sleep(100);
			}
		}
		if (!server.HasExited)
		{
			server.Kill();
		}
		return false;
	}

	// A new player: an empty player-data folder whose settings point at the server stand-in.
	public static void Start(string serverData = null, string dataPath = null)
	{
		EnsureServer(serverData);
		// A new player is not signed in to the social stand-in that an earlier test used.
		Facebook.Unity.FB.LogOut();
		Authenticator.facebookId = null;
		// The time of the last stage tap is a static that outlives a run: a real start has a fresh one.
		StageView.lastStageClickTime = 0;
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		File.WriteAllText(Path.Combine(DataPath, "BingoEnvironment.json"),
			"{ \"serverBaseUrl\": \"http://127.0.0.1:" + Port + "\", \"assetDeliveryUrl\": \"http://127.0.0.1:" + Port + "\", \"networkStatusUrl\": \"http://127.0.0.1:" + Port + "/status\" }");
		SceneTable.Start(DataPath);
	}

	public static bool Until(Func<bool> condition, int maxFrames = 3000)
	{
		return EngineHost.RunUntil(condition, maxFrames);
	}

	public static bool InScene(string name)
	{
		return SceneManager.GetActiveScene().name == name;
	}

	// The view on top of the view stack (scenes after the splash load additively).
	public static StackableViewController View
	{
		get { return Singleton<BingoPop>.Instance.viewStackController.CurrentView; }
	}

	public static T Find<T>() where T : Component
	{
		return EngineHost.FindAll<T>().FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy);
	}

	public static void Tap(string target, params string[] fields)
	{
		Commands.Run(("tap " + target + " " + string.Join(" ", fields)).Trim());
	}

	// From the start to the lobby: splash, tap, loading, lobby (a player past the tutorial).
	public static void ToLobby(string serverData = "lobby", string dataPath = null)
	{
		Start(serverData, dataPath);
		EngineHost.Frames(Commands.SettleFrames);
		Assert.True(InScene("SplashScreenView"), "no splash");
		Tap("BDSplashScreen");
		Assert.True(Until(() => View is LobbySceneController), "no lobby; view " + View);
	}

	// What the game writes to the log while the action runs.
	public static string Log(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}
}
