/*
 * Shows an achievement popup that removes itself. initWindowData fills the title and icon and
 * wires the close button. openWindow starts a timer that Update advances by
 * WbAdministration.deltaTime. closeWindow destroys the GameObject once more than timeLimit seconds
 * have passed or the button is clicked.
 */
using UnityEngine;

public class WbUIAchievementWindow : WbUIWindow
{
    public WbUILabel labelAchievementTitle;
    public UISprite spriteAchievementIcon;
    public GameObject buttonCloseWindow;
    public Transform groupElements;

    private bool isShown = false;
    private float timePassed = 0.0f;
    /// <summary>
    /// Fixed display time in seconds; nothing here changes it.
    /// </summary>
    private float timeLimit = 3.0f;

    public override void openWindow()
    {
        isShown = true;
    }

    public override void closeWindow()
    {
        if (gameObject != null)
            Destroy(gameObject);
    }

    public void Update()
    {
        if (isShown)
        {
            timePassed += WbAdministration.deltaTime;
            if (timePassed > timeLimit)
            {
                isShown = false;
                closeWindow();
            }
        }
    }

    public void initWindowData(WbAchievementWindowData achievementData)
    {
        if (WbSystemSettings.wbPlatform.isPhone)
        {
            // On phones the element group moves 72 units down.
            groupElements.localPosition = new Vector3(0, -72, 0);
        }

        this.transform.localPosition = new Vector3(0, 0, zDepth);
        this.transform.localScale = Vector3.one;

        labelAchievementTitle.setText(WbTextManager.getText(achievementData.achievementTitle, false));
        spriteAchievementIcon.spriteName = achievementData.spriteName;
        spriteAchievementIcon.MakePixelPerfect();
        // Halving after MakePixelPerfect draws the icon at half its native size, e.g. a 128-pixel
        // sprite spans 64 units.
        spriteAchievementIcon.transform.localScale *= 0.5f;

        UIEventListener.Get(buttonCloseWindow).onClick += onCloseWindow;
    }

    public void onCloseWindow(GameObject go)
    {
        closeWindow();
    }
}
