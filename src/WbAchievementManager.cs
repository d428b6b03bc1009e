using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System.Linq;

/// <summary>
/// Manages the achievements
/// </summary>
[ExecuteInEditMode]
public class WbAchievementManager : MonoBehaviour
{

    /// <summary>
    /// The instance.
    /// </summary>
    public static WbAchievementManager instance = null;

    public string leaderBoardId = "YOUR_GAME_CENTER_LEADERBOARD_ID";
    public string leaderBoardIdGPGS = "YOUR_GPGS_LEADERBOARD_ID";

    public AudioClip achievedSound;
    public List<WbAchievement> achievements;

    private static Dictionary<string, List<WbAchievement>> achievementIdentifier;

    // The authentification statement
    private static bool playerAuthentificated;

    /// <summary>
    /// Forces every achievement to its targets. The "allAchievements" entry is skipped so it
    /// completes only through its own conditions.
    /// </summary>
    public static void unlockAllAchievements()
    {
        foreach (WbAchievement wba in instance.achievements)
        {
            if(wba.id.Equals("allAchievements"))
                continue;

            // Conditions are cleared so that updateAchievement has nothing left to block
            // completion.
            wba.conditions.Clear();
            wba.currentquantity = wba.targetQuantity;
            wba.currentValue = wba.targetValue;
            wba.updateAchievement();
        }
    }

    /// <summary>
    /// Called on application start.
    /// </summary>
    void Awake()
    {
        // The manager outlives scene loads, and the last one to wake becomes the static instance.
        DontDestroyOnLoad(this);
        instance = this;
    }

    /// <summary>
    /// Initializes the achievement manager with all the achievements
    /// </summary>
    public void init()
    {
        // Re-running init rebuilds both collections, so calling it again does not double-register
        // achievements.
        achievements = new List<WbAchievement>();
        achievementIdentifier = new Dictionary<string, List<WbAchievement>>();

        // Get the achievements from the components
        WbAchievement[] cms = instance.gameObject.GetComponentsInChildren<WbAchievement>();

        // Order by the ordering in the name
        List<WbAchievement> ordered = cms.OrderBy(wba => int.Parse(wba.name.Substring(0, 3))).ToList();

        // Initialize the achievements
        foreach (WbAchievement wba in ordered)
        {
            // Skip achievements which are not active
            if (!wba.isActivated)
                continue;

            wba.init();
            instance.achievements.Add(wba);

            // Add the achievement to the identifier map in order to callback correctly
            if (!achievementIdentifier.ContainsKey(wba.id))
            {
                List<WbAchievement> wbAchievements1 = new List<WbAchievement>();

                wbAchievements1.Add(wba);

                achievementIdentifier.Add(wba.id, wbAchievements1);
            }
            else
            {
                List<WbAchievement> wbAchievements1;

                achievementIdentifier.TryGetValue(wba.id, out wbAchievements1);

                wbAchievements1.Add(wba);
            }
        }

        // Game Center sign-in is only attempted on iOS while playing, and only when some network
        // is reachable.
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS && Application.isPlaying)
        {
            if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
            {
                // Authenticate and register a ProcessAuthentication callback
                // This call needs to be made before we can proceed to other calls in the Social API
                Social.localUser.Authenticate(ProcessAuthentication);
            }
            else
            {
                Debug.Log("AchievementManager: No network connection detected.");
            }
        }
    }

    // This function gets called when Authenticate completes
    // Note that if the operation is successful, Social.localUser will contain data from the server. 
    void ProcessAuthentication(bool success)
    {
        // Authentication with the user name "Lerpz" is treated as a failure.
        if (success && Social.localUser.userName != "Lerpz")
        {
            playerAuthentificated = true;
            Debug.Log("Authenticated: " + Social.localUser.userName + " with state " + Social.localUser.state + ". Checking achievements.");
            // Load the achievements
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
        {
            playerAuthentificated = false;
            Debug.Log("AchievementManager: Failed to authenticate.");
        }
    }

    // Load the achievements stored at iTunes connect
    void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        // Local progress is pushed to the platform service after the server list loads. The loaded
        // array itself is only logged.
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
        {
            reportProgressToGPGS();
        }
        else if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS)
        {
            reportProgressToGameCenter();
        }

        if (achievements.Length == 0)
        {
            Debug.Log("AchievementManager: User has no achievements.");
        }
        else
        {
            Debug.Log("AchievementManager: Got " + achievements.Length + " achievements");
        }
    }

    /// <summary>
    /// Reports the score.
    /// </summary>
    /// <param name='score'>
    /// Score.
    /// </param>
    public static void reportGameCenterScore(int score)
    {
        // When not signed in, this only starts authentication. The score passed in is not reported
        // on this call.
        if (!Social.localUser.authenticated)
        {
            if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS && Application.isPlaying)
            {
                if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                {
                    Social.localUser.Authenticate(instance.ProcessAuthentication);
                }
                else
                {
                    Debug.Log("AchievementManager: No network connection detected.");
                }
            }
        }
        else
        {
            if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS)
            {
                if (Social.localUser.authenticated && instance != null)
                {
                    Social.ReportScore(score, instance.leaderBoardId, (bool success) =>
                    {
                        Debug.Log(success ? "Reported score successfully" : "Failed to report score");
                        Debug.Log("New Score:" + score);
                    }
                    );
                }
            }
        }
    }

    /// <summary>
    /// Reports the score.
    /// </summary>
    /// <param name='score'>
    /// Score.
    /// </param>
    public static void reportGPGSScore(int score)
    {
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android && Application.isPlaying)
        {
            if (GPGSUnityPlugin.IsSignedIn() && instance != null)
            {
                try
                {
                    // An int always fits in a long, so the catch here is never reached by the
                    // conversion.
                    long scoreL = System.Convert.ToInt64(score);
                    GPGSUnityPlugin.SubmitScore(instance.leaderBoardIdGPGS, scoreL);
                }
                catch
                {
                    Debug.Log("Score must be an integer");
                }
            }
        }
    }

    /// <summary>
    /// Gets the achievements.
    /// </summary>
    /// <returns>
    /// The achievements.
    /// </returns>
    public List<WbAchievement> getAchievements()
    {
        return this.achievements;
    }

    /// <summary>
    /// Increases the achievement quantity.
    /// </summary>
    /// <param name='id'>
    /// Id of the achievement.
    /// </param>
    public static void increaseAchievementQuantity(string id)
    {

        // Safe to call before init, because unknown ids and a null map are both ignored.
        if (achievementIdentifier != null && achievementIdentifier.ContainsKey(id))
        {
            List<WbAchievement> wbAchievements;

            achievementIdentifier.TryGetValue(id, out wbAchievements);

            foreach (WbAchievement wba in wbAchievements)
            {
                // Completed achievements stop counting, so quantities do not grow past completion.
                if (wba != null && !wba.completed)
                {
                    wba.currentquantity++;
                    wba.updateAchievement();
                }
            }
        }
    }

    /// <summary>
    /// Updates the mission achievements.
    /// </summary>
    /// <param name='missionId'>
    /// Mission identifier.
    /// </param>
    /// <param name='type'>
    /// Type.
    /// </param>
    /// <param name='aborted'>
    /// if set to <c>true</c> aborted.
    /// </param>
    public static void updateMissionAchievements(string missionId, WbMissionType type, bool aborted, bool allSubmissionFinished = false)
    {
        // Each mission bumps both a mission-specific id and a mission-type id. Ids with no
        // registered achievement are ignored.
        if (aborted)
        {
            increaseAchievementQuantity(missionId + "-aborted");

            if (type == WbMissionType.Construction)
            {
                increaseAchievementQuantity("construction-aborted");
            }
            else if (type == WbMissionType.Event)
            {
                increaseAchievementQuantity("event-aborted");
            }
            else if (type == WbMissionType.Hero)
            {
                increaseAchievementQuantity("hero-aborted");
            }
            else if (type == WbMissionType.Tutorial)
            {
                increaseAchievementQuantity("tutorial-aborted");
            }
        }
        else
        {
            increaseAchievementQuantity(missionId + "-finished");

            if (type == WbMissionType.Construction)
            {
                increaseAchievementQuantity("construction-finished");
            }
            else if (type == WbMissionType.Event)
            {
                increaseAchievementQuantity("event-finished");
            }
            else if (type == WbMissionType.Hero)
            {
                increaseAchievementQuantity("hero-finished");
            }
            else if (type == WbMissionType.Tutorial)
            {
                // A tutorial counts only the first time it is finished, and the list of played
                // tutorials records that.
                if (!WbPlayerManager.getTutorialsPlayed().Contains(missionId))
                {
                    increaseAchievementQuantity("tutorial-finished");

                    WbPlayerManager.addTutorialPlayed(missionId);
                }
            }

            if (allSubmissionFinished)
            {
                // "selfmade" is bumped for full completions of every type except Tutorial and
                // Event.
                if (type != WbMissionType.Tutorial && type != WbMissionType.Event)
                {
                    // Achievement for playing a self made mission
                    increaseAchievementQuantity("selfmade");
                }

                // Achievement for finishing a mission entirely
                increaseAchievementQuantity("full-" + missionId + "-finished");
            }
        }
    }

    /// <summary>
    /// Updates the submission achievements.
    /// </summary>
    /// <param name='vehicleIds'>
    /// Vehicle identifiers.
    /// </param>
    /// <param name='missionType'>
    /// Mission type.
    /// </param>
    public static void updateSubmissionAchievements(List<string> vehicleIds, WbMissionType missionType)
    {

        foreach (string vehicleId in vehicleIds)
        {
            increaseAchievementQuantity("submission-" + vehicleId);

            // Vehicle ids are grouped into family achievements. Vehicles not listed count only
            // under their own "submission-" id.
            if (vehicleId == "excavator_IOS" || vehicleId == "miniExcavator_IOS")
            {
                increaseAchievementQuantity("submission-excavator-finished");
            }
            else if (vehicleId == "concretePump_IOS")
            {
                increaseAchievementQuantity("submission-concrete-finished");
            }
            else if (vehicleId == "truckCrane_IOS" || vehicleId == "towerCrane_IOS")
            {
                increaseAchievementQuantity("submission-crane-finished");
            }
            else if (vehicleId == "plattmaker_IOS")
            {
                increaseAchievementQuantity("submission-plattmaker-finished");
            }
        }

        // not tutorial submissions are counted separately
        if (missionType != WbMissionType.Tutorial)
        {
            increaseAchievementQuantity("submission-count");
        }
    }

    /// <summary>
    /// Updates the achievement value.
    /// </summary>
    /// <param name='id'>
    /// Identifier.
    /// </param>
    /// <param name='value'>
    /// Value.
    /// </param>
    /// <param name='replaceValue'>
    /// Replace value.
    /// </param>
    public static void updateAchievementValue(string id, float value, bool replaceValue = false)
    {
        // With replaceValue set, the value overwrites the progress instead of adding to it.
        // Completed achievements are left unchanged.
        if (achievementIdentifier != null && achievementIdentifier.ContainsKey(id))
        {
            List<WbAchievement> wbAchievements;

            achievementIdentifier.TryGetValue(id, out wbAchievements);

            if (wbAchievements != null && wbAchievements.Count > 0)
            {
                foreach (WbAchievement wba in wbAchievements)
                {
                    if (wba != null && !wba.completed)
                    {
                        if (!replaceValue)
                        {
                            wba.currentValue = wba.currentValue + value;
                        }
                        else
                        {
                            wba.currentValue = value;
                        }

                        wba.updateAchievement();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the achievement.
    /// </summary>
    /// <param name='id'>
    /// Identifier.
    /// </param>
    /// <param name='title'>
    /// Title.
    /// </param>
    /// <param name='sprite'>
    /// Sprite.
    /// </param>
    /// <param name='unachievedDescription'>
    /// Unachieved description.
    /// </param>
    /// <param name='achievedDescription'>
    /// Achieved description.
    /// </param>
    /// <param name='targetQuantity'>
    /// Target quantity.
    /// </param>
    /// <param name='points'>
    /// Points.
    /// </param>
    /// <param name='hidden'>
    /// If set to <c>true</c> hidden.
    /// </param>
    /// <param name='targetValue'>
    /// Target value.
    /// </param>
    /// <param name='completed'>
    /// If set to <c>true</c> completed.
    /// </param>
    /// <param name='repeatable'>
    /// If set to <c>true</c> repeatable.
    /// </param>
    /// <param name='currentValue'>
    /// Current value.
    /// </param>
    private void createAchievement(string id, string title, string sprite, string unachievedDescription, string achievedDescription, float targetQuantity, int points, bool hidden = false, float targetValue = 0, bool completed = false, bool repeatable = false, float currentValue = 0)
    {
        // Builds an achievement at runtime as a child object. It is not added to the id map, so
        // progress calls will not reach it until init runs again.
        GameObject go = new GameObject();

        go.transform.parent = this.transform;

        WbAchievement ca = go.AddComponent<WbAchievement>();

        ca.restorableObjectId = id;

        go.name = title;

        ca.id = id;
        ca.title = title;
        ca.sprite = sprite;
        ca.unachievedDescription = unachievedDescription;
        ca.achievedDescription = achievedDescription;
        ca.targetQuantity = targetQuantity;
        ca.targetValue = targetValue;
        ca.currentValue = currentValue;
        ca.points = points;
        ca.hidden = hidden;
        ca.completed = completed;
        ca.repeatable = repeatable;

        this.achievements.Add(ca);
    }

    /// <summary>
    /// Containses the achievement identifier.
    /// </summary>
    /// <returns><c>true</c>, if achievement identifier was containsed, <c>false</c> otherwise.</returns>
    /// <param name="id">Identifier.</param>
    public static bool containsAchievementId(string id)
    {
        // Throws if called before init, because the map is null until then.
        if (achievementIdentifier.ContainsKey(id))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Reports the progress to GPGS.
    /// </summary>
    public static void reportProgressToGPGS()
    {
        if (!GPGSUnityPlugin.IsSignedIn())
        {
            if (!Application.isEditor)
                Debug.Log("WbAchievementManager: Player not signed in.");

            return;
        }

        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
        {
            // Only completed achievements are sent to GPGS, and partial progress is not reported
            // there.
            foreach (WbAchievement achievement in instance.achievements)
            {
                if (achievement.completed)
                {
                    GPGSUnityPlugin.UnlockAchievement(achievement.idGPG);
                }
            }
        }
    }

    /// <summary>
    /// Report the progress of the achievements to Game Center in a collective way
    /// </summary>
    public static void reportProgressToGameCenter()
    {
        if (!playerAuthentificated)
        {
            if (!Application.isEditor)
            {
                Debug.Log("AchievementManager: Player not authendificated.");
            }

            return;
        }

        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS)
        {

            // Every achievement reports its percentage, including ones at 0.
            foreach (WbAchievement ac in instance.achievements)
            {
                Social.ReportProgress(ac.idApple, ac.percentCompleted, result =>
                {
                    if (result)
                    {
                        Debug.Log("Successfully reported achievement progress.");
                    }
                    else
                    {
                        Debug.Log("Failed to report achievement.");
                    }
                });
            }
        }
    }

    /// <summary>
    /// Appends without clearing, so repeated calls duplicate entries in both the list and the map.
    /// </summary>
    public void updateAchievementsForEditor()
    {
        // Get the achievements from the components
        WbAchievement[] cms = instance.gameObject.GetComponentsInChildren<WbAchievement>();

        foreach (WbAchievement wba in cms)
        {
            instance.achievements.Add(wba);

            if (!achievementIdentifier.ContainsKey(wba.id))
            {
                List<WbAchievement> wbAchievements1 = new List<WbAchievement>();

                wbAchievements1.Add(wba);

                achievementIdentifier.Add(wba.id, wbAchievements1);
            }
            else
            {
                List<WbAchievement> wbAchievements1;

                achievementIdentifier.TryGetValue(wba.id, out wbAchievements1);

                wbAchievements1.Add(wba);
            }
        }
    }
}
