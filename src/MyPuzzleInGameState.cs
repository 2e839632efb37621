using UnityEngine;

/// <summary>
/// Plays a puzzle the player made or received.
/// </summary>
public class MyPuzzleInGameState : BasicGameState {

	public override void OnStart() { throw new System.NotImplementedException(); }
}
