/*
 * Timed info box. init stores the data, takes its duration as the time limit, and picks either the
 * normal or the one-line layout, each with its own label and close button. openWindow resets and
 * starts the timer. Update destroys the window once more than the duration has passed, unless a
 * close click did so first.
 */
using UnityEngine;

public class WbUIMessageWindow : WbUIWindow
{
    public GameObject groupNormal;
    public GameObject groupSmall;

    public UISprite spriteIcon;
    public WbUILabel labelInfoText;
    public WbUILabel labelInfoTextSmall;

    public GameObject buttonCloseInfoBox;
    public GameObject buttonCloseInfoBoxSmall;

    public WbInfoTextBoxData infoTextData;

    private bool isShown = false;
    private float timePassed = 0.0f;
    private float timeLimit = 3.0f;

    public override void openWindow()
    {
        // Resetting here makes the duration count from opening, not from creation.
        timePassed = 0;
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

    public void init(WbInfoTextBoxData infoTextData)
    {
		this.infoTextData = infoTextData;
        timeLimit = infoTextData.duration;

		// On phones both layouts move down, the small one by 108 units and the normal one by 72.
		if (WbSystemSettings.wbPlatform.isPhone)
		{
			groupNormal.transform.localPosition = new Vector3(0, -72, 0);
			groupSmall.transform.localPosition = new Vector3(0, -108, 0);
		}

        if (this.infoTextData.oneLiner)
        {
			groupNormal.SetActive(false);
			groupSmall.SetActive(true);

            // Pre-translated text is shown as is; otherwise it is a WbTextManager key.
            labelInfoTextSmall.setText(this.infoTextData.preTranslated ? this.infoTextData.text : WbTextManager.getText(this.infoTextData.text, false));

            UIEventListener.Get(buttonCloseInfoBoxSmall).onClick += onCloseInfoBox;
        }
        else
        {
			groupNormal.SetActive(true);
			groupSmall.SetActive(false);

            labelInfoText.setText(this.infoTextData.preTranslated ? this.infoTextData.text : WbTextManager.getText(this.infoTextData.text, false));

            UIEventListener.Get(buttonCloseInfoBox).onClick += onCloseInfoBox;
        }
    }

    public float getTimePassed()
    {
        return timePassed;
    }

    private void onCloseInfoBox(GameObject go)
    {
        closeWindow();
    }
}
