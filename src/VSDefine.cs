/// <summary>
/// Shared string constants: the four directions (solutions keep their first letter, r l u d) and
/// the tile codes of the level strings.
/// </summary>
public static class VSDefine
{
	public const string RIGHT = "right";
	public const string LEFT = "left";
	public const string UP = "up";
	public const string DOWN = "down";

	public const string EMPTY_FLOOR = "E";
	public const string BLOCK = "B";
	public const string PORTAL = "P";
	public const string DIRECTIONAL_ARROW_DOWN = "DD";
	public const string DIRECTIONAL_ARROW_LEFT = "DL";
	public const string DIRECTIONAL_ARROW_UP = "DU";
	public const string DIRECTIONAL_ARROW_RIGHT = "DR";
	// A horizontal barrier stops vertical moves into or out of it, a vertical one horizontal moves.
	public const string BARRIER_HORIZONTAL = "BH";
	public const string BARRIER_VERTICAL = "BV";

	// Set only while playing: a floor tile once it is left. No level string holds these codes.
	public const string STEPPED_FLOOR = "S";
	public const string START = "ST";
}
