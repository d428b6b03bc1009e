using UnityEngine;

/// <summary>
/// Class WbSupportScreen implements the ingame support screen
/// Providing info links and here the developers to unlock some cheats
/// </summary>
public class WbSupportScreen : WbScreen {

	public UIButton buttonInfoHomepage;
	
	public UIButton buttonInfoForum;

	public UIButton buttonInfoFAQ;

	public UIButton buttonInfoAppStore;

    public UIButton buttonInfoFacebook;

    public GameObject groupCredits;
    public GameObject groupDebug;

	public UIButton buttonUnlockAllAchievements;

	public UIButton buttonGetRich;

	public UIButton buttonCrashGame;

    public UIButton buttonSetPlayerLevel0;
    public UIButton buttonSetPlayerLevel1;
    public UIButton buttonSetPlayerLevel2;
    public UIButton buttonSetPlayerLevel3;
    public UIButton buttonSetPlayerLevel4;

    /// <summary>
    /// Initiates the ingame support screen
    /// </summary>
    public override void initScreen() {
		
		UIEventListener.Get(buttonInfoHomepage.gameObject).onClick += onOpenInfoHomepage;
		
		UIEventListener.Get(buttonInfoForum.gameObject).onClick += onOpenInfoForum;

		UIEventListener.Get(buttonInfoFAQ.gameObject).onClick += onOpenInfoFAQ;

		UIEventListener.Get(buttonInfoAppStore.gameObject).onClick += onOpenInfoAppStore;

        UIEventListener.Get(buttonInfoFacebook.gameObject).onClick += onOpenInfoFacebook;

        // The debug handlers are only subscribed in debug mode, so in a release build the debug
        // buttons have no click handlers even if they are visible.
        if (WbSystemSettings.isDebug) {
            groupCredits.SetActive(false);
            groupDebug.SetActive(true);

            UIEventListener.Get(buttonUnlockAllAchievements.gameObject).onClick += onUnlockAllAchievements;

            UIEventListener.Get(buttonGetRich.gameObject).onClick += onGetRich;

            UIEventListener.Get(buttonCrashGame.gameObject).onClick += onCrashGame;

            UIEventListener.Get(buttonSetPlayerLevel0.gameObject).onClick += onSetPlayerLevel0;
            UIEventListener.Get(buttonSetPlayerLevel1.gameObject).onClick += onSetPlayerLevel1;
            UIEventListener.Get(buttonSetPlayerLevel2.gameObject).onClick += onSetPlayerLevel2;
            UIEventListener.Get(buttonSetPlayerLevel3.gameObject).onClick += onSetPlayerLevel3;
            UIEventListener.Get(buttonSetPlayerLevel4.gameObject).onClick += onSetPlayerLevel4;
        }
        else {
            groupCredits.SetActive(true);
            groupDebug.SetActive(false);
        }
    }

    /// <summary>
    /// Enables the ingame support screen
    /// </summary>
    public override void enableScreen() {

    }

    /// <summary>
    /// Disables the ingame support screen
    /// </summary>
    public override void disableScreen() {
    }

    /// <summary>
    /// Gets called when the WbTablet is closed again
    /// </summary>
    public override void onTabletClose() {
    }

    /// <summary>
    /// Open the official website
    /// </summary>
    public void openLinkInfoHomepage() {

        // Only a German system language selects the German pages; every other language gets the
        // English ones.
        if (WbSystemSettings.systemLanguage == SystemLanguage.German) {
            Application.OpenURL("http://www.buildsim-de.example/news.html");
        }
        else {
            Application.OpenURL("http://www.buildsim.example/en/news.html");
        }
    }

    /// <summary>
    /// Open the official support forum
    /// </summary>
    public void openLinkInfoForum() {

        if (WbSystemSettings.systemLanguage == SystemLanguage.German) {
            Application.OpenURL("http://games.studio.example/index.php?page=Board&boardID=13&l=1");
        }
        else {
            Application.OpenURL("http://games.studio.example/index.php?page=Board&boardID=13&l=2");
        }
    }

    /// <summary>
    /// Open the official FAQ page
    /// </summary>
    public void openLinkInfoFAQ() {

        if (WbSystemSettings.systemLanguage == SystemLanguage.German) {
            Application.OpenURL("http://www.buildsim-de.example/faq.html");
        }
        else {
            Application.OpenURL("http://www.buildsim.example/faq.html");
        }
    }

    /// <summary>
    /// Opens the appstore or google play store
    /// </summary>
    public void openLinkInfoAppStore() {

        // Platforms other than Android and iOS open no page.
        if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
            Application.OpenURL("http://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
        }
        else if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS) {
            Application.OpenURL("http://itunes.apple.com/app/idAPP_STORE_ID_PLACEHOLDER");
        }
    }

    /// <summary>
    /// Open the official facebook page
    /// </summary>
    public void openLinkInfoFacebook() {
        Application.OpenURL("https://www.facebook.com/FACEBOOK_PAGE_ID_PLACEHOLDER");
    }

	/// <summary>
	/// Dialogue with unlit link to the homepage
	/// </summary>
	/// <param name="go">Go.</param>
	public void onOpenInfoHomepage(GameObject go) {

        // The link opens only through the confirm callback, so the player always confirms before
        // leaving the game. The other arguments stay the same for all five links.
        WbDialogueManager.showConfirmWindow("openExternalLinkConfirmHeader", "openExternalLinkConfirmText", openLinkInfoHomepage, null, false, 0.5f, false, null, null);
	}

	/// <summary>
	/// Dialogue with unlit link to the forum
	/// </summary>
	/// <param name="go">Go.</param>
	public void onOpenInfoForum(GameObject go) {

        WbDialogueManager.showConfirmWindow("openExternalLinkConfirmHeader", "openExternalLinkConfirmText", openLinkInfoForum, null, false, 0.5f, false, null, null);
	}

	/// <summary>
	/// Dialogue with unlit link to the faq page
	/// </summary>
	/// <param name="go">Go.</param>
	public void onOpenInfoFAQ(GameObject go) {
		
		WbDialogueManager.showConfirmWindow("openExternalLinkConfirmHeader", "openExternalLinkConfirmText", openLinkInfoFAQ, null, false, 0.5f, false, null, null);
	}

	/// <summary>
	/// Dialogue with unlit link to appstore or google play store
	/// </summary>
	/// <param name="go">Go.</param>
	public void onOpenInfoAppStore(GameObject go) {
		
		WbDialogueManager.showConfirmWindow("openExternalLinkConfirmHeader", "openExternalLinkConfirmText", openLinkInfoAppStore, null, false, 0.5f, false, null, null);
	}

    /// <summary>
    /// Dialogue with unlit link to the facebook page
    /// </summary>
    /// <param name="go">Go.</param>
    public void onOpenInfoFacebook(GameObject go) {

        WbDialogueManager.showConfirmWindow("openExternalLinkConfirmHeader", "openExternalLinkConfirmText", openLinkInfoFacebook, null, false, 0.5f, false, null, null);
    }

    //DEBUGGING METHODS FOR TESTING
    private void onUnlockAllAchievements(GameObject go) {
		// This second check needs a development build as well as WbSystemSettings.isDebug, so the
		// cheats stay inert when only the debug setting is on.
		if (Debug.isDebugBuild) { 
			WbAchievementManager.unlockAllAchievements();
		}
	}
	
	private void onGetRich(GameObject go) {
		if (Debug.isDebugBuild) {
			// The amount 500000 is fixed here, and the three further arguments are passed as they
			// stand.
			WbPlayerManager.addPlayerMoney(500000, true, string.Empty, true);
		}
	}
	
	private void onCrashGame(GameObject go) {
		if (Debug.isDebugBuild) {
			// This deliberately reads Length of a null array to throw a NullReferenceException,
			// for testing how a crash is handled.
			GameObject[] test = null;
			Debug.Log(test.Length);
		}
	}

    /// <summary>
    /// The levels 0 to 4 are fixed, one button each.
    /// </summary>
    private void onSetPlayerLevel0(GameObject go) {
        if (Debug.isDebugBuild) {
            WbPlayerManager.setPlayerLevel(0);
        }
    }

    private void onSetPlayerLevel1(GameObject go) {
        if (Debug.isDebugBuild) {
            WbPlayerManager.setPlayerLevel(1);
        }
    }

    private void onSetPlayerLevel2(GameObject go) {
        if (Debug.isDebugBuild) {
            WbPlayerManager.setPlayerLevel(2);
        }
    }

    private void onSetPlayerLevel3(GameObject go) {
        if (Debug.isDebugBuild) {
            WbPlayerManager.setPlayerLevel(3);
        }
    }

    private void onSetPlayerLevel4(GameObject go) {
        if (Debug.isDebugBuild) {
            WbPlayerManager.setPlayerLevel(4);
        }
    }
}
