/*
 * Holds one generated mission's parameters: the id of its mission data, submission indices, type,
 * availability, difficulty values, required vehicles and an optional family name. It saves and
 * restores them through the parameter store it inherits from WbRestorableObject. init gives the
 * object an id when it has none and registers it. Restoring uses the stored id to look the mission
 * data up again in the generator's completeData and adds the family name back to the generator's
 * used names. It also filters the required vehicles against what the player has unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
[Serializable]
public class WbGeneratedMission : WbRestorableObject {
	public string
		missionID;
	public List<int> submissionIndicies = new List<int> ();
	public WbGeneratedMissionAvailability missionAvailabilty;
	public WbGeneratedMissionType missionType;
	public List<string>
		requiredVehicles = new List<string> ();
	public int
		difficultySum,
		difficulty;
	public WbMissionData
		missionData;
	public WbMission
		mission;
	public string
		familyName = string.Empty;
	public int
		settingsPosition,
		difficultyAverage;

	public void init () {
		// An id that is already set is kept; otherwise a new one of the form
		// generatedMission-<guid> is made before registration.
		if (restorableObjectId == string.Empty) {
			restorableObjectId = "generatedMission-" + Guid.NewGuid ().ToString ();
		}

		registerObject ();
	}

	/// <summary>
	/// Needs missionData to be set. When a family name is present, its translated text follows the
	/// translated headline, separated by a space.
	/// </summary>
	public string getGeneratedMissionHeadline () {
		if (familyName != string.Empty) {
			return WbTextManager.getText (missionData.getHeadline ()) + " " + WbTextManager.getText (familyName);
		}

		return WbTextManager.getText (missionData.getHeadline ());
	}

	/// <summary>
	/// Each vehicle is written under its own numbered key, required-vehicle-0, required-vehicle-1
	/// and so on, so onRestore can count up until a key is missing. missionData and mission are not
	/// stored.
	/// </summary>
	public override void onStore () {
		addParameter ("missionID", missionID);
		addParameter ("missionType", missionType);
		addParameter ("missionAvailabilty", missionAvailabilty);
		addParameter ("difficulty", difficulty);
		addParameter ("difficultySum", difficultySum);
		addParameter ("difficultyAverage", difficultyAverage);
		addParameter ("submissionIndicies", submissionIndicies.ToArray ());
		addParameter ("settingsPosition", settingsPosition);

		// Stored only when present; onRestore reads a missing one as empty.
		if (familyName != null && familyName != string.Empty) {
			addParameter ("familyName", familyName);
		}

		for (int i = 0; i < requiredVehicles.Count; i++) {
			addParameter ("required-vehicle-" + i, requiredVehicles [i]);
		}
	}

	public override void onRestore () {
		missionID = getParameter<string> ("missionID");
		missionType = getParameter<WbGeneratedMissionType> ("missionType");
		missionAvailabilty = getParameter<WbGeneratedMissionAvailability> ("missionAvailabilty");
		difficulty = getParameter<int> ("difficulty");
		difficultySum = getParameter<int> ("difficultySum");
		difficultyAverage = getParameter<int> ("difficultyAverage");
		// Stored as an array by onStore, so it is turned back into a list here.
		submissionIndicies = getParameter<int[]> ("submissionIndicies").ToList ();
		if (hasParameter ("familyName")) familyName = getParameter<string> ("familyName");

		// The name goes into the generator's shared usedFamilyNames at most once, so the names of
		// saved missions stay marked as used after loading.
		if (familyName != string.Empty && !WbMissionGenerator.instance.usedFamilyNames.Contains (familyName)) {
			WbMissionGenerator.instance.usedFamilyNames.Add (familyName);
		}

		settingsPosition = getParameter<int> ("settingsPosition");

		// If the id is not in completeData, missionData keeps whatever value it already had.
		if (WbMissionGenerator.instance.completeData.ContainsKey (missionID)) {
			missionData = WbMissionGenerator.instance.completeData [missionID];
		}

		// Reading stops at the first missing index. Event missions keep every stored vehicle, and
		// other types keep only vehicles not yet unlocked: stored [a, b] with a unlocked restores
		// as [b]. Entries are appended to the existing list.
		for (int i = 0; hasParameter("required-vehicle-"+i); i++) {
			string veh = getParameter<string> ("required-vehicle-" + i);
			if (requiredVehicles == null) {
				requiredVehicles = new List<string> ();
			}

			if (missionType == WbGeneratedMissionType.EventMission) {
				requiredVehicles.Add (veh);
			} else if (!WbVehicleManager.isVehicleUnlocked (veh)) {
				requiredVehicles.Add (veh);
			}
		}
	}
}
