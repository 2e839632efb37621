// Plain stand-in for the real-time multiplayer service with sign-in, a host that is not rebuilt. Sign-in succeeds as a
// local player. A quick game waits for an opponent that only a test provides (ConnectOpponent); no one arrives on
// their own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
	public interface IRoomListener
	{
		void OnRoomConnected(bool success);
		void OnLeftRoom();
		void OnPeersDisconnected(string[] participantIds);
		void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
	}

	public static class Multiplayer
	{
		public static bool IsAuthenticated { get; private set; }

		static IRoomListener listener;
		static Peer peer;

		static Multiplayer()
		{
			Engine.OnReset += () =>
			{
				IsAuthenticated = false;
				listener = null;
				peer = null;
			};
		}

		// Answers a second later, as a sign-in over the network would.
		public static void SignIn(Action<bool> onDone)
		{
			new GameObject("SignIn").AddComponent<SignInAnswer>().onDone = onDone;
		}

		class SignInAnswer : MonoBehaviour
		{
			public Action<bool> onDone;

			void Start()
			{
				Invoke("Answer", 1f);
			}

			void Answer()
			{
				IsAuthenticated = true;
				if (onDone != null) Call(() => onDone(true));
				Destroy(gameObject);
			}
		}

		// Opens a room and waits for an opponent; a room already open is given up without a call.
		public static void CreateQuickGame(IRoomListener roomListener)
		{
			listener = roomListener;
			peer = null;
		}

		// For tests: an opponent joins the waiting room; the listener hears OnRoomConnected(true).
		public static Peer ConnectOpponent()
		{
			if (listener == null) throw new InvalidOperationException("no quick game is waiting for an opponent");
			peer = new Peer();
			IRoomListener l = listener;
			Call(() => l.OnRoomConnected(true));
			return peer;
		}

		// To the connected opponent's inbox (Peer.Received); nothing when there is none.
		public static void SendMessage(bool reliable, byte[] data)
		{
			if (peer != null && data != null) peer.Received.Add((byte[])data.Clone());
		}

		// This player leaves: the listener hears OnLeftRoom and the opponent gets nothing more.
		public static void LeaveRoom()
		{
			IRoomListener l = listener;
			listener = null;
			peer = null;
			if (l != null) Call(() => l.OnLeftRoom());
		}

		internal static bool IsCurrent(Peer p, out IRoomListener l)
		{
			l = listener;
			return p == peer && l != null;
		}

		internal static void PeerLeft(Peer p)
		{
			IRoomListener l;
			if (!IsCurrent(p, out l)) return;
			peer = null;
			Call(() => l.OnPeersDisconnected(new[] { p.Id }));
		}

		internal static void Call(Action call)
		{
			try
			{
				call();
			}
			catch (Exception e)
			{
				Engine.LogException(e);
			}
		}
	}

	// The opponent in a test: what this player sent it, and what it sends back.
	public class Peer
	{
		public readonly string Id = "opponent";
		public readonly List<byte[]> Received = new List<byte[]>();

		public void Send(byte[] data, bool reliable = true)
		{
			IRoomListener l;
			if (Multiplayer.IsCurrent(this, out l)) Multiplayer.Call(() => l.OnRealTimeMessageReceived(reliable, Id, data));
		}

		// The opponent leaves: the listener hears OnPeersDisconnected with its id.
		public void Leave()
		{
			Multiplayer.PeerLeft(this);
		}
	}
}
