using UnityEngine;

/// <summary>
/// Class WbScreen is the abstract base class for all screens of WbTablet
/// </summary>
public abstract class WbScreen : MonoBehaviour {

    /// <summary>
    /// Gets or sets the top bar.
    /// </summary>
    /// <value>The top bar.</value>
    public WbUITopBar topBar;

    /// <summary>
    /// Defines if the screen is only shown for debug purposes
    /// </summary>
    /// <value><c>true</c> if only debug; otherwise, <c>false</c>.</value>
    public bool debugScreen;

    /// <summary>
    /// true, if the screen has been initialized
    /// </summary>
    /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
    private bool initialized = false;

    /// <summary>
    /// Initializes the screen.
    /// </summary>
    public abstract void initScreen();

    /// <summary>
    /// Enables the screen, called when the screen is shown.
    /// </summary>
    public abstract void enableScreen();

    /// <summary>
    /// Disables the screen, called when the screen is hidden.
    /// </summary>
    public abstract void disableScreen();

    /// <summary>
    /// Gets called when the WbTablet is closed again
    /// </summary>
    public abstract void onTabletClose();

    /// <summary>
    /// Gets or sets the type of the screen.
    /// </summary>
    /// <value>The type of the screen.</value>
    public WbScreenType screenType = WbScreenType.Unknown;

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    public void OnEnable() {

        // dont allow to show DebugScreens in real application
        if (debugScreen && !WbSystemSettings.isDebug) {
            // Debug screens return before any work, so in a release build they are never
            // initialized, never enabled and fire no screenEnabled event.
            return;
        }

        // first time initation of the screen
        if (!initialized) {

            // check if an topbar is asigned
            if (topBar != null) {
                // initiate the topbar
                topBar.init();
            }

            // scree nspecific initation code
            initScreen();

            // The flag is set only after initScreen returns, so if initScreen throws, the next
            // enable runs the whole first-time setup again.
            initialized = true;
        }

        // screen is being enabled
        enableScreen();

        // FIRE EVENT
        WbEventParameter e = new WbEventParameter();
        // Listeners to screenEnabled and screenDisabled read the screen type from the "screenType"
        // parameter, so keep the key and the value type unchanged.
        e.addParameter("screenType", screenType);
        WbEventManager.fireEvent("screenEnabled", e);
    }

    /// <summary>
    /// Raises the disable event.
    /// </summary>
    public void OnDisable() {

        // dont allow to show DebugScreens in real application
        if (debugScreen && !WbSystemSettings.isDebug) {
            // The same guard as in OnEnable keeps a debug screen's disable calls symmetric with
            // the enable calls it never received.
            return;
        }

        // screen is being disabled
        disableScreen();

        // FIRE EVENT
        WbEventParameter e = new WbEventParameter();
        e.addParameter("screenType", screenType);
        WbEventManager.fireEvent("screenDisabled", e);

    }

    /// <summary>
    /// Updates the screen, called once per frame.
    /// </summary>
    public virtual void updateScreen() {   
    }
}
