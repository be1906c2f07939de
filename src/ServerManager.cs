using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Server manager.
/// </summary>
public class ServerManager : MonoBehaviour
{
	/// <summary>
	/// The www.
	/// </summary>
	private WWW www;
	
	/// <summary>
	/// The instance.
	/// </summary>
	private static ServerManager instance;

	/// <summary>
	/// The secret key.
	/// </summary>
	string secretKey = "YOUR_SECRET_KEY";

	/// <summary>
	/// The hote url.
	/// </summary>
	string saveStageURL = "http://stages.example/server_mr/SaveStage.php";
	
	/// <summary>
	/// The hote url.
	/// </summary>
	string getTop10URL = "http://stages.example/server_mr/GetTop10_v2.php";
	
	/// <summary>
	/// The hote url.
	/// </summary>
	string getRandomURL = "http://stages.example/server_mr/GetRandomStages_v2.php";
	
	/// <summary>
	/// The hote url.
	/// </summary>
	string getStageByIDURL = "http://stages.example/server_mr/GetStageByID_v2.php";
	
	/// <summary>
	/// The hote url.
	/// </summary>
	string likeStageURL = "http://stages.example/server_mr/LikeStage.php";
	
	/// <summary>
	/// The hote url.
	/// </summary>
	string dislikeStageURL = "http://stages.example/server_mr/DislikeStage.php";
	
	/// <summary>
	/// The hote url.
	/// </summary>
	string getLikesDislikesURL = "http://stages.example/server_mr/GetLikesDislikes.php";

	/// <summary>
	/// The valid codes.
	/// </summary>
	string[] validCodes = new string[]{
		"E", //Ladrilho normal
		"PN", //Player Normal
		"PI", //Player Invertido
		"B", //Bloco
		"DR", //Direcional Direita
		"DL", //Direcional Esquerda
		"DU", //Direcional Cima
		"DD", //Direcional Baixo
		"P", //Portal
		"BH", //Barreira para eixo X2
		"BV" //Barreira para eixo Y2
    };

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ServerManager Instance
	{
		get
		{
			if(instance == null)
			{
				// It may be necessary to create a GameObject with the GameControl Component
				instance = FindObjectOfType<ServerManager>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Set the instance.
		instance = this;
	}

	/// <summary>
	/// Saves the stage.
	/// </summary>
	/// <returns>The stage.</returns>
	/// <param name="parameterStringStage">Parameter string stage.</param>
	IEnumerator SaveStage(object[] parameterStringStage)
	{
		// The first argument is split on '/' and needs at least three parts. The first two are
		// joined back as the stage string and the third is sent separately as the solution.
		string[] parameterSplit = parameterStringStage[0].ToString().Split('/');
		string stringStage = parameterSplit[0] + "/" + parameterSplit[1];
		string solution = parameterSplit[2];
		// The hash covers only the stage string plus the shared key, so the server can check the
		// stage text but not the solution field.
		string hash = MD5Test.Md5Sum(stringStage + secretKey);

		WWWForm form  = new WWWForm();
		form.AddField("stringStage", stringStage);
		form.AddField("solution", solution);
		form.AddField("hash", hash);

		// The request is kept in the shared field, so a later request started from this manager
		// replaces it while this one is still waiting.
		www = new WWW(saveStageURL,form); 
		
		yield return www;
		
		if(www != null)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				ScreenManager.Instance.Hide(ScreenPopup.Instance);
				PopupDalrimex.Instance.ShowPopupOk("SaveStageError");
			}
			else
			{
				// A literal "error" reply counts as a rejection. Any other text is taken as the
				// new stage id and put in front of the saved record.
				if(www.text != "error")
				{
					// The record is saved as "id/stage/solution", with the same '/' layout the
					// stage string itself uses.
					Stage addedStage = SaveManager.Instance.SaveMyStage(www.text + "/" + stringStage + "/" + solution);
					ScreenManager.Instance.screenWorkshop.SaveStageCompleted(addedStage.shareCode);
				}
				else
				{
					ScreenManager.Instance.Hide(ScreenPopup.Instance);
					PopupDalrimex.Instance.ShowPopupOk("SaveStageError");
				}
			}
		}
	}

	/// <summary>
	/// Gets the top10.
	/// </summary>
	/// <returns>The top10.</returns>
	IEnumerator GetTop10()
	{
		// This is a plain GET with no form or hash. An empty body is treated the same as a network
		// error.
		www = new WWW(getTop10URL); 
		yield return www;
		
		if(www != null)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				ScreenManager.Instance.Hide(ScreenPopup.Instance);
				PopupDalrimex.Instance.ShowPopupOk("RetrievingInfoError");
			}
			else
			{
				if(www.text != string.Empty)
				{
					ScreenManager.Instance.Hide(ScreenPopup.Instance);
					// The stages are stored before the workshop screen is told to show them,
					// because that screen reads what SaveManager now holds.
					SaveManager.Instance.SetTop10Stages(www.text);
					ScreenManager.Instance.screenWorkshop.SetTop10();
				}
				else
				{
					ScreenManager.Instance.Hide(ScreenPopup.Instance);
					PopupDalrimex.Instance.ShowPopupOk("RetrievingInfoError");
				}
			}
		}
	}

	/// <summary>
	/// Gets the random.
	/// </summary>
	/// <returns>The random.</returns>
	IEnumerator GetRandom()
	{
		www = new WWW(getRandomURL); 
		yield return www;
		
		if(www != null)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				ScreenManager.Instance.Hide(ScreenPopup.Instance);
				PopupDalrimex.Instance.ShowPopupOk("RetrievingInfoError");
			}
			else
			{
				if(www.text != string.Empty)
				{
					ScreenManager.Instance.Hide(ScreenPopup.Instance);
					// The random stages are stored first so that LoadRandomStage can pick from the
					// new list.
					SaveManager.Instance.SetRandomStages(www.text);
					ScreenManager.Instance.screenWorkshop.LoadRandomStage();
				}
				else
				{
					ScreenManager.Instance.Hide(ScreenPopup.Instance);
					PopupDalrimex.Instance.ShowPopupOk("RetrievingInfoError");
				}
			}
		}
	}

	/// <summary>
	/// Gets the stage by I.
	/// </summary>
	/// <returns>The stage by I.</returns>
	/// <param name="parameterIDStage">Parameter I.</param>
	IEnumerator GetStageByID(object[] parameterIDStage)
	{
		string idStage = parameterIDStage[0].ToString();

		WWWForm form = new WWWForm();
		form.AddField("idStage", idStage);
		www = new WWW(getStageByIDURL, form); 
		
		yield return www;
		
		if(www != null)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				ScreenManager.Instance.Hide(ScreenPopup.Instance);
				PopupDalrimex.Instance.ShowPopupOk("RetrievingInfoError");
			}
			else
			{
				if(www.text != string.Empty)
				{
					// The reply is '|'-separated: two stage parts, then the like count and the
					// dislike count. int.Parse throws if either count is not a number.
					string[] parts = www.text.Split('|');
					Stage loadedStage = FileReader.Instance.GetStageByString(parts[0]+"/"+parts[1]);
					loadedStage.likes = int.Parse(parts[2]);
					loadedStage.dislikes = int.Parse(parts[3]);
					// The share code is set after the counts, once the stage is fully loaded.
					loadedStage.SetShareCode();
					ScreenManager.Instance.Hide(ScreenPopup.Instance);
					// Only the part after the first '/' of the second field is checked for tile
					// codes. A code this build does not know sends the player to the store instead
					// of opening the stage.
					if(IsValidLevel(parts[1].Split('/')[1]))
					{
						ScreenManager.Instance.screenWorkshop.LoadSearchStage(loadedStage);
					}
					else
					{
						// The Yes button of this popup calls GoToStore on this GameObject by name.
						PopupDalrimex.Instance.ShowPopupYesNo(this.gameObject, "UpdateYourGame", "GoToStore");
					}
				}
				else
				{
					ScreenManager.Instance.Hide(ScreenPopup.Instance);
					PopupDalrimex.Instance.ShowPopupOk("StageDontExist");
				}
			}
		}
	}

	/// <summary>
	/// Goes to store.
	/// </summary>
	public void GoToStore()
	{
		Application.OpenURL(SaveManager.Instance.storeUrl);
	}

	/// <summary>
	/// Likes the stage.
	/// </summary>
	/// <returns>The stage.</returns>
	/// <param name="parameterIDStage">Parameter I.</param>
	IEnumerator LikeStage(object[] parameterIDStage)
	{
		string idStage = parameterIDStage[0].ToString();
		// Votes are signed with the id plus the shared key, so the server can match the hash to
		// the stage being voted on.
		string hash = MD5Test.Md5Sum(idStage + secretKey);

		WWWForm form  = new WWWForm();
		form.AddField("idStage", idStage);
		form.AddField("hash", hash);
		
		www = new WWW(likeStageURL,form); 
		
		yield return www;
		
		if(www != null)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				PopupDalrimex.Instance.ShowPopupOk("VoteError");
				ScreenManager.Instance.screenLevelComplete.VoteFail();
			}
			else
			{
				if(www.text != "error")
				{
					// The stage is marked as voted only after the server accepts the vote. A
					// failed vote leaves it open to vote again.
					SaveManager.Instance.SetVotedStage(idStage);
					ScreenManager.Instance.screenLevelComplete.VoteSuccess();
				}
				else
				{
					ScreenManager.Instance.screenLevelComplete.VoteFail();
					PopupDalrimex.Instance.ShowPopupOk("VoteError");
				}
			}
		}
	}

	/// <summary>
	/// Dislikes the stage.
	/// </summary>
	/// <returns>The stage.</returns>
	/// <param name="parameterIDStage">Parameter I.</param>
	IEnumerator DislikeStage(object[] parameterIDStage)
	{
		string idStage = parameterIDStage[0].ToString();
		string hash = MD5Test.Md5Sum(idStage + secretKey);

		WWWForm form  = new WWWForm();
		form.AddField("idStage", idStage);
		form.AddField("hash", hash);
		
		www = new WWW(dislikeStageURL,form); 
		
		yield return www;
		
		if(www != null)
		{
			if(!string.IsNullOrEmpty(www.error))
			{
				PopupDalrimex.Instance.ShowPopupOk("VoteError");
				ScreenManager.Instance.screenLevelComplete.VoteFail();
			}
			else
			{
				if(www.text != "error")
				{
					// This follows the same rule as liking: the stage is marked as voted only on
					// success.
					SaveManager.Instance.SetVotedStage(idStage);
					ScreenManager.Instance.screenLevelComplete.VoteSuccess();
				}
				else
				{
					ScreenManager.Instance.screenLevelComplete.VoteFail();
					PopupDalrimex.Instance.ShowPopupOk("VoteError");
				}
			}
		}
	}

	/// <summary>
	/// Gets the stage likes and dislikes.
	/// </summary>
	/// <returns>The stage likes and dislikes.</returns>
	/// <param name="parameterIDStage">Parameter I.</param>
	IEnumerator GetLikesDislikes(object[] parameterIDStage)
	{
		string idStage = parameterIDStage[0].ToString();

		WWWForm form = new WWWForm();
		form.AddField("idStage", idStage);
		www = new WWW(getLikesDislikesURL, form); 
		
		yield return www;
		
		if(www != null)
		{
			// Errors and empty replies are dropped silently here, with no popup. The body is
			// expected to be "likes,dislikes".
			if(string.IsNullOrEmpty(www.error) && www.text != string.Empty)
			{
				string[] likesDislikes = www.text.Split(new char[] {','} );
				//Atualiza a fase atual caso seja a mesma
				//Se nao atualizar a fase myStages
				if(StageManager.Instance.currentStageOriginal != null && StageManager.Instance.currentStageOriginal.id.ToString() == idStage)
				{
					StageManager.Instance.currentStageOriginal.SetMyStageLikes(int.Parse(likesDislikes[0]), int.Parse(likesDislikes[1]));
					ScreenManager.Instance.screenIngame.ShowLikesDislikes();
				}
				else
				{
					Stage myStage = SaveManager.Instance.myStages.Find(x => x.id.ToString() == idStage);
					if(myStage != null)
					{
						myStage.SetMyStageLikes(int.Parse(likesDislikes[0]), int.Parse(likesDislikes[1]));
					}
				}
			}
		}
	}

	/// <summary>
	/// Rows are split on ',' and cells on ' '. Every cell must exactly match an entry in
	/// validCodes, including case, or the level is rejected.
	/// </summary>
	public bool IsValidLevel(string stringStage)
	{
		string[] rows = stringStage.Split(',');
		List<string> codes = new List<string>();
		bool valid = true;
		
		//Percorre as linhas e adiciona as informacoes na lista de codigos
		for(int i = 0; i < rows.Length; i ++)
		{
			codes.AddRange(rows[i].Split(' ').ToList());
		}
		
		//Percorrer todos os codigos e verificar se existe algum errado
		for(int i = 0; i < codes.Count; i ++)
		{
			if(!validCodes.Contains(codes[i]))
			{
				valid = false;
				// The loop stops at the first unknown code, because one bad cell is enough to
				// reject the level.
				break;
			}
		}
		
		return valid;
	}
}
