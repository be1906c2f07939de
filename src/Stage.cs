/*
 * Holds one puzzle stage's grid, solution and workshop data, and reads its saved progress. Grids
 * are indexed [row, column], with height rows and width columns. The constructor takes a filled
 * floor grid and counts its empty floor cells, while Load builds blank grids that reuse the
 * original stage's count. Progress flags come from one saved string of '0'/'1' characters kept
 * under "Stg" plus the id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Stage
{
	public int id;
	public int width;
	public int height;
	public List<Player> players = new List<Player>();
	public StageFloorInfo[,] stageFloorsInfo;
	public StageFloorInfo[,] stageFloorsInfoTemp;
	public SteppedFloor[,] steppedFloors;
	public Vector2[,] positions;
	public int qtyEmptyFloor;
	public Portal[,] portals;
	public string solution;

    public string shareCode;
    public int likes;
    public int dislikes;
    public bool isInvalid;
    public bool likesDislikesReceived;

	public Stage() 
	{}

	public Stage(int id, int width, int height, StageFloorInfo[,] stageFloor, string solution) 
	{
		this.id = id;
		this.width = width;
		this.height = height;
		this.solution = solution;
		this.stageFloorsInfo = stageFloor;
		this.steppedFloors = new SteppedFloor[height, width];
		this.positions = new Vector2[height, width];
		this.portals = new Portal[height, width];
		// A null grid is accepted and leaves qtyEmptyFloor at zero.
		if(stageFloor != null) 
		{
			for (int i = 0; i < height; i++)
			{
				for (int j = 0; j < width; j++) 
				{
					string s = stageFloor[i, j].value;
					// Cells marked "E", "BH" or "BV" count toward qtyEmptyFloor, so a 2x2 grid
					// holding "E", "BH", "E" and one other value gives 3.
					if(s == "E" || s == "BH" || s == "BV")
						qtyEmptyFloor++;	
				}
			}
		}
	}

    /// <summary>
    /// Each flag sits at a fixed position in the saved string: 0 completed, 1 solve purchased, 2
    /// voted, 3 played, 4 achievement. For example, "1101" reads as completed, solve bought, not
    /// voted and played, and a missing key reads as false.
    /// </summary>
    public bool Completed
    {
        get
        {
            return ES2.Exists("Stg" + id) ? ES2.Load<string>("Stg" + id)[0] == '1' : false;
        }
    }

	public bool SolvePurchased 
	{
		get 
		{
			return ES2.Exists("Stg" + id) ? ES2.Load<string>("Stg" + id)[1] == '1' : false;
		}
	}

	public bool Voted
	{
		get 
		{
			return ES2.Exists("Stg" + id) ? ES2.Load<string>("Stg" + id)[2] == '1' : false;
		}
	}

	public bool Played
	{
		get 
		{
			return ES2.Exists("Stg" + id) ? ES2.Load<string>("Stg" + id)[3] == '1' : false;
		}
	}

	public bool CompletedAchiev
	{
		get 
		{
			if(!ES2.Exists("Stg" + id)) 
				return false;
			string s = ES2.Load<string>("Stg" + id);
			// Position 4 is optional, so a four-character string reports no achievement.
			if(s.Length > 4)
				return s[4] == '1';
			else
				return false;
		}
	}

	/// <summary>
	/// Only the empty-floor count comes from stageOriginal; the floor grid is newly allocated and
	/// its cells start null.
	/// </summary>
	public void Load(int id, int width, int height, Stage stageOriginal, string solution) 
	{
		this.id = id;
		this.width = width;
		this.height = height;
		this.solution = solution;
		this.stageFloorsInfo = new StageFloorInfo[height, width];
		this.steppedFloors = new SteppedFloor[height, width];
		this.positions = new Vector2[height, width];
		this.portals = new Portal[height, width];
		this.qtyEmptyFloor = stageOriginal.qtyEmptyFloor;
	}

	/// <summary>
	/// Every stageFloorsInfo cell must be set first. This clears havePlayer but keeps the player
	/// reference, which HavePlayerStuckedOrMovingToMyDirection then ignores because it checks
	/// havePlayer first.
	/// </summary>
	public void ResetStageFloorsInfoPlayer() 
	{
		for (int i = 0; i < height; i++) 
		{
			for (int j = 0; j < width; j++) 
			{
				this.stageFloorsInfo[i, j] .havePlayer = false;
			}
		}
	}

    public void SetShareCode()
    {
        this.shareCode = WorkshopManager.Instance.GetShareCode(id);
    }

    public void SetSolution()
    {
    }

    public bool IsMyLevel()
    {
        // Matching is by id alone, so any saved stage with the same id counts as mine.
        if (SaveManager.Instance.myStages.Count > 0)
        {
            return SaveManager.Instance.myStages.Any(item => item.id == this.id);
        }
        return false;
    }

    /// <summary>
    /// likesDislikesReceived records that the counts arrived, since zero likes and zero dislikes
    /// are also valid values.
    /// </summary>
    public void SetMyStageLikes(int likes, int dislikes)
    {
        this.likes = likes;
        this.dislikes = dislikes;
        this.likesDislikesReceived = true;
    }
}
