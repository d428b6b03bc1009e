/*
 * Runs a HUD box with the player's money, a short-lived money-change label and an optional mission
 * progress slider. addMoney refreshes the balance. When the change is shown on screen, it either
 * starts the label or appends a line while the label is still visible, and pushes the hide time to
 * displayTime seconds after the latest change. Update hides the label once that time passes and
 * moves it below the slider while progress is shown. The info button opens the current mission's
 * start window, or a short message when there is none.
 */
using UnityEngine;

public class WbUIPlayerInfoBox : MonoBehaviour {
	
	public UIButton buttonShowMissionInfo;

	public UISlider sliderMissionProgress;
	public WbUILabel moneyLabel;
	public WbUILabel moneyChangeLabel;

	public float displayTime = 3;
	
	private bool showMoneyChange = false;
	/// <summary>
	/// Time.time after which the change label is cleared and hidden.
	/// </summary>
	private float showMoneyChangeTime = 0;

	private bool missionProgressActive = false;

	/// <summary>
	/// The slider sits at the top, and the change label moves down to avoid it while the slider is
	/// shown.
	/// </summary>
	private Vector3 progressPositionTop = new Vector3 (0, -38, 0);
	private Vector3 moneyChangePositionTop = new Vector3 (105, -30, 0);
	private Vector3 moneyChangePositionBottom = new Vector3 (105, -54, 0);
	
	public void Start () {
		moneyChangeLabel.gameObject.SetActive (false);
		UIEventListener.Get (buttonShowMissionInfo.gameObject).onClick += showMissionInfo;
	}

	public void Update () {
		// Returning here also stops the hide check, so the change label stays up while the game is
		// paused.
		if (WbAdministration.gamePaused) return;

		if (showMoneyChange) {
			if (missionProgressActive) {
				moneyChangeLabel.transform.localPosition = moneyChangePositionBottom;
			} else {
				moneyChangeLabel.transform.localPosition = moneyChangePositionTop;
			}
			if (Time.time > showMoneyChangeTime) {
				showMoneyChange = false;
				moneyChangeLabel.setText (string.Empty);
				moneyChangeLabel.gameObject.SetActive (false);
			}
		}
	}

	public void showMissionProgress (bool show, WbMissionType missionType) {
		if (show) {
			sliderMissionProgress.gameObject.SetActive (true);
			sliderMissionProgress.transform.localPosition = progressPositionTop;
			missionProgressActive = true;
			if (WbMissionGenerator.instance.currentMission != null) {
				setMissionProgress (WbMissionGenerator.instance.currentMission.getCurrentMissionProgress (), missionType);
			}
		} else {
			sliderMissionProgress.gameObject.SetActive (false);
			missionProgressActive = false;
		}
	}

	public void setMissionProgress (float value, WbMissionType missionType) {
		// Progress maps onto 0.11 to 1, so zero progress still shows a small fill; 0.5 gives
		// 0.555. Mathf.Lerp clamps its input, so values outside 0 to 1 stop at the ends.
		sliderMissionProgress.sliderValue = Mathf.Lerp (0.11f, 1f, value);
	}

	public void setMoney () {
		moneyLabel.setText (WbUtility.getMoneyString (WbPlayerManager.getPlayerMoney ()));
	}

	public void addMoney (int value, bool showOnScreen = true, string info = "") {
		moneyLabel.setText (WbUtility.getMoneyString (WbPlayerManager.getPlayerMoney ()));
		if (showOnScreen) {
			string moneyString;
			// Only positive amounts get a "+ " prefix; zero and negative amounts are shown as
			// formatted.
			if (value > 0) {
				moneyString = "+ " + WbUtility.getMoneyString (value);
			} else {
				moneyString = WbUtility.getMoneyString (value);
			}
			// While the label is still visible, the new change is added as another line instead of
			// replacing the text.
			if (showMoneyChange) {
				if (info != string.Empty) {
					moneyChangeLabel.addText ("\n" + WbTextManager.getText (info, false) + " " + moneyString);
				} else {
					moneyChangeLabel.addText ("\n" + moneyString);
				}
				showMoneyChangeTime = Time.time + displayTime;
			} else {
				moneyChangeLabel.gameObject.SetActive (true);
				if (info != string.Empty) {
					moneyChangeLabel.setText (WbTextManager.getText (info, false) + " " + moneyString);
				} else {
					moneyChangeLabel.setText (moneyString);
				}
				showMoneyChangeTime = Time.time + displayTime;
				showMoneyChange = true;
			}
		}
	}

	public bool getMissionProgressActive (WbMissionType missionType) {
		return missionProgressActive;
	}

	public void showMissionInfo (GameObject go = null) {
		if (WbMissionGenerator.instance.getMissionInfo () != null) {
			WbDialogueManager.showMissionStartWindow (WbMissionGenerator.instance.getMissionInfo ());
		} else {
			WbDialogueManager.showMessageWindow ("noActiveMission", 2f, false, false, -16);
		}
	}

}
