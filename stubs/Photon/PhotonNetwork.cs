// Stand-in for Photon PUN: a local Photon with no other players. Connecting, lobbies and rooms work for
// this one player (a random join always fails: there is no open room), and every callback reaches the
// active behaviours by name on a later frame. RPCs run on their own object for All targets only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum LobbyType { Default, SqlLobby, AsyncRandomLobby }
public enum MatchmakingMode { FillRoom, SerialMatching, RandomMatching }

public class TypedLobby
{
	public string Name;
	public LobbyType Type;
	public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
}

public class RoomOptions
{
	public byte MaxPlayers;
	public int PlayerTtl;
	public ExitGames.Client.Photon.Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public class PhotonPlayer
{
	public int ID;
}

public class Room
{
	public string name;
	public int playerCount = 1;
	public bool open = true;
	public bool visible = true;
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet, ExitGames.Client.Photon.Hashtable expectedValues, bool webForward)
	{
		foreach (var kv in propertiesToSet) customProperties[kv.Key] = kv.Value;
	}
}

public class NetworkingPeer
{
	public bool SendOutgoingCommands() { return false; }
}

public static class PhotonNetwork
{
	public static bool connected;
	public static bool insideLobby;
	public static bool autoJoinLobby = true;
	public static TypedLobby lobby;
	public static Room room;
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	static readonly List<Action> pending = new List<Action>();
	static bool hooked;
	static string lastRoom;

	public static bool inRoom { get { return room != null; } }

	/// <summary>Runs a change and its callback on the next frame, as the network would answer.</summary>
	static void Later(Action a)
	{
		if (!hooked)
		{
			hooked = true;
			Engine.FrameHooks += Dispatch;
			Engine.Resetting += () => { pending.Clear(); connected = false; insideLobby = false; room = null; lobby = null; autoJoinLobby = true; };
		}
		pending.Add(a);
	}

	static void Dispatch()
	{
		var now = pending.ToList();
		pending.Clear();
		foreach (var a in now) a();
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		Later(() => { connected = true; Engine.Broadcast("OnConnectedToMaster"); });
		return true;
	}

	public static bool Reconnect()
	{
		Later(() => { connected = true; Engine.Broadcast("OnConnectedToMaster"); });
		return true;
	}

	public static bool JoinLobby(TypedLobby typedLobby)
	{
		Later(() => { lobby = typedLobby; insideLobby = true; Engine.Broadcast("OnJoinedLobby"); });
		return true;
	}

	public static bool JoinRandomRoom(ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
	{
		Later(() => Engine.Broadcast("OnPhotonRandomJoinFailed"));
		return true;
	}

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		Later(() =>
		{
			room = new Room { name = roomName };
			if (roomOptions != null && roomOptions.CustomRoomProperties != null) room.SetCustomProperties(roomOptions.CustomRoomProperties, null, false);
			lastRoom = roomName;
			insideLobby = false;
			Engine.Broadcast("OnCreatedRoom");
			Engine.Broadcast("OnJoinedRoom");
		});
		return true;
	}

	public static bool ReJoinRoom(string roomName)
	{
		Later(() =>
		{
			if (roomName != lastRoom) { Engine.Broadcast("OnPhotonJoinRoomFailed"); return; }
			room = room ?? new Room { name = roomName };
			Engine.Broadcast("OnJoinedRoom");
		});
		return true;
	}

	public static bool LeaveRoom()
	{
		Later(() => { room = null; Engine.Broadcast("OnLeftRoom"); });
		return true;
	}

	public static void Disconnect()
	{
		Later(() =>
		{
			connected = false; insideLobby = false; room = null;
			Engine.Broadcast("OnDisconnectedFromPhoton");
		});
	}
}

public class PhotonView : MonoBehaviour
{
	/// <summary>All targets run the [PunRPC] method on this object at once; nothing is sent to others.</summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (target != PhotonTargets.All && target != PhotonTargets.AllBuffered && target != PhotonTargets.AllViaServer && target != PhotonTargets.AllBufferedViaServer) return;
		foreach (var b in GetComponents<MonoBehaviour>())
		{
			var m = b.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.FirstOrDefault(x => x.Name == methodName && x.IsDefined(typeof(PunRPC), true));
			if (m != null) Engine.Invoke(b, methodName, parameters);
		}
	}
}
