/// <summary>
/// A swipe's direction, also the direction of arrows and teleports.
/// </summary>
public enum Swipe {
	UP,
	DOWN,
	LEFT,
	RIGHT
}
