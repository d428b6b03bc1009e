/*
 * Runs one submission of a mission. Starting makes it active and starts its conditions, and each
 * update refreshes them and marks the submission done once every Important condition is Done.
 * Restart and abort end it early. Every ending goes through the loading screen, whose callback
 * tells each condition that the submission ended and whether it was aborted. Start and end events
 * reach analytics only for displayed submissions, and only state and played time are saved.
 */
using System.Collections.Generic;
public class WbSubMission : WbRestorableObject {
	public WbMission
		mission;

	public WbSubMissionData
		subMissionData;

	public int
		profit;

	public WbMissionState
		state = WbMissionState.Inactive;

	public WbSubmissionCategory
		submissionCategory;

	public List<WbMissionCondition>
		conditions = new List<WbMissionCondition> ();

	public float
		subMissionProgress;

	/// <summary>
	/// Start time is Unity Time.time when the submission began; played time is the total read back
	/// from a save.
	/// </summary>
	private float
		subMissionStartTime,
		subMissionPlayedTime;

	public string
		headline = string.Empty;

	public bool
		displaySubMission = true;

	/// <summary>
	/// Set by initNotifyConditions and read later by notifyConditions when the loading screen calls
	/// back.
	/// </summary>
	private bool
		notifyAbort,
		notifyEndLoadingScreen;

	public void OnDestroy () {
		unregisterObject ();
	}

	public void startSubMission () {
		state = WbMissionState.Active;
		subMissionStartTime = UnityEngine.Time.time;

		foreach (WbMissionCondition condition in conditions) {
			condition.startCondition ();
		}

		WbPlayerManager.setJumpedOnLastSubmission (0);
		logSubMissionEvent ();
	}

	public void updateSubMission () {
		if (state == WbMissionState.Active) {
			// Counts Important conditions not yet Done. Conditions of other priorities are updated
			// but never hold back completion, so with no Important ones the submission finishes on
			// its first active update.
			int hardConditions = 0;

			foreach (WbMissionCondition mc in conditions) {
				mc.updateCondition ();

				if (mc.priority == WbMissionConditionPriority.Important) {
					hardConditions += mc.state == WbMissionConditionState.Done ? 0 : 1;
				}
			}

			if (hardConditions == 0) {
				// A finished submission tells its conditions it was not aborted, and
				// notifyConditions leaves the loading screen showing.
				initNotifyConditions (false);
				state = WbMissionState.Done;
				float endSubMissionTime = UnityEngine.Time.time - subMissionStartTime;
				endLogSubMissionEvent ("finished", endSubMissionTime);

				// Hidden submissions count toward neither the completed count nor the
				// achievements, and only construction and hero missions add to the completed count.
				if (subMissionData.displaySubMission) {
					if (mission.type == WbMissionType.Construction || mission.type == WbMissionType.Hero) {
						WbPlayerManager.addCompletedSubMission ();
					}

					WbAchievementManager.updateSubmissionAchievements (subMissionData.getRequiredVehicleList (), mission.type);
				}
			}
		}
	}

	private void initNotifyConditions (bool subMissionAborted = true, bool endLoadingScreen = false) {
		notifyAbort = subMissionAborted;
		notifyEndLoadingScreen = endLoadingScreen;
		// notifyConditions runs as the loading-screen callback, so both flags must be set before
		// this call.
		WbLoadingScreen.showLoadingScreen (true, notifyConditions, true);
	}

	private void notifyConditions () {
		foreach (WbMissionCondition condition in conditions) {
			condition.endSubMission (notifyAbort);
		}


		if (notifyEndLoadingScreen && WbLoadingScreen.isActive ()) {
			WbLoadingScreen.showLoadingScreen (false, null, true);
		}

	}

	public void restartSubMission () {
		// Tutorial missions skip the vehicle reset on restart, while abort resets vehicles
		// whenever any are on site.
		if (mission.type != WbMissionType.Tutorial && mission.getVehiclesOnSite ().Count > 0)
			WbLoadingScreen.showLoadingScreen (true, resetVehicles, true);

		// After notification the loading screen is hidden only when this is not the mission's
		// current submission.
		initNotifyConditions (true, mission.subMissions [mission.currentSubMissionIndex] != this);

		float endSubMissionTime = UnityEngine.Time.time - subMissionStartTime;
		endLogSubMissionEvent ("restarted", endSubMissionTime);
		WbPlayerManager.setJumpedOnLastSubmission (0);
		// State is not changed here, unlike abort, which sets Aborted; the restart itself is left
		// to subMissionData.
		subMissionData.restartSubMission (this);
	}


	public void abortSubMission () {
		if (mission.getVehiclesOnSite ().Count > 0)
			WbLoadingScreen.showLoadingScreen (true, resetVehicles, true);

		initNotifyConditions (true, mission.subMissions [mission.currentSubMissionIndex] != this);


		float endSubMissionTime = UnityEngine.Time.time - subMissionStartTime;
		endLogSubMissionEvent ("aborted", endSubMissionTime);
		WbPlayerManager.setJumpedOnLastSubmission (0);
		state = WbMissionState.Aborted;
	}

	/// <summary>
	/// Purchased vehicles and purchased trailers are jumped back to the current marker, with the
	/// trailer flag set to match; anything in neither list is skipped.
	/// </summary>
	public void resetVehicles () {
		foreach (string veh in mission.getVehiclesOnSite()) {
			if (WbVehicleManager.purchasedVehicles.Contains (veh)) {
				WbVehicleManager.instance.initJumpForVehicle (mission.currentMarker, veh, false);
			} else if (WbVehicleManager.purchasedTrailers.Contains (veh)) {
				WbVehicleManager.instance.initJumpForVehicle (mission.currentMarker, veh, true);
			}
		}
	}

	private void logSubMissionEvent () {
		Dictionary<string, string> eventParams = new Dictionary<string, string> ();
		eventParams.Add ("state", "started");
		// The missionId field reports this submission's restorable object id.
		eventParams.Add ("missionId", restorableObjectId);
		eventParams.Add ("profit", subMissionData.getProfit ().ToString ());
		eventParams.Add ("playerLevel", WbPlayerManager.getPlayerLevel ().ToString ());

		if (subMissionData.displaySubMission) {
			WbFlurryManager.reportEvent ("submission", eventParams, true);
		}
	}

	private void endLogSubMissionEvent (string state, float time) {
		Dictionary<string, string> eventParams = new Dictionary<string, string> ();
		eventParams.Add ("state", state);
		eventParams.Add ("time", time.ToString ());
		eventParams.Add ("jumped", WbPlayerManager.getJumpedOnLastSubmission ().ToString ());

		if (subMissionData.displaySubMission) {
			WbFlurryManager.reportEvent ("endsubmission", eventParams, false);
		}
	}

	public override void onRestore () {
		state = getParameter<WbMissionState> ("state");
		subMissionPlayedTime = getParameter<float> ("subMissionPlayedTime");
	}

	/// <summary>
	/// Played time adds up across saves: time since start plus the restored total, so 30 s restored
	/// and 20 s now store 50 s.
	/// </summary>
	public override void onStore () {
		addParameter ("state", state);
		float currentTime = UnityEngine.Time.time - subMissionStartTime;
		addParameter ("subMissionPlayedTime", currentTime + subMissionPlayedTime);
	}
}
