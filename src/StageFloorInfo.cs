/*
 * Describes one grid cell's value and the player standing on it, if any.
 */
using UnityEngine;

public class StageFloorInfo
{
	public ThemeSelector themeSelector;
    public string value;
	public bool havePlayer;
	public Player player;

	public StageFloorInfo() {}

	public void SetPlayerInFloor(Player player) 
	{
		this.player = player;
		this.havePlayer = true;
	}

	/// <summary>
	/// Returns true only when a player is set here and their nextMove is empty or equals
	/// directionCheck.
	/// </summary>
	public bool HavePlayerStuckedOrMovingToMyDirection(string directionCheck) 
	{
		if(havePlayer && this.player != null) 
		{
			if(this.player.nextMove == string.Empty || this.player.nextMove == directionCheck)
				return true;
			return false;
		}
		return false;
	}
}
