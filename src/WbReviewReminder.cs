/*
 * Asks the player for a store review through a two-phase cycle that
 * WbPlayerManager.increasePlayTime drives on each play-time increase. In the waiting phase, once
 * play time passes lastReminder plus showReminderAfter, it subscribes to the mission-success and
 * vehicle-purchase events. After such a success, and once showReminderAfterSuccess more units of
 * play time have passed, it shows the rating window and returns to waiting. Accepting the review
 * or choosing never ends the reminders for good, and that choice is saved with the profile.
 */
using UnityEngine;

public class WbReviewReminder : WbRestorableObject
{
    public static WbReviewReminder instance = null;
    public bool noReminder;
    private bool reviewed;
    private float lastReminder;
    public bool playerSuccess;
    public bool eventRegistered;
    public int showReminderAfter = 3600;
    public int showReminderAfterSuccess = 10;

    public void Awake()
    {
        instance = this;
    }
    
    public void init()
    {
        registerObject();
    }

    public static void showReminder()
    {
        if (instance.noReminder || instance.reviewed)
            return;

        float playTime = WbPlayerManager.getPlayTime();

        // A zero lastReminder means unset, so the count starts from the first call.
        if (instance.lastReminder == 0)
            instance.lastReminder = playTime;

        if (instance.eventRegistered)
        {
            if (instance.playerSuccess && playTime > instance.lastReminder + instance.showReminderAfterSuccess)
            {
                // The rating window is skipped while a mission is running, but the cycle still
                // resets as if the window had been shown.
                if (WbMissionGenerator.instance.currentMission == null)
                    WbDialogueManager.showRatingWindow();

                instance.lastReminder = playTime;
                instance.playerSuccess = false;
                instance.eventRegistered = false;
                WbEventManager.unsubscribeEvent("missionFinishedSucessfully", new WbEventManager.WbOnEventTrigger(instance.successHappendTrigger));
                WbEventManager.unsubscribeEvent("newVehiclePurchased", new WbEventManager.WbOnEventTrigger(instance.successHappendTrigger));
            }
        }
        else
        {
            // Example: with lastReminder 100 and showReminderAfter 3600, the events are subscribed
            // once play time exceeds 3700.
            if (playTime > (instance.lastReminder + instance.showReminderAfter))
            {
                WbEventManager.subscribeEvent("missionFinishedSucessfully", new WbEventManager.WbOnEventTrigger(instance.successHappendTrigger));
                WbEventManager.subscribeEvent("newVehiclePurchased", new WbEventManager.WbOnEventTrigger(instance.successHappendTrigger));
                instance.eventRegistered = true;
                instance.lastReminder = playTime;
            }
        }
    }

    public void successHappendTrigger(WbEventParameter wep)
    {
        instance.playerSuccess = true;
        // Restarting the timer at the success delays the window by showReminderAfterSuccess: a
        // success at play time 4000 shows the window once play time passes 4010.
        instance.lastReminder = WbPlayerManager.getPlayTime();
    }

    public static void acceptReview()
    {
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
        {
            Application.OpenURL("http://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
        }
        else if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS)
        {
            Application.OpenURL("itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=APP_STORE_ID&pageNumber=0&sortOrdering=1");
        }

        // Once this is set, showReminder returns immediately for the rest of play, and also after
        // a restore.
        instance.reviewed = true;

        WbFlurryManager.reportEvent("reviewed", WbFlurryManager.createParameters("time", WbPlayerManager.getPlayTime().ToString(), "playerLevel", WbPlayerManager.getPlayerLevel().ToString()));
    }

    public static void declineReview()
    {
        instance.playerSuccess = false;
        instance.lastReminder = WbPlayerManager.getPlayTime();
        // Returns to the waiting phase, which now counts a full showReminderAfter from this
        // moment.
        instance.eventRegistered = false;

        WbFlurryManager.reportEvent("declinedReviewReminder", WbFlurryManager.createParameters("time", WbPlayerManager.getPlayTime().ToString(), "playerLevel", WbPlayerManager.getPlayerLevel().ToString()));
    }

    public static void neverReview()
    {
        instance.noReminder = true;

        WbFlurryManager.reportEvent("neverReviewReminder", WbFlurryManager.createParameters("time", WbPlayerManager.getPlayTime().ToString(), "playerLevel", WbPlayerManager.getPlayerLevel().ToString()));
    }

    public override void onStore()
    {
        // Only one key is written, chosen by precedence: reviewed, then noReminder, then
        // lastReminder. A reviewed profile therefore keeps no timer.
        if (reviewed)
            addParameter("reviewed", reviewed);
        else if (noReminder)
            addParameter("noReminder", noReminder);
        else
            addParameter("lastReminder", lastReminder);
    }

    public override void onRestore()
    {
        reviewed = getParameter<bool>("reviewed");
        lastReminder = getParameter<float>("lastReminder");
        noReminder = getParameter<bool>("noReminder");
    }
}
