using UnityEngine;
using System.Text;
using Services;

/// <summary>
/// Sign-in and real-time rooms for trading puzzles, turned into global events for the lobby.
/// </summary>
public class MultiplayerController : MonoBehaviour, IRoomListener {

	public static MultiplayerController Instance;

	/// <summary>
	/// Set when this player leaves, so the room's answer to it is not told as the other player leaving.
	/// </summary>
	private bool _leftByPlayer;

	void Awake() {
		Instance = this;
	}

	#region Calls
	public bool IsAuthenticated() {
		return Multiplayer.IsAuthenticated;
	}

	/// <summary>
	/// Signs in only; the lobby starts the game from EVENT_SIGN_IN.
	/// </summary>
	public void SignInAndStartMPGame() {
		Multiplayer.SignIn(OnSignIn);
	}

	public void CreateQuickGame() {
		_leftByPlayer = false;
		Multiplayer.CreateQuickGame(this);
	}

	public void LeaveGame() {
		_leftByPlayer = true;
		Multiplayer.LeaveRoom();
	}

	/// <summary>
	/// One message: the type byte, then the data (none for null).
	/// </summary>
	public void SendUpdate(bool reliable, byte type, byte[] data) {
		byte[] message = new byte[1 + (data == null ? 0 : data.Length)];
		message[0] = type;
		if (data != null) {
			data.CopyTo(message, 1);
		}
		Multiplayer.SendMessage(reliable, message);
	}

	public static byte[] GetBytes(string text) {
		return Encoding.UTF8.GetBytes(text);
	}
	#endregion

	#region Service answers
	void OnSignIn(bool success) {
		this.DispatchGlobalEvent("EVENT_SIGN_IN", success);
	}

	/// <summary>
	/// A room that fails to connect is not told: the lobby's timeout takes over.
	/// </summary>
	public void OnRoomConnected(bool success) {
		if (success) {
			this.DispatchGlobalEvent("EVENT_CONNECTED");
		}
	}

	public void OnLeftRoom() {
		if (!_leftByPlayer) {
			this.DispatchGlobalEvent("EVENT_LEAVE_ROOM");
		}
	}

	public void OnPeersDisconnected(string[] participantIds) {
		this.DispatchGlobalEvent("EVENT_LEAVE_ROOM");
	}

	/// <summary>
	/// Gives the type as a char and the rest of the message as text (the puzzle of a 'B').
	/// </summary>
	public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data) {
		this.DispatchGlobalEvent("EVENT_DATA_RECEIVED", (char)data[0], Encoding.UTF8.GetString(data, 1, data.Length - 1));
	}
	#endregion
}
