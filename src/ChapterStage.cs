/*
 * Records where a Stage sits within a chapter and whether it is open to play.
 */
using UnityEngine;

public class ChapterStage
{
	public int chapterNumber;
	public int stageNumber;
	public Stage stage;
	public bool unlocked;

	public ChapterStage(int chapterNumber, int stageNumber, Stage stage) 
	{
		this.chapterNumber = chapterNumber;
		this.stageNumber = stageNumber;
		this.stage = stage;
		// Stage 1 is always unlocked; any other stage reads a saved bool under a key like
		// "Ch2-Stg3" and stays locked when that key is absent.
		if(stageNumber == 1) 
		{
			unlocked = true;
			return;
		}
		unlocked = ES2.Exists("Ch" + chapterNumber + "-Stg" + stageNumber) ? ES2.Load<bool>("Ch" + chapterNumber + "-Stg" + stageNumber) : false;
	}
}
