// Test helper: runs the game as the host does (scene table, StartUp, frames, taps), against the
// game-server stand-in started once for the run on a free port of 127.0.0.1.
using System;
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
	static Process server;
	public static int Port { get; private set; }
	public static string DataPath { get; private set; }

	public static void EnsureServer()
	{
		if (server != null)
		{
			return;
		}
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		Port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Server.dll") + "\" " + Port);
		info.RedirectStandardOutput = true;
		info.RedirectStandardInput = true;
		info.UseShellExecute = false;
		server = Process.Start(info);
		server.OutputDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (Exception) { } };
		for (int i = 0; i < 100; i++)
		{
			try
			{
				using (TcpClient c = new TcpClient("127.0.0.1", Port)) { return; }
			}
			catch (SocketException)
			{
				System.Threading.Thread.Sleep(100);
			}
		}
		throw new Exception("server stand-in did not start");
	}

	// A new player: an empty player-data folder whose settings point at the server stand-in.
	public static void Start(string dataPath = null)
	{
		EnsureServer();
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

	public static T Find<T>() where T : Component
	{
		return EngineHost.FindAll<T>().FirstOrDefault(c => c != null && c.gameObject.activeInHierarchy);
	}

	public static void Tap(string target, params string[] fields)
	{
		Commands.Run(("tap " + target + " " + string.Join(" ", fields)).Trim());
	}

	// From the start to the lobby: splash, tap, loading, lobby.
	public static void ToLobby()
	{
		Start();
		Assert.True(Until(() => Find<BDSplashScreen>() != null || InScene("SplashScreenView")), "no splash");
		Tap("BDSplashScreen");
		Assert.True(Until(() => InScene("LobbyView")), "no lobby; scene " + SceneManager.GetActiveScene().name);
	}
}
