/// <summary>
/// An enemy's behaviour state; a new enemy starts Idle.
/// </summary>
public enum AIMode {
	Idle,
	Alert,
	Combat
}
