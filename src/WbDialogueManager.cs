/*
 * Routes UI windows into two channels that each show one window at a time: small ones (messages,
 * achievements) and big ones (confirm, dialogue, popup, level up, rating and mission windows).
 * Each static show method instantiates a prefab copy, places it with setupWindow, fills it, and
 * hands it to showWindowSmall or showWindowBig, which open it when the channel is free or else
 * queue it. Update then opens the head of each queue once its channel is free and its windowDelay
 * has passed. Opening a big window clears the current small one unless it is keepAlive. The
 * explanation window sets a flag that holds back the whole small channel until it closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbDialogueManager : MonoBehaviour
{
    public WbUIDialogueWindow dialogueWindow;
    public WbUIPopupWindow popupWindow;
    public WbUIMessageWindow messageWindow;
    public WbUIConfirmWindow confirmWindow;
    public WbUIMissionStartWindow missionStartWindow;
    public WbUIMissionResultsWindow missionResultsWindow;
    public WbUIAchievementWindow achievementWindow;
    public WbUIRatingWindow ratingWindow;
    public WbUIExplanationWindow explanationWindow;
    public WbUIRequirementsWindow requirementsWindow;
    public WbUILevelUpWindow levelUpWindow;

    /// <summary>
    /// Parent for every instantiated window; setupWindow attaches each copy here.
    /// </summary>
    public Transform queueParent;

    /// <summary>
    /// The window each channel currently shows; a non-null value holds that channel's queue in
    /// Update.
    /// </summary>
    WbUIWindow currentWindowSmall;
    WbUIWindow currentWindowBig;

    List<WbUIWindow> windowQueueSmall = new List<WbUIWindow>();
    List<WbUIWindow> windowQueueBig = new List<WbUIWindow>();

    /// <summary>
    /// Seconds the head of each queue has waited; reset whenever a window of that channel opens.
    /// </summary>
    float windowTimerSmall;
    float windowTimerBig;

    WbUIMessageWindow curInfoTextBox;
    List<WbInfoTextBoxData> infoTextBoxQueue = new List<WbInfoTextBoxData>();
    float infoBoxTimer;

    WbUIAchievementWindow curAchievementWindow;
    List<WbAchievementWindowData> achievementQueue = new List<WbAchievementWindowData>();
    float achievementTimer;

    /// <summary>
    /// Callback types used for the confirm window's accept and decline actions.
    /// </summary>
    public delegate void WbAcceptCallback();
    WbAcceptCallback acceptCallback;

    public delegate void WbDeclineCallback();
    WbDeclineCallback declineCallback;

    public static WbDialogueManager instance;
    /// <summary>
    /// Set while the explanation window is open; it pauses the small queue and sends new small
    /// windows to the queue.
    /// </summary>
    bool isDialogueWindowOpen;

    /// <summary>
    /// Negative message window ids, so a repeated vehicle or forbidden message is dropped while one
    /// is showing or queued.
    /// </summary>
    public const int titleVehicle = -11;
    public const int titleForbidden = -12;

    public void Awake()
    {
        instance = this;
    }

    public void Update()
    {
        // Example: with windowDelay 0.5 and frames of 0.2 seconds the timer reads 0.2, 0.4, 0.6,
        // so the window opens on the third frame; the test is strictly greater.
        if ((windowQueueBig.Count > 0) && (currentWindowBig == null))
        {
            windowTimerBig += WbAdministration.deltaTime;
            if ((windowQueueBig[0] != null) && (windowTimerBig > windowQueueBig[0].windowDelay))
            {
                showWindowBig(windowQueueBig[0]);
                windowQueueBig.Remove(windowQueueBig[0]);
                windowTimerBig = 0;
            }
        }

        // Unlike the big channel, the small one also waits for the explanation window to close.
        if ((windowQueueSmall.Count > 0) && (currentWindowSmall == null) && !isDialogueWindowOpen)
        {
            windowTimerSmall += WbAdministration.deltaTime;
            if ((windowQueueSmall[0] != null) && (windowTimerSmall > windowQueueSmall[0].windowDelay))
            {
                showWindowSmall(windowQueueSmall[0]);
                windowQueueSmall.Remove(windowQueueSmall[0]);
                windowTimerSmall = 0;
            }
        }
    }

    /// <summary>
    /// Opens the window when nothing small is showing and no explanation window is open; otherwise
    /// windowId decides: 0 queues it, a negative id drops the new copy if the same id is showing or
    /// queued, and a positive id replaces the same id. Example: two camera messages with id 1 in a
    /// row leave only the second.
    /// </summary>
    void showWindowSmall(WbUIWindow window)
    {
        if (currentWindowSmall == null && !isDialogueWindowOpen)
        {
            windowTimerSmall = 0;
            currentWindowSmall = window;
            window.gameObject.SetActive(true);
            window.openWindow();
        }
        else if (window.showImmediately && !isDialogueWindowOpen)
        {
            // Forces out the current window even if keepAlive, then retries; the retry succeeds
            // because no dialogue window is open. Otherwise the window is handled by windowId below.
            clearWindowSmall(true);
            showWindowSmall(window);
        }
        else if (window.windowId == 0)
        {
            windowQueueSmall.Add(window);
        }
        else if (window.windowId < 0)
        {
            if (currentWindowSmall != null && currentWindowSmall.windowId == window.windowId)
            {
                Destroy(window.gameObject);
                return;
            }
            else
            {
                foreach (WbUIWindow w in windowQueueSmall)
                {
                    if (w.windowId == window.windowId)
                    {
                        Destroy(window.gameObject);
                        return;
                    }
                }
                windowQueueSmall.Add(window);
            }
        }
        else if (window.windowId > 0)
        {
            // Forced close, so a keepAlive window with the same id is replaced too; the retry
            // opens the new one, or queues it if the explanation window is open.
            if (currentWindowSmall != null && currentWindowSmall.windowId == window.windowId)
            {
                clearWindowSmall(true);
                showWindowSmall(window);
            }
            else
            {
                // Matches are collected first because removing from windowQueueSmall inside its
                // own foreach would throw.
                List<WbUIWindow> removeWindowQueueSmall = new List<WbUIWindow>();
                foreach (WbUIWindow w in windowQueueSmall)
                {
                    if (w.windowId == window.windowId)
                    {
                        removeWindowQueueSmall.Add(w);
                    }
                }
                foreach (WbUIWindow w in removeWindowQueueSmall)
                {
                    windowQueueSmall.Remove(w);
                    Destroy(w.gameObject);
                }

                windowQueueSmall.Add(window);
            }
        }
    }

    /// <summary>
    /// Opening clears the current small window unless it is keepAlive; when a big window is already
    /// showing the new one is queued in arrival order, with no windowId handling.
    /// </summary>
    void showWindowBig(WbUIWindow window)
    {
        if (currentWindowBig == null)
        {
            clearWindowSmall();
            windowTimerBig = 0;
            currentWindowBig = window;
            currentWindowBig.gameObject.SetActive(true);
            currentWindowBig.openWindow();
        }
        else
        {
            windowQueueBig.Add(window);
        }
    }

    /// <summary>
    /// Parents the window under queueParent at local z equal to its zDepth, uses phoneScale on
    /// phone platforms and unit scale elsewhere, and stores the id that showWindowSmall checks. Big
    /// windows keep the default id 0.
    /// </summary>
    static void setupWindow(WbUIWindow window, int windowId = 0)
    {
        window.transform.parent = instance.queueParent;
        window.transform.localPosition = new Vector3(0, 0, window.zDepth);
        if (WbSystemSettings.wbPlatform.isPhone)
        {
            window.transform.localScale = window.phoneScale;
        }
        else
        {
            window.transform.localScale = Vector3.one;
        }
        window.windowId = windowId;
    }

    /// <summary>
    /// Without forceDelete a keepAlive window stays open; the slot is freed only when the window is
    /// closed, letting the small queue advance.
    /// </summary>
    public static void clearWindowSmall(bool forceDelete = false)
    {
        if (instance.currentWindowSmall != null)
        {
            if (forceDelete)
            {
                instance.currentWindowSmall.closeWindow();
                instance.currentWindowSmall = null;
            }
            else if (!instance.currentWindowSmall.keepAlive)
            {
                instance.currentWindowSmall.closeWindow();
                instance.currentWindowSmall = null;
            }
        }
    }

    /// <summary>
    /// Default duration is 5 and default id 0, so plain messages queue behind each other; pass
    /// titleVehicle or titleForbidden to drop repeats.
    /// </summary>
    public static void showMessageWindow(string text, float duration = 5f, bool oneLiner = false, bool preTranslated = false, int windowId = 0)
    {
        WbUIMessageWindow window = Instantiate(instance.messageWindow) as WbUIMessageWindow;
        setupWindow(window, windowId);
        window.init(new WbInfoTextBoxData(text, duration, oneLiner, preTranslated));

        instance.showWindowSmall(window);
    }

    public static void showAchievementWindow(string achievementTitle, string spriteName, int windowId = 0)
    {
        WbUIAchievementWindow window = Instantiate(instance.achievementWindow) as WbUIAchievementWindow;
        setupWindow(window, windowId);
        window.initWindowData(new WbAchievementWindowData(achievementTitle, spriteName));

        instance.showWindowSmall(window);
    }

    /// <summary>
    /// The callbacks go to the window itself, not to this manager's fields; declineCallback may be
    /// null.
    /// </summary>
    public static void showConfirmWindow(string header, string text, WbAcceptCallback acceptCallback, WbDeclineCallback declineCallback = null, bool hideActivePanel = false, float bgAlpha = 0.5f, bool preTranslated = false, string acceptText = null, string declineText = null)
    {
        WbUIConfirmWindow window = Instantiate(instance.confirmWindow) as WbUIConfirmWindow;
        window.acceptCallback = acceptCallback;
        window.declineCallback = declineCallback;
        setupWindow(window);
        window.initWindow(header, text, hideActivePanel, bgAlpha, preTranslated, acceptText, declineText);

        instance.showWindowBig(window);
    }

    public static void showDialogue(string title, List<WbDialogueItem> dialogueItems, bool hidePanels = true)
    {
        WbUIDialogueWindow window = Instantiate(instance.dialogueWindow) as WbUIDialogueWindow;
        window.hidePanels = hidePanels;
        setupWindow(window);
        window.initWindow(title, dialogueItems);

        instance.showWindowBig(window);
    }

    public static void showPopupWindow(string header, string text, bool showBlurBackground = true, bool preTranslated = false, bool shopPopup = false)
    {
        WbUIPopupWindow window = Instantiate(instance.popupWindow) as WbUIPopupWindow;
        setupWindow(window);
        window.initWindow(header, text, showBlurBackground, preTranslated);

        if (shopPopup)
        {
            window.showShopButton();
        }

        instance.showWindowBig(window);
    }

    /// <summary>
    /// Passes text keys with preTranslated false, and shopPopup true to add the shop button.
    /// </summary>
    public static void showShopPopup()
    {
        showPopupWindow("visitShopPopupCoinsHeader", "visitShopPopupCoinsText", true, false, true);
    }

    public static void showLevelUpWindow(int newLevel)
    {
        WbUILevelUpWindow window = Instantiate(instance.levelUpWindow) as WbUILevelUpWindow;
        setupWindow(window);
        window.initWindow(newLevel);

        instance.showWindowBig(window);
    }

    public static void showRatingWindow()
    {
        WbUIRatingWindow window = Instantiate(instance.ratingWindow) as WbUIRatingWindow;
        setupWindow(window);
        window.initWindow();

        instance.showWindowBig(window);
    }

    public static void showMissionResultsWindow(WbMission mission, bool getMaxValues = false)
    {
        WbUIMissionResultsWindow window = Instantiate(instance.missionResultsWindow) as WbUIMissionResultsWindow;
        setupWindow(window);
        window.initWindow(mission, getMaxValues);

        instance.showWindowBig(window);
    }

    public static void showMissionStartWindow(WbMissionStartWindowData missionStartWindowData)
    {
        WbUIMissionStartWindow window = Instantiate(instance.missionStartWindow) as WbUIMissionStartWindow;
        setupWindow(window);
        window.initWindow(missionStartWindowData);

        instance.showWindowBig(window);
    }

    public static void showRequirementsWindow(WbMissionData missionData)
    {
        WbUIRequirementsWindow window = Instantiate(instance.requirementsWindow) as WbUIRequirementsWindow;
        setupWindow(window);
        window.initWindow(missionData);

        instance.showWindowBig(window);
    }

    public static void showRequirementsWindow(WbGeneratedMission genMission)
    {
        WbUIRequirementsWindow window = Instantiate(instance.requirementsWindow) as WbUIRequirementsWindow;
        setupWindow(window);
        window.initWindow(genMission);

        instance.showWindowBig(window);
    }

    /// <summary>
    /// Bypasses both queues and uses the single explanation window object held by this manager
    /// instead of a new copy. It first clears a non-keepAlive small window, then sets the open
    /// flag.
    /// </summary>
    public static void showExplanationWindow(string header, string text, bool showCloseButton = true, float bgAlpha = 0.5f, bool flipHape = false, bool pauseGame = false, int xOffset = 0, int yOffset = 0)
    {
        clearWindowSmall();

        setDialogueWindowOpen(true);

        instance.explanationWindow.gameObject.SetActive(true);
        instance.explanationWindow.showExplanationWindow(header, text, showCloseButton, bgAlpha, flipHape, pauseGame, xOffset, yOffset);
    }

    public static void hideExplanationWindow(bool hide, float bgAlpha = 0.5f)
    {
        instance.explanationWindow.hideWindow(hide, bgAlpha);
    }

    /// <summary>
    /// Clears the flag so the small queue resumes; with fakeInternalCall the window's own
    /// closeExplanation is also called.
    /// </summary>
    public static void closeExplanationWindow(bool fakeInternalCall = false)
    {
        setDialogueWindowOpen(false);
        instance.explanationWindow.gameObject.SetActive(false);

        if (fakeInternalCall)
        {
            instance.explanationWindow.closeExplanation();
        }
    }

    public static void setDialogueWindowOpen(bool open)
    {
        instance.isDialogueWindowOpen = open;
    }

    public static bool getDialogueWindowOpen()
    {
        return instance.isDialogueWindowOpen;
    }
}

/// <summary>
/// One line of text for showDialogue.
/// </summary>
public class WbDialogueItem
{
    public string dialogueText;

    public WbDialogueItem(string dialogueText)
    {
        this.dialogueText = dialogueText;
    }
}

/// <summary>
/// Settings handed to a message window's init: text, seconds shown, single-line layout and whether
/// the text is already translated.
/// </summary>
public class WbInfoTextBoxData
{
    public string text;
    public float duration;
    public bool oneLiner;
    public bool preTranslated;

    public WbInfoTextBoxData(string text, float duration, bool oneLiner, bool preTranslated)
    {
        this.text = text;
        this.duration = duration;
        this.oneLiner = oneLiner;
        this.preTranslated = preTranslated;
    }
}

/// <summary>
/// Title and sprite name for an achievement window.
/// </summary>
public class WbAchievementWindowData
{
    public string achievementTitle;
    public string spriteName;

    public WbAchievementWindowData(string achievementTitle, string spriteName)
    {
        this.achievementTitle = achievementTitle;
        this.spriteName = spriteName;
    }
}
