/*
 * Loads mission definitions from XML files into keyed dictionaries, tracks the current mission and
 * answers queries by type, site and availability. completeData receives every mission loadMissions
 * reads, and the five category dictionaries sit alongside it. Update and several queries run
 * checkStartCondition on missions that are still Unavailable before they filter, so a query can
 * change availability. Saving and restoring cover only each category mission's availability,
 * stored under the key <missionId>-availability.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Linq;
public abstract class WbMissionManager : WbRestorableObject {
	public WbMission
		currentMission;
	public Dictionary<string, WbMissionData>
		completeData = new Dictionary<string, WbMissionData> (),
		missionData = new Dictionary<string, WbMissionData> (),
		eventData = new Dictionary<string, WbMissionData> (),
		heroMissionData = new Dictionary<string, WbMissionData> (),
		tutorialData = new Dictionary<string, WbMissionData> (),
		builderMissionData = new Dictionary<string, WbMissionData> ();

	protected WbMissionManager () {
	}

	/// <summary>
	/// Tutorials are scanned on every call. If several Unavailable tutorials pass their start
	/// condition, only the last one visited is announced. Builder missions have their conditions
	/// checked, but nothing is announced for them.
	/// </summary>
	public void Update () {
		WbMissionData newMissionData = null;
		foreach (KeyValuePair<string, WbMissionData> missionInfo in tutorialData) {
			if (missionInfo.Value.availability == WbMissionAvailability.Unavailable && missionInfo.Value.startCondition != null && missionInfo.Value.startCondition.checkStartCondition ()) {
				newMissionData = missionInfo.Value;
			}
		}

		foreach (KeyValuePair<string, WbMissionData> builderMissionInfo in builderMissionData) {
			if (builderMissionInfo.Value.availability == WbMissionAvailability.Unavailable && builderMissionInfo.Value.startCondition != null) {
				builderMissionInfo.Value.startCondition.checkStartCondition ();
			}
		}

		if (newMissionData != null) {
			unlockNewMission (newMissionData);
		}
	}

	/// <summary>
	/// Each name in f is read from path + file, so path must end with a separator. The mission id
	/// is the file name without its extension. Any exception is logged and gives back an empty
	/// dictionary.
	/// </summary>
	protected Dictionary<string, WbMissionData> loadMissions (string path, string[] f) {
		try {
			Dictionary<string, WbMissionData> returnValue = new Dictionary<string, WbMissionData> ();
			StreamReader streamReader;
			foreach (string file in f) {
				if (WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
					UnityEngine.WWW download = new UnityEngine.WWW (path + file);
					// Busy-waits on the calling thread until the download finishes or reports an
					// error string.
					while (!download.isDone && download.error == null) {
					}
				
					streamReader = new StreamReader (new MemoryStream (download.bytes));
				} else {
					DirectoryInfo dir = new DirectoryInfo (path);
					FileInfo[] info = dir.GetFiles ("*.xml");
					streamReader = new StreamReader (path + file);
				}


				XmlSerializer serializer = new XmlSerializer (typeof(WbMissionData));
				XmlReaderSettings readerSettings = new XmlReaderSettings ();
				// With no resolver, external DTDs and entities named in the mission files are not
				// fetched.
				readerSettings.XmlResolver = null;
				WbMissionData md = (WbMissionData)serializer.Deserialize (XmlReader.Create (streamReader, readerSettings));
				streamReader.Close ();
				md.missionId = Path.GetFileNameWithoutExtension (path + file);
				// Builder missions drop the last character of the id for their name, so an id
				// bridge2 gives the name bridge.
				md.missionName = md.missionType == WbMissionType.Builder ? md.missionId.Substring (0, md.missionId.Length - 1) : md.missionId;

				// Non-repeatable missions the player has already played are left out of both
				// dictionaries.
				if (!md.isRepeatable () && WbPlayerManager.getTutorialsPlayed ().Contains (md.missionId)) {
					continue;
				} else {
					returnValue.Add (md.missionId, md);
					// A duplicate id makes this Add throw and lands in the catch. Missions added
					// before that point stay in completeData, but the partial result is discarded.
					completeData.Add (md.missionId, md);
				}
			}

			return returnValue;
		} catch (Exception e) {
			UnityEngine.Debug.Log ("Error while loading missions: " + e.Message);
		}

		return new Dictionary<string, WbMissionData> ();
	}

	/// <summary>
	/// Only tutorials produce a confirm window, whose confirm action opens the tutorial screen.
	/// </summary>
	private void unlockNewMission (WbMissionData newMissionData) {
		if (newMissionData.missionType == WbMissionType.Tutorial) {
			WbDialogueManager.showConfirmWindow ("newTutorialAvailableHeader", "newTutorialAvailableText", WbGUIManager.openTutorialScreen, null);
		}
	}

	/// <summary>
	/// When a generated mission id is given, missionId is ignored and the data is found through the
	/// generated mission's missionID. An unknown generated id logs an error and leaves
	/// currentMission unchanged. Either path throws KeyNotFoundException if the id is absent from
	/// completeData.
	/// </summary>
	protected void restoreCurrentMission (string missionId, string generatedMissionId = null) {
		if (generatedMissionId != null) {
			WbGeneratedMission generatedMission = WbMissionGenerator.instance.getGeneratedMission (generatedMissionId);
			if (generatedMission == null) {
				UnityEngine.Debug.LogError ("couldn't restore generated mission");
				return;
			}

			currentMission = completeData [generatedMission.missionID].createMission (this, generatedMission);
		} else {
			currentMission = completeData [missionId].createMission (this);
		}
	}

	public List<WbMissionData> getAllMissions (WbMissionType missionType) {
		return new List<WbMissionData> (completeData.Values).FindAll (delegate (WbMissionData data) {
			return data.missionType == missionType;
		});
	}

	/// <summary>
	/// Start conditions are checked for every Unavailable mission in completeData, not just the
	/// requested type, before filtering.
	/// </summary>
	public List<WbMissionData> getAvailableMissions (WbMissionType missionType) {
		foreach (WbMissionData mission in completeData.Values) {
			if (mission.startCondition != null && mission.availability == WbMissionAvailability.Unavailable) {
				mission.startCondition.checkStartCondition ();
			}
		}

		return new List<WbMissionData> (completeData.Values).FindAll (delegate (WbMissionData data) {
			return data.availability != WbMissionAvailability.Unavailable && data.missionType == missionType;
		});
	}

	/// <summary>
	/// With available true, this returns missions within the player's level or already past
	/// Unavailable. With false, it returns only missions needing exactly one more level: a level 4
	/// player gets requirement-5 missions.
	/// </summary>
	public List<WbMissionData> getHeroMissions (bool available) {
		List<WbMissionData> returnValue = new List<WbMissionData> ();

		foreach (WbMissionData mission in heroMissionData.Values) {
			if (mission.startCondition != null && mission.availability == WbMissionAvailability.Unavailable) {
				mission.startCondition.checkStartCondition ();
			}

			if (available) {
				if (WbPlayerManager.getPlayerLevel () >= mission.getLevelRequirement () || mission.availability != WbMissionAvailability.Unavailable) {
					returnValue.Add (mission);
				}
			} else {
				if (mission.getLevelRequirement () == WbPlayerManager.getPlayerLevel () + 1) {
					returnValue.Add (mission);
				}
			}
		}

		return returnValue;
	}

	/// <summary>
	/// Unlike the one-argument overload, this runs no start-condition checks and reflects
	/// availability as last set.
	/// </summary>
	public List<WbMissionData> getAvailableMissions (WbMissionType missionType, WbSiteType siteType) {
		return new List<WbMissionData> (completeData.Values).FindAll (delegate (WbMissionData data) {
			return data.availability != WbMissionAvailability.Unavailable && data.missionType == missionType && data.siteType == siteType;
		});
	}

	public List<WbMissionData> getAllMissions (WbMissionType missionType, WbSiteType siteType) {
		return new List<WbMissionData> (completeData.Values).FindAll (delegate (WbMissionData data) {
			return data.missionType == missionType && data.siteType == siteType;
		});
	}

	/// <summary>
	/// Counts missions of the type whose availability is New.
	/// </summary>
	public int getNewMissionCount (WbMissionType missionType) {
		return new List<WbMissionData> (completeData.Values).FindAll (delegate (WbMissionData data) {
			return data.availability == WbMissionAvailability.New && data.missionType == missionType;
		}).Count;
	}

	public WbMissionStartWindowData getMissionInfo () {
		return currentMission == null ? null : currentMission.missionInfoData;
	}

	/// <summary>
	/// Only missions currently in the five category dictionaries are read, so they must be loaded
	/// before restoring; completeData itself is not walked.
	/// </summary>
	public override void onRestore () {
		foreach (KeyValuePair<string, WbMissionData> missionData in missionData) {
			missionData.Value.availability = getParameter<WbMissionAvailability> (missionData.Key + "-availability");
		}

		foreach (KeyValuePair<string, WbMissionData> eventData in eventData) {
			eventData.Value.availability = getParameter<WbMissionAvailability> (eventData.Key + "-availability");
		}

		foreach (KeyValuePair<string, WbMissionData> heroMissionData in heroMissionData) {
			heroMissionData.Value.availability = getParameter<WbMissionAvailability> (heroMissionData.Key + "-availability");
		}

		foreach (KeyValuePair<string, WbMissionData> tutorialData in tutorialData) {
			tutorialData.Value.availability = getParameter<WbMissionAvailability> (tutorialData.Key + "-availability");
		}

		foreach (KeyValuePair<string, WbMissionData> builderMissionsData in builderMissionData) {
			builderMissionsData.Value.availability = getParameter<WbMissionAvailability> (builderMissionsData.Key + "-availability");
		}
	}

	/// <summary>
	/// Only availability is saved; all other mission data comes back from the XML files when they
	/// load.
	/// </summary>
	public override void onStore () {
		foreach (KeyValuePair<string, WbMissionData> missionData in missionData) {
			addParameter (missionData.Key + "-availability", missionData.Value.availability);
		}

		foreach (KeyValuePair<string, WbMissionData> eventData in eventData) {
			addParameter (eventData.Key + "-availability", eventData.Value.availability);
		}

		foreach (KeyValuePair<string, WbMissionData> heroMissionData in heroMissionData) {
			addParameter (heroMissionData.Key + "-availability", heroMissionData.Value.availability);
		}

		foreach (KeyValuePair<string, WbMissionData> tutorialData in tutorialData) {
			addParameter (tutorialData.Key + "-availability", tutorialData.Value.availability);
		}

		foreach (KeyValuePair<string, WbMissionData> builderMissionData in builderMissionData) {
			addParameter ((builderMissionData.Key + "-availability"), builderMissionData.Value.availability);
		}
	}
}
