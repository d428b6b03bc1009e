/*
 * Keeps the player's money, points, level, completion counters, tutorials seen and play time,
 * exposed through static methods that all reach the single instance set in Awake. Earned money
 * turns into points, and points crossing fixed thresholds raise the level. A level change
 * regenerates missions and shows a level-up window. The class also limits how often the
 * affordable-vehicle message appears, reports scores to the mobile leaderboards, and saves and
 * restores its state through the WbRestorableObject parameter store.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WbPlayerManager : WbRestorableObject
{
    /// <summary>
    /// These are cumulative point thresholds for levels 1 to 4. A level is reached only when points
    /// exceed its threshold; equal points are not enough.
    /// </summary>
    public const int PLAYER_POINTS_LEVEL_1 = 25000;
    public const int PLAYER_POINTS_LEVEL_2 = 200000;
    public const int PLAYER_POINTS_LEVEL_3 = 900000;
    public const int PLAYER_POINTS_LEVEL_4 = 2200000;

    public static WbPlayerManager instance = null;
	/// <summary>
	/// This is also the starting balance. init pushes it to the GUI, and onRestore overwrites it
	/// with the saved value.
	/// </summary>
	public int playerMoney = 5000000;
	/// <summary>
	/// Earned money is multiplied by this factor when it is turned into points.
	/// </summary>
	public int pointsMultiplyer = 1;

	/// <summary>
	/// This is the delay passed to the timed vehicleAvailable event. timeVehicleAvailableAgain is
	/// the minimum Time.time gap between two vehicle-available messages.
	/// </summary>
	public float timeVehicleAvailable = 60f;
	public string vehicleAvailableText = "vehicleAvailable";
	public string vehiclesAvailableText = "vehiclesAvailable";
	public float timeVehicleAvailableAgain = 600f;

    private string playerName = "Fritz";

	private int playerPoints;
	private int playerCompletedSubMissions;
	private int playerCompletedTutorials;
	private int playerCompletedContracts;
	private int playerCompletedPublicContracts;
	private int playerCompletedBuilderMissions;

	private List<string> tutorialsPlayed = new List<string>();
    public int playerLevel;
    public string[] playerLevelNames;
    
    public AudioClip cashSound;
    public AudioClip levelUpSound;

	private float playTime = 0f;
	private float sessionTime = 0f;

	/// <summary>
	/// This flag is static and never stored, so it is false again in each new run.
	/// </summary>
	private static bool coinPackageBought = false;

	private int jumpedOnLastSubmission;
	/// <summary>
	/// Holds the Time.time of the last vehicle-available message shown. It starts at 0, so the
	/// first message needs Time.time above timeVehicleAvailableAgain.
	/// </summary>
	private float lastVehicleAvailableMessage;

	private bool unfinishedPurchase = false;

    public void Awake()
    {
        instance = this;
    }

    public void init()
    {
        // init needs a loaded profile: with none, getCurrentProfile returns null and reading the
        // name fails.
        registerObject();

        setPlayerName(WbProfileManager.getCurrentProfile().getProfileName());
        setPlayerMoney(playerMoney);

        // Sends the current point total to the platform's leaderboard so the score matches the
        // restored profile.
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
        {
            WbAchievementManager.reportGPGSScore(getPlayerPoints());
        }
        else if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS)
        {
            WbAchievementManager.reportGameCenterScore(getPlayerPoints());
        }
    }

    public static string getPlayerName()
    {
        return instance.playerName;
    }

    public static void setPlayerName(string name)
    {
        instance.playerName = name;
    }

    public static int getPlayerPoints()
    {
        return instance.playerPoints;
    }

    public static void setPlayerPoints(int points)
    {
        instance.playerPoints = points;
    }

    public static void addPlayerPoints(int points)
    {
        instance.playerPoints += points;

        // The checks run in order, and each one sees the level set by the check before it, so one
        // large gain can climb several levels. From level 0, reaching 250000 points sets level 1
        // and then level 2, and each step shows its own level-up window.
        if (getPlayerLevel() == 0 && getPlayerPoints() > PLAYER_POINTS_LEVEL_1)
            setPlayerLevel(1);

        if (getPlayerLevel() == 1 && getPlayerPoints() > PLAYER_POINTS_LEVEL_2)
            setPlayerLevel(2);

        if (getPlayerLevel() == 2 && getPlayerPoints() > PLAYER_POINTS_LEVEL_3)
            setPlayerLevel(3);

        if (getPlayerLevel() == 3 && getPlayerPoints() > PLAYER_POINTS_LEVEL_4)
            setPlayerLevel(4);
    }

    public static int getPlayerLevel()
    {
        return instance.playerLevel;
    }

    public static float getPlayerLevelProgress()
    {
        // Progress is the share of the gap to the next threshold; at level 1 with 112500 points
        // this gives 87500 / 175000 = 0.5.
        if (getPlayerLevel() == 0)
            return getPlayerPoints() / ((float)PLAYER_POINTS_LEVEL_1);
        else if (getPlayerLevel() == 1)
            return (getPlayerPoints() - PLAYER_POINTS_LEVEL_1) / ((float)PLAYER_POINTS_LEVEL_2 - PLAYER_POINTS_LEVEL_1);
        else if (getPlayerLevel() == 2)
            return (getPlayerPoints() - PLAYER_POINTS_LEVEL_2) / ((float)PLAYER_POINTS_LEVEL_3 - PLAYER_POINTS_LEVEL_2);
        else if (getPlayerLevel() == 3)
            return (getPlayerPoints() - PLAYER_POINTS_LEVEL_3) / ((float)PLAYER_POINTS_LEVEL_4 - PLAYER_POINTS_LEVEL_3);

        // Level 4 and above have no next threshold, so progress reads as full.
        return 1;
    }



    public static string getPlayerLevelName()
    {
        return getPlayerLevelName(instance.playerLevel);
    }

    public static string getPlayerLevelName(int playerLevel)
    {
        // The level indexes playerLevelNames directly, so the array needs an entry for each level
        // from 0 to 4.
        return WbTextManager.getText(instance.playerLevelNames[playerLevel]);
    }

    public static void setPlayerLevel(int level)
    {
        // This is computed before the assignment so mission generation can react to a drop in
        // level.
        bool levelDown = instance.playerLevel > level;

        instance.playerLevel = level;

        WbMissionGenerator.instance.generateMissions(true, levelDown);
        // Reports the total play time at the moment of the level change as an analytics event.
        WbFlurryManager.reportEvent("levelup", WbFlurryManager.createParameters("time", getPlayTime().ToString(), string.Empty));

        WbDialogueManager.showLevelUpWindow(level);
    }

    public static int getCompletedSubMissions()
    {
        return instance.playerCompletedSubMissions;
    }

    public static void addCompletedSubMission()
    {
        instance.playerCompletedSubMissions++;
    }
    
    public static int getCompletedTutorials()
    {
        return instance.playerCompletedTutorials;
    }
    
    public static void addCompletedTutorial()
    {
        instance.playerCompletedTutorials++;
    }
    
    public static int getCompletedContracts()
    {
        return instance.playerCompletedContracts;
    }
    
    public static void addCompletedContract()
    {
        instance.playerCompletedContracts++;
    }
    
    public static int getCompletedPublicContracts()
    {
        return instance.playerCompletedPublicContracts;
    }
    
    public static void addCompletedPublicContract()
    {
        instance.playerCompletedPublicContracts++;
    }

    public static int getCompletedBuilderMissions()
    {
        return instance.playerCompletedBuilderMissions;
    }
    
    public static void addCompletedBuilderMission()
    {
        instance.playerCompletedBuilderMissions++;
    }
    
    public static int getPlayerMoney()
    {
        return instance.playerMoney;
    }
    
    public static void setPlayerMoney(int money)
    {
        instance.playerMoney = money;
        WbGUIManager.setMoney();
    }
    
    public static void addPlayerMoney(int money, bool showOnScreen = true, string info = "", bool coinPackage = false)
    {
        instance.playerMoney += money;

       // Negative amounts can lower the balance but never below zero: a balance of 300 minus 500
       // leaves 0.
       if(instance.playerMoney < 0)
           instance.playerMoney = 0;

        // Only earned money that is not a coin package counts toward points and the money-earned
        // achievement. For example, 1000 earned with multiplier 2 adds 2000 points. Coin-package
        // money still raises the balance and still plays the cash sound below.
        if (money > 0 && !coinPackage)
        {
            addPlayerPoints(money * instance.pointsMultiplyer);

            WbAchievementManager.updateAchievementValue("money-earned", money);

            if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
            {
                WbAchievementManager.reportGPGSScore(getPlayerPoints());
            }
            else if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS)
            {
                WbAchievementManager.reportGameCenterScore(getPlayerPoints());
            }
        }

		if (coinPackage)
			coinPackageBought = true;

		if(money > 0)
        {
            if (instance.cashSound != null)
            {
                WbAudioManager.registerComponentInWbAudioSource(instance.cashSound, instance);
            }

			// The message appears at most once per timeVehicleAvailableAgain seconds, and only
			// when at least one vehicle now costs no more than the balance.
			if(getVehiclesAvailable().Count > 0 && Time.time > instance.lastVehicleAvailableMessage + instance.timeVehicleAvailableAgain)
			{
				WbEventManager.subscribeTimedEvent("vehicleAvailable", new WbEventManager.WbOnEventTrigger(showVehicleAvailableDialog), instance.timeVehicleAvailable);				
				WbEventManager.fireEvent("vehicleAvailable", new WbEventParameter());
			}

            WbAchievementManager.updateAchievementValue("money", instance.playerMoney, true);
		}
        
        // This runs for every amount, including zero and negative ones, so the GUI reflects each
        // change.
        WbGUIManager.addMoney(money, showOnScreen, info);
    }

	public static float getPlayTime()
	{
		return instance.playTime;
	}
	
	public static float getSessionTime()
	{
		return instance.sessionTime;
	}

	public static List<string> getTutorialsPlayed()
	{
		return instance.tutorialsPlayed;
	}
	
	public static void addTutorialPlayed(string id)
	{
		// Ids are kept unique, so the stored tutorial keys hold no duplicates.
		if(!instance.tutorialsPlayed.Contains(id))
			instance.tutorialsPlayed.Add(id);
	}
    
	/// <summary>
	/// playTime is stored with the profile but sessionTime is not, so sessionTime counts only the
	/// current run. Each call also lets the review reminder check its timers.
	/// </summary>
	public static void increasePlayTime(float time)
	{
		instance.playTime += time;
		instance.sessionTime += time;
        WbReviewReminder.showReminder();

        WbAchievementManager.updateAchievementValue("playedTime", time);
	}
	
	public static bool getCoinPackageBought()
	{
		return coinPackageBought;
	}
	
	public static List<WbVehicle> getVehiclesAvailable()
	{
		// Keeps the vehicles whose price does not exceed current money; a price equal to the
		// balance counts as affordable.
		List<WbVehicle> allAvailable = WbVehicleManager.getVehiclesAvailable();
		List<WbVehicle> affordable = new List<WbVehicle>();
		
		foreach(WbVehicle v in allAvailable)
		{
			if(instance.playerMoney >= v.getVehiclePrice())
				affordable.Add(v);
		}
		
		return affordable;
	}
	
	public static void showVehicleAvailableDialog(WbEventParameter p)
	{
		List<WbVehicle> vehiclesAffordable = getVehiclesAvailable();
		
		// With no affordable vehicle, nothing is shown and the timestamp stays unchanged, so a
		// later payment can trigger the message again.
		if(vehiclesAffordable.Count == 1)
		{
            WbDialogueManager.showMessageWindow(WbTextManager.getText(instance.vehicleAvailableText) + " " + WbTextManager.getText(vehiclesAffordable[0].getVehicleName()), 5f, false, true, -7);
            instance.lastVehicleAvailableMessage = Time.time;
        }
		else if(vehiclesAffordable.Count > 1)
		{
            WbDialogueManager.showMessageWindow(WbTextManager.getText(instance.vehiclesAvailableText), 5f, false, true, -7);
            instance.lastVehicleAvailableMessage = Time.time;
        }
        else
        {
            return;
        }
	}

	public static void setJumpedOnLastSubmission(int value)
	{
		instance.jumpedOnLastSubmission = value;
	}
	
	public static int getJumpedOnLastSubmission()
	{
		return instance.jumpedOnLastSubmission;
	}

	public static bool getUnfinishedPurchase()
	{
		return instance.unfinishedPurchase;
	}

	public static void setUnfinishedPurchase(bool value)
	{
		instance.unfinishedPurchase = value;
	}

    /// <summary>
    /// The keys mirror those in onStore. sessionTime and coinPackageBought are not restored.
    /// </summary>
    public override void onRestore()
    {
        playerMoney = getParameter<int>("playerMoney");
        playTime = getParameter<float>("playTime");
        playerPoints = getParameter<int>("playerPoints");
        playerCompletedSubMissions = getParameter<int>("playerCompletedSubMissions");
        playerCompletedTutorials = getParameter<int>("playerCompletedTutorials");
        playerCompletedContracts = getParameter<int>("playerCompletedContracts");
        playerCompletedPublicContracts = getParameter<int>("playerCompletedPublicContracts");
        playerCompletedBuilderMissions = getParameter<int>("playerCompletedBuilderMissions");
        playerLevel = getParameter<int>("playerLevel");
        unfinishedPurchase = getParameter<bool>("unfinishedPurchase");
        jumpedOnLastSubmission = getParameter<int>("jumpedOnLastSubmission");

        // Tutorial ids were stored under consecutive indices from 0, so reading stops at the first
        // missing index. Restored ids are appended to the current list rather than replacing it.
        for (int i = 0; hasParameter("tutorial-played-" + i); i++)
        {
            string tutorialPlayed = getParameter<string>("tutorial-played-" + i);

            if (instance.tutorialsPlayed == null)
                instance.tutorialsPlayed = new List<string>();

            instance.tutorialsPlayed.Add(tutorialPlayed);
        }
    }

    public override void onStore()
    {
        addParameter("playerMoney", getPlayerMoney());
        addParameter("playTime", getPlayTime());
        addParameter("playerPoints", getPlayerPoints());
        addParameter("playerCompletedSubMissions", getCompletedSubMissions());
        addParameter("playerCompletedTutorials", getCompletedTutorials());
        addParameter("playerCompletedContracts", getCompletedContracts());
        addParameter("playerCompletedPublicContracts", getCompletedPublicContracts());
        addParameter("playerCompletedBuilderMissions", getCompletedBuilderMissions());
        addParameter("unfinishedPurchase", getUnfinishedPurchase());
        addParameter("jumpedOnLastSubmission", jumpedOnLastSubmission);
        addParameter("playerLevel", getPlayerLevel());

        // Writes consecutive keys starting at 0, which is the layout the loop in onRestore
        // expects.
        for (int i = 0; i < instance.tutorialsPlayed.Count; i++)
        {
            addParameter("tutorial-played-" + i, instance.tutorialsPlayed[i]);
        }
    }
}
