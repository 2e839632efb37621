using UnityEngine;

/// <summary>
/// Sign-in and real-time rooms for trading puzzles, turned into global events for the lobby.
/// </summary>
public class MultiplayerController : MonoBehaviour {

	public static MultiplayerController Instance;

	void Awake() {
		Instance = this;
	}

	public bool IsAuthenticated() { throw new System.NotImplementedException(); }
	public void SignInAndStartMPGame() { throw new System.NotImplementedException(); }
	public void CreateQuickGame() { throw new System.NotImplementedException(); }
	public void LeaveGame() { throw new System.NotImplementedException(); }
	public void SendUpdate(bool reliable, byte type, byte[] data) { throw new System.NotImplementedException(); }
	public static byte[] GetBytes(string text) { throw new System.NotImplementedException(); }
}
