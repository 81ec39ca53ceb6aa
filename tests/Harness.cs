using System;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the app for each test: the server stand-in with its seed accounts, the host's
/// prefabs and scene builders, and the game's statics as a new process has them.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly GameServer.Server Server;

	protected SceneTest()
	{
		Server = GameServer.Server.Start();
		Host.Setup(Server.Url);
		UnityEngine.Random.InitState(7);
		Utils.SCENE = "Lobby";
		LobbyScript.nDaily = 0;
		LobbyScript.isDailyAviable = false;
		ScrollSnapRect._currentPage = 0;
		Engine.Exceptions.Clear();
	}

	protected GameServer.Account Player { get { return Server.Get(Host.PlayerId); } }

	/// <summary>Loads a scene and runs its first 10 seconds, as the host does.</summary>
	protected void Open(string scene) { Host.Start(scene); }

	/// <summary>A step as the example takes it on its command line.</summary>
	protected void Do(string step) { Host.Step(step); }

	protected string Show(string path) { return Host.Show(path); }

	public virtual void Dispose() { Server.Dispose(); }
}
