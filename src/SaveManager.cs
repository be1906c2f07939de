/*
 * Keeps the player's progress and settings, reading them all from ES2 keys in Load when the object
 * wakes and writing each one back as soon as it changes. Most property setters pair the ES2 write
 * with a side effect elsewhere, such as refreshing coin labels, changing volume or selecting a
 * skin, so assigning the property rather than the field decides whether that side effect runs.
 * Per-stage status lives in a five-character string under "Stg"+id, and four methods each set
 * their own positions in it to '1'. Player-made stages are tracked by two comma-joined id lists; a
 * deletion is only recorded, and the next Load applies it. Scores and achievements go to Social
 * only when isAmazonBuild is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SaveManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; before that, Instance finds the object in the scene on first use.
    /// </summary>
    private static SaveManager instance;

    /// <summary>
    /// Load writes these fields directly when a stored value exists, which skips the setters' save
    /// and label refresh; the properties do both.
    /// </summary>
    private int money;
    private int solutions;

    /// <summary>
    /// Load always overwrites both through the Music and Sound properties, so the volumes are
    /// applied at startup.
    /// </summary>
    private bool music = false;
    private bool sound = false;
    public int selectedSkin;

    /// <summary>
    /// Filled by Load with each index whose "Skin"+i key is true, and appended to by BuySkin.
    /// </summary>
    public List<int> unlockedSkins = new List<int>();
    public int qtyPurchasedSkins = 0;
    public bool adsDisabled = false;
    public bool rated = false;
    public int qtyPlays = 0;
    public int qtyRandomCompleted = 0;
    public bool firstPlay = false;

    public List<Stage> top10Stages = new List<Stage>();
    public List<Stage> randomStages = new List<Stage>();

    public List<Stage> myStages = new List<Stage>();
    /// <summary>
    /// Mirrors the stored MyStagesIds list and keeps deleted ids as well; deletedMyStagesIds
    /// mirrors DeletedMyStagesIds.
    /// </summary>
    private List<string> myStagesIds = new List<string>();
    private List<string> deletedMyStagesIds = new List<string>();

    /// <summary>
    /// CheckFirstSocialLogin reads this array up to qtyStageInChapters.Length, so that length must
    /// not exceed 10.
    /// </summary>
    public int[] chaptersQtyStagesCompleted = new int[10];
    public int qtyChapterStagesCompleted = 0;
    public int qtyWorkshopStagesCompleted = 0;
    public int qtyTotalStagesCompleted = 0;

    public bool isAmazonBuild = false;
    public GoogleAnalyticsV3 googleAnalytics;

    /// <summary>
    /// Static and indexed by chapter minus one; Load sets each entry from "Chapter"+(i+1), and
    /// UnlockChapter takes a 1-based chapter.
    /// </summary>
    public static bool[] chaptersUnlocked = new bool[8];
    /// <summary>
    /// One array per chapter, built by SetChapterStages and indexed as [chapter-1][stage-1].
    /// </summary>
    public List<ChapterStage[]> chapterStagesList = new List<ChapterStage[]>();
    public int[] qtyStageInChapters;

    public bool alreadyTriedLoginSocial;

    /// <summary>
    /// The setter persists under "WorkCompl"; Load reads that key straight into the field.
    /// </summary>
    public int QtyWorkshopStagesCompleted
    {
        set 
        {
            print("QTY COMPL: " + qtyWorkshopStagesCompleted);
            qtyWorkshopStagesCompleted = value; ES2.Save(qtyWorkshopStagesCompleted, "WorkCompl"); 
        }

        get 
        {
            return qtyWorkshopStagesCompleted; 
        }
    }


    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<SaveManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// storeUrl can be read here because field initializers, urlAndroid among them, run before
    /// Awake.
    /// </summary>
    void Awake()
    {
        storeUrl = urlAndroid;
        instance = this;
        Load();
    }

    bool alreadyInstalled = false;
    
    /// <summary>
    /// Every write persists under "m" and refreshes all coin labels; BuySkin's price deduction goes
    /// through here.
    /// </summary>
    public int Money
    {
        set
        {
            money = value;
            ES2.Save(money, "m");
            ScreenManager.Instance.UpdateCoinLabels();
        }

        get
        {
            return money;
        }
    }

    /// <summary>
    /// Persists under "s" and refreshes the in-game solution labels.
    /// </summary>
    public int Solutions
    {
        set
        {
            solutions = value;
            ES2.Save(solutions, "s");

            ScreenManager.Instance.screenIngame.UpdateSolutionLabels();
        }

        get
        {
            return solutions;
        }
    }

    public bool Music
    {
        set 
        { 
            music = value; 
            ES2.Save(music, "Music");

            SoundManager.SetVolumeMusic(music ? 1 : 0);
        }

        get 
        { 
            return music;
        }
    }

    /// <summary>
    /// Drives both SoundManager's effect volume and NGUITools.soundVolume, so NGUI interface sounds
    /// follow the same switch.
    /// </summary>
    public bool Sound
    {
        set 
        { 
            sound = value; 
            ES2.Save(sound, "Sound");

            SoundManager.SetVolumeSFX(sound ? 1 : 0);
            NGUITools.soundVolume = sound ? 1 : 0;
        }

        get 
        { 
            return sound; 
        }
    }

    int qtyTry = 0;

    /// <summary>
    /// After saving, unlocks the skinBuySkins achievement skin once the count reaches
    /// qtySkinsPurchasedNeeded, unless that skin is already unlocked, then runs the 15-purchase
    /// check.
    /// </summary>
    public int PurchasedSkins
    {
        set 
        { 
            qtyPurchasedSkins = value; 
            ES2.Save(qtyPurchasedSkins, "PurchasedSkins");

            if (!StageManager.Instance.playerSkins[StoreManager.skinBuySkins].unlocked && qtyPurchasedSkins >= StoreManager.qtySkinsPurchasedNeeded)
            {
                StoreManager.Instance.UnlockAchievementSkin(StoreManager.skinBuySkins, true);
            }

            AchievementShopaholic();
        }

        get 
        { 
            return qtyPurchasedSkins; 
        }
    }

    /// <summary>
    /// A value of 999 is saved but leaves currentPlayerSkin unchanged; any other value is used as
    /// an index into playerSkins.
    /// </summary>
    public int Skin
    {
        set 
        { 
            selectedSkin = value; 
            ES2.Save(selectedSkin, "SelectedSkin");

            if(selectedSkin != 999)
            {
                StageManager.Instance.currentPlayerSkin = StageManager.Instance.playerSkins[selectedSkin];
            }
        }

        get
        {
            return selectedSkin;
        }
    }

    public string storeUrl;



    /// <summary>
    /// Consumes stagesList in order across chapters. Example: qtyStageInChapters {3,2} gives
    /// chapter 1 stagesList[0..2] and chapter 2 stagesList[3..4], so stagesList needs at least the
    /// sum of the counts.
    /// </summary>
    public void SetChapterStages()
    {
        int index = 0;
        for (int i = 0; i < qtyStageInChapters.Length; i++)
        {
            ChapterStage[] chapterStage = new ChapterStage[qtyStageInChapters[i]];
            for (int j = 0; j < qtyStageInChapters[i]; j++)
            {
                chapterStage[j] = new ChapterStage(i + 1, j + 1, StageManager.Instance.stagesList[index]);

                index++;
            }

            chapterStagesList.Add(chapterStage);
        }   
    }

    /// <summary>
    /// Chapter and stage are 1-based; a stage past the chapter's length is ignored, while the
    /// chapter index is not bounds-checked.
    /// </summary>
    public void UnlockStage(int chapter, int stage)
    {
        if (stage - 1 < chapterStagesList[chapter - 1].Length)
        {
            print("Unlocked stage: " + stage + " from Chapter: " + chapter);
            ES2.Save(true, "Ch" + chapter + "-Stg" + stage);

            chapterStagesList[chapter - 1][stage - 1].unlocked = true;
        }
    }

    public void UnlockChapter(int chapter)
    {
        ES2.Save(true, "Chapter" + chapter);
        chaptersUnlocked[chapter - 1] = true;
    }

    /// <summary>
    /// Sets positions 0 and 4 of the current stage's status string and keeps the others. Example:
    /// stored "01010" becomes "11011".
    /// </summary>
    public void SetCompleteStage(int id)
    {
        Stage stage = StageManager.Instance.currentStageOriginal;

        string result = "00000";

        if (ES2.Exists("Stg" + stage.id))
        {
            result = ES2.Load<string>("Stg" + stage.id);

            // Appends a single '0', so a four-character stored value is brought to the five
            // characters the indexing below reads.
            if (result.Length < 5)
            {
                result += "0";
            }
        }


        ES2.Save("1" + result[1] + result[2] + result[3] + "1", "Stg" + stage.id);
    }

    void Load()
    {
        // Once the HalloweenActive key exists, its stored flag is used and the clock is never
        // checked again, so only the first launch tests the date.
        if (ES2.Exists("HalloweenActive"))
        {
            StageManager.Instance.halloweenActive = ES2.Load<bool>("HalloweenActive");
            selectedSkin = ES2.Exists("SelectedSkin") ? ES2.Load<int>("SelectedSkin") : 0;
        }
        else
        {   


            DateTime now = DateTime.Now;

            int currentDay = now.Day;
            int currentMonth = now.Month;

            bool activeHalloween = false;

            // && binds tighter than ||, so each month-and-day pair is tested as one unit.
            if(currentMonth == 10 && currentDay >= 20 || currentMonth == 11 && currentDay <= 5)
            {
                activeHalloween = true;
            }



            if (activeHalloween)
            {
                ES2.Save(true, "HalloweenActive");
                StageManager.Instance.halloweenActive = true;

                // Assigning through Skin saves the selection and sets currentPlayerSkin, and
                // saving Skin38 lets the skin loop below mark that skin unlocked.
                Skin = 38;
                ES2.Save(true, "Skin38");
            }
            else
            {
                StageManager.Instance.halloweenActive = false;
                ES2.Save(false, "HalloweenActive");

                selectedSkin = ES2.Exists("SelectedSkin") ? ES2.Load<int>("SelectedSkin") : 0;
            }
        }

        if (ES2.Exists("Music"))
        {
            Music = ES2.Load<bool>("Music");
        }
        else
        {
            Music = true;
        }

        if (ES2.Exists("Sound"))
        {
            Sound = ES2.Load<bool>("Sound");
        }
        else
        {
            Sound = true;
        }

        if (ES2.Exists("Rated2"))
        {
            rated = ES2.Load<bool>("Rated2");
        }
        else
        {
            rated = false;
        }

        // A stored "m" marks the install as not new; a first run gets startCoins through the
        // setter, which saves them and updates the labels.
        if (ES2.Exists("m"))
        {
            money = ES2.Load<int>("m");
            alreadyInstalled = true;
        }
        else
        {
            Money = StoreManager.startCoins;
        }

        if (ES2.Exists("TriedLoginSocial"))
        {
            alreadyTriedLoginSocial = true;
        }

        if (ES2.Exists("WorkCompl"))
        {
            qtyWorkshopStagesCompleted = ES2.Load<int>("WorkCompl");
            alreadyInstalled = true;
        }

        // Needed because the stored-value branch above wrote the field directly and skipped the
        // setter's refresh.
        ScreenManager.Instance.UpdateCoinLabels();

        if (ES2.Exists("s"))
        {
            solutions = ES2.Load<int>("s");
        }
        else
        {
            Solutions = 1;
        }

        ScreenManager.Instance.screenIngame.UpdateSolutionLabels();

        adsDisabled = ES2.Exists("AdsDisabled") ? ES2.Load<bool>("AdsDisabled") : false;

        // firstPlay is true only on the launch that creates the Played key.
        if (!ES2.Exists("Played"))
        {
            ES2.Save(true, "Played");
            firstPlay = true;
        }

        qtyPurchasedSkins = ES2.Exists("PurchasedSkins") ? ES2.Load<int>("PurchasedSkins") : 0;

        // Applies the loaded skin in the paths that did not go through the Skin setter.
        if (selectedSkin != 999)
        {
            StageManager.Instance.currentPlayerSkin = StageManager.Instance.playerSkins[selectedSkin];
        }

        // Saving Chapter1 first guarantees the loop below reads chapter 1 as unlocked; Skin0 gets
        // the same treatment further down.
        ES2.Save(true, "Chapter1");
        for (int i = 0; i < chaptersUnlocked.Length; i++)
        {
            chaptersUnlocked[i] = ES2.Exists("Chapter" + (i + 1)) ? ES2.Load<bool>("Chapter" + (i + 1)) : false;
        }


        ES2.Save(true, "Skin0");
        for (int i = 0; i < StageManager.Instance.playerSkins.Count; i++)
        {
            StageManager.Instance.playerSkins[i].unlocked = ES2.Exists("Skin" + i) ? ES2.Load<bool>("Skin" + i) : false;

            if (StageManager.Instance.playerSkins[i].unlocked)
            {
                unlockedSkins.Add(i);
            }
        }

        // Deleted ids are read before MyStagesIds so the filter below can exclude them.
        if (ES2.Exists("DeletedMyStagesIds"))
        {
            var stagesIds = ES2.Load<string>("DeletedMyStagesIds").Split(',');
            this.deletedMyStagesIds = stagesIds.ToList();
        }

        if(ES2.Exists("MyStagesIds"))
        {
            var stagesIds = ES2.Load<string>("MyStagesIds").Split(',');
            this.myStagesIds = stagesIds.ToList();

            // Example: MyStagesIds "3,7,9" with DeletedMyStagesIds "7" loads stages 3 and 9; an id
            // without a "MyStage-" key is skipped.
            List<string> idsThatShouldBeLoaded = stagesIds.ToList();
            idsThatShouldBeLoaded.RemoveAll(x => this.deletedMyStagesIds.Any(y => y == x));

            for (int i = 0; i < idsThatShouldBeLoaded.Count; i++)
            {
                if (ES2.Exists("MyStage-" + idsThatShouldBeLoaded[i]))
                {
                    Stage stage = FileReader.Instance.GetStageByString(ES2.Load<string>("MyStage-" + idsThatShouldBeLoaded[i]));
                    stage.SetShareCode();
                    myStages.Add(stage);
                }
            }
        }
    }

    /// <summary>
    /// Parses the stage, stores its text under "MyStage-"+id and appends the id. Example: with
    /// stored "3,7" and ids in memory, id 9 gives "3,7,9"; when myStagesIds is empty, the stored
    /// list is replaced by the single id.
    /// </summary>
    public Stage SaveMyStage(string stringStage)
    {
        print("SALVOU FASE: " + stringStage);
        myStages.Add(FileReader.Instance.GetStageByString(stringStage));
        Stage stage = myStages[myStages.Count - 1];
        stage.SetShareCode();
        ES2.Save(stringStage, "MyStage-" + stage.id);

        string result = string.Empty;
        if (myStagesIds.Count == 0)
        {
            result = stage.id.ToString();
        }
        else
        {
            result = ES2.Exists("MyStagesIds") ? ES2.Load<string>("MyStagesIds") + "," + stage.id.ToString() : stage.id.ToString();
        }

        myStagesIds.Add(stage.id.ToString());
        ES2.Save(result, "MyStagesIds");

        return stage;
    }

    /// <summary>
    /// The stage text and the MyStagesIds entry stay stored; the stage only drops out at the next
    /// Load through the deleted-ids filter.
    /// </summary>
    public void DeleteMyStage(Stage stage)
    {
        deletedMyStagesIds.Add(stage.id.ToString());
        myStages.Remove(stage);

        ES2.Save(string.Join(",", deletedMyStagesIds.ToArray()), "DeletedMyStagesIds");
    }

    /// <summary>
    /// Input is ';'-separated records with '|' fields: fields 0 and 1 joined by '/' form the stage
    /// text, fields 2 and 3 are likes and dislikes, and field 1 needs a '/'. Calls append to
    /// top10Stages without clearing it, and invalid stages are flagged, not dropped.
    /// </summary>
    public void SetTop10Stages(string stringTop10Stages)
    {
        string[] stages = stringTop10Stages.Split(';');

        for (int i = 0; i < stages.Length; i++)
        {
            string[] eachStage = stages[i].Split('|');
            Stage stage = FileReader.Instance.GetStageByString(eachStage[0] + "/" + eachStage[1]);
            stage.likes = int.Parse(eachStage[2]);
            stage.dislikes = int.Parse(eachStage[3]);
            stage.SetShareCode();
            stage.isInvalid = !ServerManager.Instance.IsValidLevel(eachStage[1].Split('/')[1]);

            top10Stages.Add(stage);
        }
    }

   /// <summary>
   /// Same record format as SetTop10Stages, but the list is replaced, invalid stages are left out
   /// and the rest is shuffled.
   /// </summary>
   public void SetRandomStages(string stringRandomStages)
    {
        randomStages = new List<Stage>();
        string[] stages = stringRandomStages.Split(';');

        for (int i = 0; i < stages.Length; i++)
        {
            string[] eachStage = stages[i].Split('|');
            Stage stage = FileReader.Instance.GetStageByString(eachStage[0] + "/" + eachStage[1]);
            stage.likes = int.Parse(eachStage[2]);
            stage.dislikes = int.Parse(eachStage[3]);
            stage.SetShareCode();

            if (ServerManager.Instance.IsValidLevel(eachStage[1].Split('/')[1]))
            {
                randomStages.Add(stage);
            }
        }

        randomStages.Shuffle();
    }

    /// <summary>
    /// Sets position 1 of the current stage's status string. Example: "00000" becomes "01000".
    /// </summary>
    public void SaveSolvedStage()
    {
        Stage stage = StageManager.Instance.currentStageOriginal;

        string result = "00000";

        if (ES2.Exists("Stg" + stage.id))
        {
            result = ES2.Load<string>("Stg" + stage.id);

            if (result.Length < 5)
            {
                result += "0";
            }
        }

        // Starting with result[0].ToString() makes this a string concatenation; chars and the int
        // 1 appended this way become text instead of being summed as numbers.
        ES2.Save(result[0].ToString() + 1 + result[2] + result[3] + result[4], "Stg" + stage.id);
    }

    /// <summary>
    /// Sets position 3 of the status string. Example: "11000" becomes "11010".
    /// </summary>
    public void SetPlayedStage()
    {
        Stage stage = StageManager.Instance.currentStageOriginal;
        
        string result = "00000";

        if (ES2.Exists("Stg" + stage.id))
        {
            result = ES2.Load<string>("Stg" + stage.id);

            if(result.Length < 5)
            {
                result += "0";
            }
        }

        ES2.Save(result[0].ToString() + result[1] + result[2] + 1 + result[4], "Stg" + stage.id);
    }

    //Usado para comprar uma skin
    public void BuySkin(int skinIndex)
    {

        // The analytics label is the skin name without its first 14 characters, so the name must
        // be at least 14 characters long.
        string skinName = StageManager.Instance.playerSkins[skinIndex].name;
        skinName = skinName.Remove(0, 14);

        googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Character").SetEventAction("Unlocked").SetEventLabel(skinName));

        ES2.Save(true, "Skin" + skinIndex);

        PlayerSkin skin = StageManager.Instance.playerSkins[skinIndex];
        unlockedSkins.Add(skinIndex);
        skin.unlocked = true;
        // Goes through the Money setter, so the new balance is saved and the coin labels refresh.
        Money -= skin.price;


    }

    /// <summary>
    /// Works on the level-complete screen's stageToVote and sets position 2. Example: "01000"
    /// becomes "01100".
    /// </summary>
    public void SetVotedStage(string id)
    {
        Stage stage = ScreenManager.Instance.screenLevelComplete.stageToVote;

        string result = "00000";

        if (ES2.Exists("Stg" + stage.id))
        {
            result = ES2.Load<string>("Stg" + stage.id);

            if (result.Length < 5)
            {
                result += "0";
            }
        }


        ES2.Save(result[0].ToString() + result[1] + 1 + result[3] + result[4], "Stg" + stage.id);
    }

    public void DisableAds()
    {
        adsDisabled = true;
        ES2.Save(true, "AdsDisabled");
    }

    public void ShowPopupRate()
    {
        PopupDalrimex.Instance.ShowPopupRate(gameObject, "MessageRate", "OpenRate");
    }

    /// <summary>
    /// The rated flag is saved under "Rated2"; the store link is then picked by isAmazonBuild.
    /// </summary>
    public void OpenRate()
    {
        rated = true;
        ES2.Save(true, "Rated2");
        
        string url = urlIOs;
        if (isAmazonBuild)
        {
            url = urlAmazon;
        }
        else
        {
            url = urlAndroid;
        }

        Application.OpenURL(url);
    }

    public void UnlockRateSkin()
    {
        StoreManager.Instance.UnlockAchievementSkin(StoreManager.skinRate, true);
        ScreenManager.Instance.screenCustomize.EnableSelectButtonAndShowDesc(StoreManager.skinRate);
    }

    /// <summary>
    /// The skin is unlocked before the page opens; the interface update follows one second later
    /// through Invoke, which finds UnlockLikeSkin by name, so renaming that method breaks it.
    /// </summary>
    public void OpenFacebook()
    {
        StoreManager.Instance.UnlockAchievementSkin(StoreManager.skinLike, false);

        Application.OpenURL("http://facebook.com/FennoTix");
        Invoke("UnlockLikeSkin", 1f);   
    }

    void UnlockLikeSkin()
    {
        ScreenManager.Instance.screenCustomize.EnableSelectButtonAndShowDesc(StoreManager.skinLike);
        ScreenPopup.Instance.ShowPopupSkinNotification(StoreManager.skinLike);
        ScreenManager.Instance.screenCustomize.UnlockButtonSkin(StoreManager.skinLike);
    }

    /// <summary>
    /// Counts the game as complete when the last stage of each of the first six chapters is
    /// Completed; chapterStagesList must hold at least six chapters.
    /// </summary>
    public bool IsGameCompleted()
    {
        bool completedOrNot = true;

        for (int i = 0; i < 6; i++)
        {
            if(!Instance.chapterStagesList[i][Instance.qtyStageInChapters[i] - 1].stage.Completed)
            {
                completedOrNot = false;
                break;
            }
        }

        return completedOrNot;
    }

    /// <summary>
    /// Maps chapters 1 through 8 to achievement ids; callers pass progress as a percentage from 0
    /// to 100.
    /// </summary>
    public void UpdateAchievementChapters(int chapter, float progress)
    {
        string id = string.Empty;
        print("Progress: " + progress + " - Cap: " + chapter);

        if (!isAmazonBuild)
        {
            switch (chapter)
            {
                case 1: id = "CgkIyu7gkJEYEAIQAQ"; break;
                case 2: id = "CgkIyu7gkJEYEAIQAw"; break;
                case 3: id = "CgkIyu7gkJEYEAIQBA"; break;
                case 4: id = "CgkIyu7gkJEYEAIQBQ"; break;
                case 5: id = "CgkIyu7gkJEYEAIQBg"; break;
                case 6: id = "CgkIyu7gkJEYEAIQBw"; break;
                case 7: id = "CgkIyu7gkJEYEAIQDg"; break;
                case 8: id = "CgkIyu7gkJEYEAIQDw"; break;
            }

            Social.ReportProgress(id, progress, (bool success) =>
            {

            });
        }
    }

    /// <summary>
    /// Only the in-memory count changes here; nothing is persisted.
    /// </summary>
    public void UpdateChapterStagesCompleted()
    {
        qtyChapterStagesCompleted++;
        UpdateQtyStagesCompleted();
    }

    public void UpdateLeaderboardChapterStagesCompleted()
    {
        print("REPORT Chap: " + qtyChapterStagesCompleted);
        if (!isAmazonBuild)
        {
            Social.ReportScore(qtyChapterStagesCompleted, "CgkIyu7gkJEYEAIQAg", (bool success) =>
            {

            });
        }
    }

    /// <summary>
    /// The increment goes through the property, so it is saved under "WorkCompl" before the total
    /// is recomputed and reported.
    /// </summary>
    public void UpdateLeaderboardWorkshopStagesCompleted()
    {
        QtyWorkshopStagesCompleted++;

        UpdateQtyStagesCompleted();

        print("REPORT Work: " + QtyWorkshopStagesCompleted);
        if (!isAmazonBuild)
        {
            Social.ReportScore(qtyWorkshopStagesCompleted, "CgkIyu7gkJEYEAIQCA", (bool success) =>
            {

            });
        }
    }

    public void UpdateAchievementLevels()
    {
        print("REPORT Total: " + qtyTotalStagesCompleted);
        if (!isAmazonBuild)
        {
            // Each achievement gets its share of a fixed target. Example: 30 completed stages
            // report 100 for 5, 50 for 60 and 20 for 150.
            Social.ReportProgress("CgkIyu7gkJEYEAIQCQ", Mathf.Clamp(qtyTotalStagesCompleted, 0, 5) / 5f * 100, (bool success) => { });
            Social.ReportProgress("CgkIyu7gkJEYEAIQCg", Mathf.Clamp(qtyTotalStagesCompleted, 0, 60) / 60f * 100, (bool success) => { });
            Social.ReportProgress("CgkIyu7gkJEYEAIQCw", Mathf.Clamp(qtyTotalStagesCompleted, 0, 150) / 150f * 100, (bool success) => { });
        }
    }

    public void UpdateQtyStagesCompleted()
    {
        qtyTotalStagesCompleted = qtyWorkshopStagesCompleted + qtyChapterStagesCompleted;
    }

    /// <summary>
    /// Reports the achievement only when at least 15 skins have been purchased.
    /// </summary>
    public void AchievementShopaholic()
    {
        if (!isAmazonBuild)
        {
            print("SHOPAHOLIC");
            if (qtyPurchasedSkins >= 15)
                Social.ReportProgress("CgkIyu7gkJEYEAIQDQ", 100, (bool success) => { });
        }
    }

    public void AchievementCreateLevel()
    {
        if (!isAmazonBuild)
        {
            Social.ReportProgress("CgkIyu7gkJEYEAIQDA", 100, (bool success) => { });
        }
    }

    /// <summary>
    /// The "SocialLogin2" key lets the body run once per install, pushing all current progress to
    /// Social.
    /// </summary>
    public void CheckFirstSocialLogin()
    {
        if (!ES2.Exists("SocialLogin2"))
        {
            ES2.Save(true, "SocialLogin2");

            if (!isAmazonBuild)
            {
                AchievementShopaholic();
                UpdateAchievementLevels();
                Social.ReportScore(qtyChapterStagesCompleted, "CgkIyu7gkJEYEAIQAg", (bool success) => { });
                Social.ReportScore(qtyWorkshopStagesCompleted, "CgkIyu7gkJEYEAIQCA", (bool success) => { });

                for (int i = 0; i < qtyStageInChapters.Length; i++)
                {
                    if (chaptersQtyStagesCompleted[i] > 0)
                    {
                        // Example: 12 of 30 stages in a chapter reports 40.
                        Instance.UpdateAchievementChapters(i + 1, (float)chaptersQtyStagesCompleted[i] / qtyStageInChapters[i] * 100);
                    }
                }
            }
        }
    }






    string urlAndroid = "http://play.google.com/store/apps/details?id=com.fennotix.mrsquare";
    string urlAmazon = "http://www.amazon.com/gp/mas/dl/android?p=com.fennotix.mrsquareamz";
    string urlIOs = "http://itunes.apple.com/us/app/mr.-square/id1033690781";
}
