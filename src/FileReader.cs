using UnityEngine;

/// <summary>
/// Reads stages from their text form "id/WxH/rows/solution": rows separated by ',', cells by ' ',
/// the solution one letter a move (r, l, u, d), possibly missing.
/// </summary>
public class FileReader : MonoBehaviour
{
	private static FileReader instance;

	public static FileReader Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<FileReader>();
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// The campaign is loaded after every Awake (SaveManager's included) and before chapter select
	/// fills its buttons, which waits a frame in its Start.
	/// </summary>
	void Start()
	{
		string[] lines = Resources.Load<TextAsset>("Stages").text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].Trim();
			if (line != string.Empty)
			{
				StageManager.Instance.stagesList.Add(GetStageByString(line));
			}
		}
		SaveManager.Instance.SetChapterStages();

		// The developer's test mode opens in game, so it starts with the first stage loaded.
		if (GameManager.Instance.testMode)
		{
			StageManager.Instance.LoadStage(StageManager.Instance.stagesList[0]);
		}
	}

	public Stage GetStageByString(string stageString)
	{
		string[] parts = stageString.Split('/');
		int id = int.Parse(parts[0]);
		string[] size = parts[1].Split('x');
		int width = int.Parse(size[0]);
		int height = int.Parse(size[1]);
		string[] lines = parts[2].Split(',');

		StageFloorInfo[,] floors = new StageFloorInfo[height, width];
		for (int i = 0; i < height; i++)
		{
			string[] cells = lines[i].Split(' ');
			for (int j = 0; j < width; j++)
			{
				floors[i, j] = new StageFloorInfo();
				floors[i, j].value = cells[j];
			}
		}

		string solution = parts.Length > 3 ? parts[3] : string.Empty;
		return new Stage(id, width, height, floors, solution);
	}
}
