using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using priorityList = System.Collections.Generic.List<int>;

/// <summary>
/// Missions for all available construction sites are created in this class ahead of time.
/// Missions that are not currently available are created as well. When a site becomes available, the
/// pre-creted mission is started.
/// If a pre-created mission is finished the mission is exchanged by a new pre-created mission with some randomness in the missions' required vehicles and
/// start parameters. The type of the construction site (e.g. industry, residential) shall be similiar, however, to give the player the opportunity to keep using the machines
/// he bought for achieving some previous mission.
/// </summary>
public class WbMissionGenerator : WbMissionManager
{
	public const int MAX_NR_OF_BUILDER_SITES = 8;
	public const float BONUS_FACTOR_NONBUILDER_FULL = 1.5f;
	public const float BONUS_FACTOR_NONBUILDER_HALF = 1.25f;
	public const float BONUS_FACTOR_NONBUILDER_NONE = 1.0f;
	
	public const float BONUS_FACTOR_BUILDER_FULL = 2f;
	public const float BONUS_FACTOR_BUILDER_HALF = 1.75f;
	public const float BONUS_FACTOR_BUILDER_NONE = 1.5f;
	
	public static WbMissionGenerator instance;

	public int builderLicenseCost = 100000;

	public int builderLicenseLevelRequirement = 3;
	
	private bool builderLicense = false;

	private List<WbConstructionSite> builderConstructionSites = new List<WbConstructionSite>();

	public List<WbSubmissionCategoryDifficulty> submissionCategoryDifficulty = new List<WbSubmissionCategoryDifficulty>();
	public List<WbPlayerLevelMissions> playerLevelMissions = new List<WbPlayerLevelMissions>();
	public List<WbGeneratedMission> currentMissions = new List<WbGeneratedMission>();
	public int level;
	public List<string> usedFamilyNames = new List<string>();
	public bool debug;

	private string startNewMissionId = string.Empty;

	/// <summary>
	/// On Awake register instance for easy manager access.
	/// </summary>
	public void Awake() {
		// The last component to wake becomes the shared instance that the static methods and the
		// rest of this class use.
		instance = this;
	}
	
	/// <summary>
	/// On Update ask for operations connected to hero missions and normal missions.
	/// </summary>
	public void Update() {
		// Process base update routine.
		base.Update();
		
		// Check for hero mission availability.
		foreach( WbGeneratedMission itGMission in getGeneratedMissions() ) {
			
			// If not unlocked, remove locked vehicles from the list of missing vehicles.
			// In case no locking vehicles are left, the mission will become available.
			if( itGMission.missionAvailabilty == WbGeneratedMissionAvailability.Locked ) {
				// Vehicles are gathered first and removed afterwards, because removing from
				// requiredVehicles while looping over it would throw.
				List<string> vehiclesToRemove = new List<string>();
				foreach( string itRequiredVehicle in itGMission.requiredVehicles ) {
					if( WbVehicleManager.isVehicleUnlocked( itRequiredVehicle ) ) {
						vehiclesToRemove.Add( itRequiredVehicle );
					}
				}
				
				if( vehiclesToRemove.Count > 0 ) {
					foreach(string itVehicleToRemove in vehiclesToRemove ) {
						itGMission.requiredVehicles.Remove( itVehicleToRemove );
					}
				}
				
				// If no more required vehicles are required, make mission available.
				if( itGMission.requiredVehicles.Count == 0 ) {
					// A mission whose vehicles are all unlocked becomes New only if the player's
					// level meets the mission's requirement, or if its data is not marked
					// Unavailable.
					if(WbPlayerManager.getPlayerLevel() >= itGMission.missionData.getLevelRequirement() || itGMission.missionData.availability != WbMissionAvailability.Unavailable)
					{
						if(itGMission.missionAvailabilty == WbGeneratedMissionAvailability.Locked) {
							itGMission.missionAvailabilty = WbGeneratedMissionAvailability.New;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Init this instance and load all normal missions and all hero missions.
	/// </summary>
	public void init() {
		// Missions which are not connectedToSite.
		string[] missionSuffix = new string[] { 
			"mission11.xml",
			"mission12.xml",
			"mission13.xml",
			"mission14.xml",
			"mission15.xml",
			"mission16.xml",
			"mission17.xml",
			
			"mission20.xml",
			"mission21.xml",
			"mission22.xml",
			
			"mission30.xml",
			"mission31.xml"
		};
		
		// Events which are automatically connected to sites.
		string[] eventSuffix = new string[] {
			"event20-container01.xml",
			"event21-HalfpipeTruck01.xml",
			"event22-FrontLoader01.xml",
			"event23-LowLoader01.xml",
			"event24-FlatbedTruck01.xml",
			"event25-FrontLoader02.xml",
			"event26-TruckCrane01.xml",
			"event27-LittleFlatbedTruck01.xml",
			"event28-TruckCrane02.xml",
			"event29-container02.xml",
			"event30-container03.xml",
			"event31-container04.xml",
			"event32-LowLoader02.xml",
			"event33-LowLoader03.xml",
			"event34-FlatbedTruck02.xml",
			"event35-FlatbedTruck03.xml",
			"event36-plattmaker.xml",
			"event37-plattmaker.xml",
			"event38-plattmaker.xml",
			"event39-HalfpipeTruck02.xml",
			"event40-FlatbedTruck04.xml", 
			"event41-LowLoader04.xml",
			"event42-FrontLoader03.xml",
			"event43-HalfpipeTruck03.xml"
		};
		
		// Hero missions which are not connectedToSite.
		string[] heroMissionSuffix = new string[] {
			"mission40.xml",
			"mission41.xml",
			"mission42.xml",
			"mission43.xml",
			"mission44.xml"
		};
		
		// Tutorial missions which are not connectedToSite.
		string[] tutorialMissionSuffix = new string[] {
			"tutorial00-Start.xml", 
			"tutorial00b-Menu.xml", 
			"tutorial01a-Deposittipper.xml",
			"tutorial01b-MiniExcavator.xml",
			"tutorial02a-LittleFlatbed.xml",
			"tutorial02b-Forklift.xml",
			"tutorial03-LowLoader.xml",
			"tutorial04-Plattmaker.xml",
			"tutorial05-HalfpipeTruck.xml",
			"tutorial06-FrontLoader.xml",
			"tutorial07-concretePump.xml",
			"tutorial08-concreteMixer.xml",
			"tutorial09-TruckCrane.xml",
			"tutorial10-TowerCrane.xml",
			"tutorial11-FlatbedTruck.xml",
			"tutorial12-excavator.xml" 
		};
		
		// Builder missions which are not connectedToSite.
		string[] builderMissionSuffix = new string[] 
		{ 
			"mission11B.xml",
			"mission12B.xml",
			"mission13B.xml",
			
			"mission17B.xml",
			
			"mission20B.xml",
			"mission21B.xml",
			"mission22B.xml",
			"mission30B.xml",
			"mission31B.xml"
		};
		
		// These are reset before loading, so calling init again starts from an empty set.
		completeData = new Dictionary<string, WbMissionData>();
		
		currentMissions = new List<WbGeneratedMission>();
		
		// Load all missions and events.
		missionData = loadMissions(WbSystemSettings.getMissionsPath(), missionSuffix);
		eventData = loadMissions(WbSystemSettings.getEventsPath(), eventSuffix);
		heroMissionData = loadMissions(WbSystemSettings.getHeroMissionsPath(), heroMissionSuffix);
		tutorialData = loadMissions(WbSystemSettings.getTutorialsPath(), tutorialMissionSuffix);
		builderMissionData = loadMissions(WbSystemSettings.getBuilderMissionsPath(), builderMissionSuffix);
		
		// registerObject reports whether saved state exists. If it does, onRestore has filled
		// currentMissions already, so the loop below initialises them and no new generation is
		// needed.
		bool restoreGeneratedMissions = registerObject();
		
		// Init all their submissions.
		foreach(KeyValuePair<string, WbMissionData> itMission in missionData) {
			itMission.Value.init();
		}
		foreach(KeyValuePair<string, WbMissionData> itMission in eventData) {
			itMission.Value.init();
		}
		foreach(KeyValuePair<string, WbMissionData> itMission in heroMissionData) {
			itMission.Value.init();
		}
		foreach(KeyValuePair<string, WbMissionData> itMission in tutorialData) {
			itMission.Value.init();
		}
		foreach(KeyValuePair<string, WbMissionData> itMission in builderMissionData) {
			itMission.Value.init();
		}
		
		foreach(WbGeneratedMission itMission in currentMissions) {
			itMission.init();
		}
		
		if(!restoreGeneratedMissions) {
			generateMissions();
		}
	}
	
	/// <summary>
	/// Returns the count of generated missions with the status "new".
	/// </summary>
	/// <returns>The count of generated missions with the status "new"</returns>
	public int getNewGeneratedMissionsCount() {
		int count = 0;
		
		foreach(WbGeneratedMission itMission in instance.currentMissions) {
			if(itMission.missionAvailabilty == WbGeneratedMissionAvailability.New) {
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Generates (i.e. restores) the missions of the PlayerLevelSettings for the current PlayerLevel (right now: the normal GeneratedMissions).
	/// </summary>
	/// <param name="generateOnlyMissing">If true, generates only missions which are not present (e.g. after Restore with new PlayerLevelSettings).</param>
	/// <param name="deleteOldMissions">If true, all old missions (for compatibility) must be rest in this method.</param>
	public void generateMissions( bool generateOnlyMissing = false, bool deleteOldMissions = false ) {
		
		
		WbPlayerLevelMissions settings = instance.getPlayerLevelMission();
		// Hack to copy the element in the List...
		WbGeneratedMissionSettings[] settingsArray = new WbGeneratedMissionSettings[settings.GeneratedMissionSettings.Count];
		// The settings are copied into an array and then a new list, so removing kept slots from
		// newMissions does not change the level settings themselves.
		settings.GeneratedMissionSettings.CopyTo(settingsArray);
		List<WbGeneratedMissionSettings> newMissions = Enumerable.ToList(settingsArray);
		
		List<WbGeneratedMission> missionsToKeep = new List<WbGeneratedMission>();
		
		// No missions, or generate only missing missions.
		foreach(WbGeneratedMission itMission in currentMissions) {
			
			foreach(WbGeneratedMissionSettings itMissionSettings in settings.GeneratedMissionSettings) {
				// If no current mission, or current mission has no generated mission, we can not keep it.
				if(currentMission != null && currentMission.generatedMission != null) {
					// A mission is kept if it is the one being played and it still sits at the
					// same settings index. This keeps the mission being played alive when the
					// offers are rebuilt.
					if(itMission.restorableObjectId == currentMission.generatedMission.restorableObjectId && itMission.settingsPosition == settings.GeneratedMissionSettings.IndexOf(itMissionSettings)) {
						newMissions.Remove(itMissionSettings);
						missionsToKeep.Add(itMission);
					} else if(generateOnlyMissing && !deleteOldMissions && itMission.settingsPosition == settings.GeneratedMissionSettings.IndexOf(itMissionSettings)) {
						newMissions.Remove(itMissionSettings);
						missionsToKeep.Add(itMission);
					}
				} else if(generateOnlyMissing && !deleteOldMissions && itMission.settingsPosition == settings.GeneratedMissionSettings.IndexOf(itMissionSettings)) {
					newMissions.Remove(itMissionSettings);
					missionsToKeep.Add(itMission);
				}
			}
		}
		
		// Every mission that is not kept is unregistered, its family name is freed for reuse, and
		// its GameObject is destroyed before the list is rebuilt.
		foreach(WbGeneratedMission itMission in currentMissions) {
			if(!missionsToKeep.Contains(itMission)) {
				itMission.unregisterObject();
				
				if(usedFamilyNames.Contains(itMission.familyName)) {
					usedFamilyNames.Remove(itMission.familyName);
				}
				
				Destroy(itMission.gameObject);
			}
		}
		
		currentMissions = new List<WbGeneratedMission>(missionsToKeep);
		
		foreach(WbGeneratedMissionSettings itMissionSettings in newMissions) {
			generateMission(itMissionSettings);
		}
		
		// At this point, all generated missions are in the list.
		
		// Sort the generated missions.
		currentMissions.Sort(
			delegate( WbGeneratedMission c1, WbGeneratedMission c2 ) {
				return c1.difficultyAverage.CompareTo(c2.difficultyAverage);
			}
			);
	}
	
	/// <summary>
	/// Generates one generated mission from the settings.
	/// </summary>
	/// <param name="missionSettings">Mission settings.</param>
	public void generateMission( WbGeneratedMissionSettings missionSettings, int nbOfGenerations = 0 ) {
		
		if( nbOfGenerations > 10 ) {
			if(debug) {
				Debug.Log("Generations canceled");
			}
			return;
		}
		
		List<WbMissionData> availableMissions = new List<WbMissionData>();
		
		int minPreconditions = 0;
		
		if(missionSettings.generatedMissionType == WbGeneratedMissionType.HeroMission) {
			
			// Get a unique hero mission.
			List<WbMissionData> availableHeroMissions = getHeroMissions(missionSettings.missionAvailability != WbGeneratedMissionAvailability.Locked);
			foreach(WbGeneratedMission itMission in currentMissions) {
				if(itMission.missionType == WbGeneratedMissionType.HeroMission) {
					if(availableHeroMissions.Contains(itMission.missionData)) {
						availableHeroMissions.Remove(itMission.missionData);
					}
				}
			}
			
			WbMissionData savedHeroMission = null;
			if(availableHeroMissions.Count > 0) {
				savedHeroMission = availableHeroMissions[Random.Range(0, availableHeroMissions.Count)];
			} else {
				Debug.Log("No Hero Mission found!");
				return;
			}
			
			// Generate a new GeneratedMission
			GameObject generatedMissionObject = new GameObject("HeroMission");
			generatedMissionObject.transform.parent = transform;
			
			WbGeneratedMission createdMission = generatedMissionObject.AddComponent<WbGeneratedMission>();
			createdMission.settingsPosition = instance.getPlayerLevelMission().GeneratedMissionSettings.IndexOf(missionSettings);
			createdMission.init();
			createdMission.missionData = savedHeroMission;
			createdMission.missionID = savedHeroMission.missionId;
			createdMission.missionType = missionSettings.generatedMissionType;
			
			// Get all required subMissions.
			int submissionDifficulty = 0;
			createdMission.requiredVehicles = savedHeroMission.getRequiredVehicles(false);
			for(int i = 0; i < savedHeroMission.subMissions.Count; i++) {
				createdMission.submissionIndicies.Add(i);
				
				submissionDifficulty = getSubmissionDifficulty(savedHeroMission.subMissions[i]);
				createdMission.difficulty = (submissionDifficulty > createdMission.difficulty) ? submissionDifficulty : createdMission.difficulty;
				createdMission.difficultySum += submissionDifficulty;
			}
			
			// Hero missions get a fixed average of 5 instead of the computed one.
			createdMission.difficultyAverage = 5;
			
			// Set locked state.
			createdMission.missionAvailabilty = (savedHeroMission.availability != WbMissionAvailability.Unavailable) ? WbGeneratedMissionAvailability.New : WbGeneratedMissionAvailability.Locked;
			
			// Add Mission to List
			currentMissions.Add(createdMission);
			
			return;
		} else if(missionSettings.generatedMissionType == WbGeneratedMissionType.EventMission) {
			// Select the randomly selected mission.
			WbMissionData savedEventMission = null;
			List<WbMissionData> availableMissionsOnly = getAvailableMissions(WbMissionType.Event);
			
			List<WbMissionData> removePreconditions = new List<WbMissionData>();
			
			foreach(WbGeneratedMission itMission in currentMissions) {
				if(itMission.missionType == WbGeneratedMissionType.EventMission) {
					if(availableMissionsOnly.Contains(itMission.missionData)) {
						availableMissionsOnly.Remove(itMission.missionData);
					}
					
					// Drops every event that needs any vehicle already needed by an event on
					// offer, so two offered events never share a vehicle.
					availableMissionsOnly.RemoveAll(x=>x.getRequiredVehicles(true).Intersect(itMission.requiredVehicles).Count() > 0);
				}
			}
			
			
			if(availableMissionsOnly.Count > 0) {
				savedEventMission = availableMissionsOnly[Random.Range(0, availableMissionsOnly.Count)];
			} else {
				Debug.Log("No Event Mission found!");
				return;
			}
			
			// Generate a new GeneratedMission
			GameObject generatedMissionObject = new GameObject("EventMission");
			generatedMissionObject.transform.parent = transform;
			
			WbGeneratedMission createdMission = generatedMissionObject.AddComponent<WbGeneratedMission>();
			createdMission.settingsPosition = instance.getPlayerLevelMission().GeneratedMissionSettings.IndexOf(missionSettings);
			createdMission.init();
			createdMission.missionData = savedEventMission;
			createdMission.missionID = savedEventMission.missionId;
			createdMission.missionType = missionSettings.generatedMissionType;
			createdMission.missionAvailabilty = WbGeneratedMissionAvailability.New;
			createdMission.requiredVehicles = savedEventMission.getRequiredVehicles(true);
			
			// Get all required subMissions.
			int submissionDifficulty = 0;
			for(int i = 0; i < savedEventMission.subMissions.Count; i++) {
				createdMission.submissionIndicies.Add(i);
				
				submissionDifficulty = getSubmissionDifficulty(savedEventMission.subMissions[i]);
				createdMission.difficulty = (submissionDifficulty > createdMission.difficulty) ? submissionDifficulty : createdMission.difficulty;
				createdMission.difficultySum += submissionDifficulty;
			}
			
			// Example: an event with difficulties 1, 2 and 4 has a sum of 7. 7 / 3 = 2.33, which
			// rounds to an average of 2. An event with no submissions would divide by zero here.
			createdMission.difficultyAverage = Mathf.RoundToInt((float)createdMission.difficultySum / (float)savedEventMission.subMissions.Count);
			
			// Add Mission to List
			currentMissions.Add(createdMission);
			
			return;
		} else {



		foreach(KeyValuePair<string, WbMissionData> itMission in missionData) {
			// Available slots only take missions with at least minSubmissionCount available
			// submissions. Locked slots accept any mission that is not a hero mission.
			if(missionSettings.missionAvailability == WbGeneratedMissionAvailability.Available) {
				// If there are enough subMissions (e.g. 7 for Size 1), the mission can be generated.
				if(itMission.Value.getAvailableSubMissionCount() >= missionSettings.minSubmissionCount) {
					availableMissions.Add(itMission.Value);
				}
			} else if(missionSettings.missionAvailability == WbGeneratedMissionAvailability.Locked
				&& itMission.Value.missionType != WbMissionType.Hero) {
				availableMissions.Add(itMission.Value);
				// Random.Range on ints excludes the upper bound, so a locked slot needs 1 or 2
				// vehicles as preconditions.
				minPreconditions = Random.Range(1,3);
			}
		}
		
		WbMissionData savedMission = null;
		if(availableMissions.Count > 0) {
			savedMission = availableMissions[Random.Range(0, availableMissions.Count)];
		}
		
		if(savedMission == null) {
			Debug.Log("No Mission found! Retry!");
			return;
		}
		
		// Generate a new GeneratedMission
		GameObject generatedMissionObject = new GameObject("GeneratedMission");
		generatedMissionObject.transform.parent = transform;
		
		WbGeneratedMission generatedMission = generatedMissionObject.AddComponent<WbGeneratedMission>();
		generatedMission.settingsPosition = instance.getPlayerLevelMission().GeneratedMissionSettings.IndexOf(missionSettings);
		generatedMission.init();
		generatedMission.missionData = savedMission;
		generatedMission.missionID = savedMission.missionId;
		generatedMission.missionType = missionSettings.generatedMissionType;
		// Industry sites get no family name. Only the other site types draw from the name pool.
		if(savedMission.siteType != WbSiteType.IndustryBig && savedMission.siteType != WbSiteType.IndustryLittle) {
			generatedMission.familyName = getRandomFamilyName();
		}
		
		generatedMission.missionAvailabilty = WbGeneratedMissionAvailability.New;
		
		List<WbSubMissionData> availableSubMissions = new List<WbSubMissionData>();
		List<WbSubMissionData> notAvailableSubMissions = new List<WbSubMissionData>();
		availableSubMissions = savedMission.getAvailableSubMissions();
		if(missionSettings.missionAvailability == WbGeneratedMissionAvailability.Locked) {
			notAvailableSubMissions = savedMission.getNotAvailableSubMissions();
		}
		
		Dictionary<WbSubmissionCategory, int> dict = new Dictionary<WbSubmissionCategory, int>();
		
		// Random.Range on ints excludes the upper bound. The + 1 makes maxSubmissionCount itself a
		// possible count.
		int submissionCount = Random.Range(missionSettings.minSubmissionCount, missionSettings.maxSubmissionCount + 1);
		if(submissionCount != savedMission.subMissions.Count) {
			submissionCount = Random.Range(missionSettings.minSubmissionCount, missionSettings.maxSubmissionCount + 1);
		}
		int maxRepetition = missionSettings.maxRepetition;
		
		// If the number of submissions reaches the max submissions of a mission, the repetition of a submissionCategorie can be set to hight.
		if(submissionCount == savedMission.subMissions.Count) {
			maxRepetition = 50;
		}
		
		int counter = 0;
		generatedMission.requiredVehicles = new List<string>();
		int maxLoopCounter = 0;
		
		int difficultySum = 0;
		
		// Three stops: the drawn count is reached, every candidate submission is used up, or 1000
		// draws have passed. The last one ends the loop when every remaining draw is rejected
		// without shrinking a list.
		while(counter < submissionCount && counter < availableSubMissions.Count + notAvailableSubMissions.Count && maxLoopCounter < 1000) {
			WbSubMissionData itSubMission = null;
			
			if(availableSubMissions.Count > 0) {
				itSubMission = availableSubMissions[Random.Range(0, availableSubMissions.Count)];
			}
			
			// While a locked mission still has fewer required vehicles than minPreconditions, the
			// draw comes from the not-yet-available submissions, so the mission gets vehicles that
			// keep it locked.
			if(missionSettings.missionAvailability == WbGeneratedMissionAvailability.Locked && generatedMission.requiredVehicles.Count < minPreconditions && notAvailableSubMissions.Count > 0) {
				itSubMission = notAvailableSubMissions[Random.Range(0, notAvailableSubMissions.Count)];
			}
			
			if(itSubMission == null) {
				break;
			} else {
				if(itSubMission.getSubmissionCategory() == WbSubmissionCategory.Unknown) {
					Debug.Log(savedMission.missionId + " - Submission " + savedMission.subMissions.IndexOf(itSubMission) + ": Submission Category is not defined correctly!");
				}
				
				// A category may be picked at most maxRepetition times. Once it reaches that cap,
				// the drawn submission is removed from the list it came from, so it is not drawn
				// again.
				if(!dict.ContainsKey(itSubMission.getSubmissionCategory()) || dict[itSubMission.getSubmissionCategory()] < maxRepetition) {
					
					// Handle locked missions specifically.
					if(missionSettings.missionAvailability == WbGeneratedMissionAvailability.Locked && generatedMission.requiredVehicles.Count < minPreconditions) {
						// A locked submission is taken only if its vehicles do not push the total
						// above minPreconditions and its index is not already chosen. Otherwise
						// the draw is dropped and the loop draws again.
						if(notAvailableSubMissions.Count > 0 && itSubMission.getRequiredVehicleList(false).Count + generatedMission.requiredVehicles.Count <= minPreconditions
							&& !generatedMission.submissionIndicies.Contains(savedMission.subMissions.IndexOf(itSubMission)
								)
							) {
							generatedMission.submissionIndicies.Add(savedMission.subMissions.IndexOf(itSubMission));
							counter++;
							
							generatedMission.requiredVehicles.AddRange(itSubMission.getRequiredVehicleList(false));
							// Distinct keeps a vehicle that two submissions share from being
							// counted twice against minPreconditions.
							generatedMission.requiredVehicles = generatedMission.requiredVehicles.Distinct().ToList();
						
							int submissionValue = getSubmissionDifficulty(itSubMission);
							difficultySum += submissionValue;
							if(submissionValue > generatedMission.difficulty) {
								generatedMission.difficulty = submissionValue;
							}
						}
					} else {
						if(
							!generatedMission.submissionIndicies.Contains(savedMission.subMissions.IndexOf(itSubMission)
								)
							) {
							
							generatedMission.submissionIndicies.Add(savedMission.subMissions.IndexOf(itSubMission));
							counter++;
							
							int submissionValue = getSubmissionDifficulty(itSubMission);
							difficultySum += submissionValue;
							if(submissionValue > generatedMission.difficulty) {
								generatedMission.difficulty = submissionValue;
							}
						}
					}
					
					// The category is counted even when the submission was rejected as a duplicate
					// index. Repeated duplicate draws can therefore use up a category's
					// repetitions.
					if(!dict.ContainsKey(itSubMission.getSubmissionCategory())) {
						dict.Add(itSubMission.getSubmissionCategory(), 1);
					} else {
						dict[itSubMission.getSubmissionCategory()]++;
					}
				} else {
					// The rejected submission is removed from the list it was drawn from. That is
					// the locked list while preconditions are still being gathered.
					if(missionSettings.missionAvailability == WbGeneratedMissionAvailability.Locked && generatedMission.requiredVehicles.Count < minPreconditions) {
						if(notAvailableSubMissions.Count > 0) {
							notAvailableSubMissions.Remove(itSubMission);
						}
					} else {
						
						availableSubMissions.Remove(itSubMission);
					}
				}
			}
			
			maxLoopCounter++;
		}
		
		generatedMission.submissionIndicies.Sort();
		
		// Accepts the mission only with at least minSubmissionCount submissions. Otherwise it is
		// destroyed and generation is retried. nbOfGenerations stops the retries after 11
		// attempts.
		if(generatedMission.submissionIndicies.Count >= missionSettings.minSubmissionCount) {
		
			if(generatedMission.requiredVehicles.Count > 0) {
				// Any vehicle still required means the mission stays Locked. Update later unlocks
				// it once those vehicles are unlocked.
				generatedMission.missionAvailabilty = WbGeneratedMissionAvailability.Locked;
			} else {
				generatedMission.missionAvailabilty = WbGeneratedMissionAvailability.New;
			}
			
			// Add Mission to List
			
			generatedMission.difficultySum = difficultySum;
			// Example: three submissions with difficulties 2, 3 and 5 give a sum of 10. 10 / 3 =
			// 3.33, which rounds to an average of 3.
			generatedMission.difficultyAverage = Mathf.RoundToInt((float)generatedMission.difficultySum / (float)generatedMission.submissionIndicies.Count);
			
			currentMissions.Add(generatedMission);
		} else {
			removeGeneratedMission(generatedMission);
			
			generateMission(missionSettings, ++nbOfGenerations);
		}
		}
	}
	
	/// <summary>
	/// Removes a generated mission.
	/// </summary>
	/// <param name="generatedMission">Generated mission to remove.</param>
	public void removeGeneratedMission(WbGeneratedMission generatedMission) {
		generatedMission.unregisterObject();
		
		if(instance.usedFamilyNames.Contains(generatedMission.familyName)) {
			instance.usedFamilyNames.Remove(generatedMission.familyName);
		}
		
		if(currentMissions.Contains(generatedMission)) {
			currentMissions.Remove(generatedMission);
		}
		
		Destroy(generatedMission.gameObject);
	}
	
	/// <summary>
	/// Starts a mission: Either give a generated mission, or the mission alone (this will take a random construction site).
	/// </summary>
	/// <param name="missionData">Mission data of the starting mission.</param>
	/// <param name="generatedMission">the generated mission to start. If null, the exact MissionData start is executed.</param>
	public void startMission(WbMissionData missionData, WbGeneratedMission generatedMission = null) {
		if(currentMission == null) {
			// The digging terrain is reset before the new mission is created, so a new mission
			// never sees the previous one's terrain.
			WbEventManager.fireEvent("resetDiggingTerrain", new WbEventParameter());
			
			if(generatedMission == null) {
				currentMission = missionData.createMission(this, null);
			} else {
				currentMission = missionData.createMission(this, generatedMission);
			}
			
			// Event, hero and tutorial submissions start Inactive. A generated mission activates
			// only its chosen indices. Direct starts follow each submission's activateSubMission
			// flag.
			for(int subMissionIndex = 0; subMissionIndex < missionData.subMissions.Count; subMissionIndex++) {
				if(missionData.missionType == WbMissionType.Event || missionData.missionType == WbMissionType.Hero || missionData.missionType == WbMissionType.Tutorial) {
					currentMission.subMissions[subMissionIndex].state = WbMissionState.Inactive;
				} else if(generatedMission != null) {
					currentMission.subMissions[subMissionIndex].state = generatedMission.submissionIndicies.Contains(subMissionIndex) ? WbMissionState.Active : WbMissionState.NotChoosen;
				} else {
					currentMission.subMissions[subMissionIndex].state = missionData.subMissions[subMissionIndex].activateSubMission ? WbMissionState.Active : WbMissionState.NotChoosen;
				}
			}
			
			// First try to find a free construction site. If there is none, use a random. Only usable in free mode.
			if (missionData.missionType != WbMissionType.Builder) {
				if(missionData.missionType == WbMissionType.Tutorial) {
					currentMission.connectedSite = missionData.constructionSite;
					
					if(missionData.availability == WbMissionAvailability.New) {
						missionData.availability = WbMissionAvailability.Available;
					}
					
				} else if(missionData.siteType != WbSiteType.None) {
					assignConstructionSite(currentMission, missionData);
					if(currentMission.connectedSite == null) {
						Destroy(currentMission.gameObject);
						currentMission = null;
						return;
					}
					// Site-typed missions clear the builder flag on the site they get. Builder
					// missions set it, and that flag is what site picking uses to avoid builder
					// sites.
					currentMission.connectedSite.setBuilderMission(false);
				} else {
					// Construction Site for a SiteBonus mission or all builder Missions (1-7, 1-7B are not assigned by a SiteType.
					currentMission.connectedSite = missionData.constructionSite;
				}
			} else {
				// Mission is a Construction mission.
				currentMission.connectedSite = missionData.constructionSite;
				currentMission.connectedSite.setBuilderMission( true );
			}
	
			currentMission.startMission();
		} else {
			Debug.LogError("Mission already active!");
		}
	}
	
	/// <summary>
	/// Selects a construction site for a mission.
	/// </summary>
	/// <param name="mission">Mission.</param>
	/// <param name="missionData">The mission's data.</param>
	private void assignConstructionSite(WbMission mission, WbMissionData missionData) {
		
		List<WbConstructionSite> ls = new List<WbConstructionSite>(WbConstructionSite.constructionSites.Values);
		ls.RemoveAll(site => site.type != missionData.siteType);
		
		List<WbConstructionSite> availableLs = new List<WbConstructionSite>(ls);
		
		// Sites still in the Pre state are preferred. The site of the mission being played is
		// removed from them, so a site is not reused right away when another one is free.
		availableLs.RemoveAll(site => site.state != WbSiteState.Pre);
		
		// First dont use the current mission's site again if possible.
		if(instance != null) {
			if(instance.currentMission != null) {
				if(instance.currentMission.missionData != null) {
					availableLs.Remove(instance.currentMission.missionData.constructionSite);
				}
			}
		}
		
		if (availableLs.Count > 0) {
			mission.connectedSite = availableLs[Random.Range(0, availableLs.Count)];
		} else {
			if (ls.Count > 0) {
				// No free construction site found. Use a random construction site. For buildable missions, do not pick buildable sites.
				List<WbConstructionSite> availableLs2 = new List<WbConstructionSite>(ls);
				// When no Pre site is left, sites holding a builder mission are avoided if
				// possible. Only when all of them hold one is any matching site used.
				availableLs2.RemoveAll(site => site.getBuilderMission() == true);
				
				if(availableLs2.Count > 0) {
					mission.connectedSite = availableLs2[Random.Range(0, availableLs2.Count)];
				} else {
					mission.connectedSite = ls[Random.Range(0, ls.Count)];
				}
			} else {
				Debug.LogError("No Construction Site available for Mission: " + missionData.missionId);
			}
		}
	}
	
	/// <summary>
	/// Determines whether this instance is builder license available.
	/// </summary>
	/// <returns><c>true</c> if this instance is builder license available; otherwise, <c>false</c>.</returns>
	public bool isBuilderLicenseAvailable() {
		return builderLicense;
	}
	
	/// <summary>
	/// Buys the builder license.
	/// </summary>
	public void buyBuilderLicense() {
		// The licence is granted only if the player has enough money. Otherwise nothing happens
		// and nothing is reported.
		if(WbPlayerManager.getPlayerMoney() >= builderLicenseCost) {
			// Track event.
			WbFlurryManager.reportEvent("builderLicense", WbFlurryManager.createParameters("time", WbPlayerManager.getPlayTime().ToString()));
			
			builderLicense = true;
			WbAchievementManager.increaseAchievementQuantity("builderLicense");
			
			// The cost is taken as a negative amount, and then the profile is saved, so the
			// purchase is kept.
			WbPlayerManager.addPlayerMoney(-builderLicenseCost, true, "builderLicense");
			
			WbProfileManager.saveProfile();
		}
	}
	
	/// <summary>
	/// Gets all builder construction sites.
	/// </summary>
	/// <returns>The builder construction sites.</returns>
	public List<WbConstructionSite> getAllBuilderConstructionSites() {
		List<WbConstructionSite> sites = new List<WbConstructionSite>(WbConstructionSite.constructionSites.Values);
		sites.RemoveAll(x=>x.type != WbSiteType.BigResidentialBuilding 
			&& x.type != WbSiteType.ResidentialBuilding 
			&& x.type != WbSiteType.IndustryBig 
			&& x.type != WbSiteType.IndustryLittle
			);
		
		return sites;
	}
	
	/// <summary>
	/// Gets the builder construction sites (e.g. for the gui).
	/// </summary>
	/// <returns>The builder construction sites.</returns>
	public List<WbConstructionSite> getBuilderConstructionSites() {
		
		// A site is dropped from the builder list once it is older than a random span of 60 to 120
		// seconds, so the offered sites change over time.
		builderConstructionSites.RemoveAll(site => Time.time - site.startTime > Random.Range(60f, 120f));
		
		List<WbConstructionSite> ls = new List<WbConstructionSite>(WbConstructionSite.constructionSites.Values);
		
		// Remove sites in builderConstructionSites.
		ls.RemoveAll(site => builderConstructionSites.Contains(site));
		
		List<WbConstructionSite> availableLs = new List<WbConstructionSite>(ls);
		
		availableLs.RemoveAll(site => site.state != WbSiteState.Pre);		
		
		for(int i = builderConstructionSites.Count; i <= MAX_NR_OF_BUILDER_SITES; i++) {
			if (availableLs.Count > 0) {
				WbConstructionSite site = availableLs[Random.Range(0, availableLs.Count)];
				builderConstructionSites.Add(site);
				availableLs.Remove(site);
				
			} else {
				if (ls.Count > 0) {
					// No free construction site found. Use a random construction site. For buildable missions, do not pick buildable sites.
					List<WbConstructionSite> availableLs2 = new List<WbConstructionSite>(ls);
					availableLs2.RemoveAll(site => site.getBuilderMission() == true);
					
					if(availableLs2.Count > 0) {
						WbConstructionSite site = availableLs2[Random.Range(0, availableLs2.Count)];
						builderConstructionSites.Add(site);
						ls.Remove(site);
					} else {
						WbConstructionSite site = ls[Random.Range(0, ls.Count)];
						builderConstructionSites.Add(site);
						ls.Remove(site);
					}
				}
			}
		}
		
		return builderConstructionSites;
	}
	
	/// <summary>
	/// Starts the mission whose id was set by initNextMission.
	/// </summary>
	/// <param name="p">Event parameter.</param>
	public static void startNextMission( WbEventParameter p ) {
		// The id is cleared only after a successful start. An unknown id is kept, and the event
		// only logs a message.
		if( instance.completeData.ContainsKey( instance.startNewMissionId ) ) {
			WbMissionData missionData = instance.completeData[instance.startNewMissionId];
			instance.startMission( missionData );
			instance.startNewMissionId = string.Empty;
		} else {
			Debug.Log("Start New Mission: No Mission with this Id found.");
		}
	}
	
	/// <summary>
	/// Initializes the next mission to start.
	/// </summary>
	/// <param name="nextMissionId">Next mission identifier.</param>
	public static void initNextMission(string nextMissionId) {
		instance.startNewMissionId = nextMissionId;
		// Subscribe one shot event to start a certain mission after another one is finished.
		WbEventManager.subscribeOneShotEvent( "missionFinished", startNextMission );
	}
	
	/// <summary>
	/// Returns the difficulty value of i.e. the missionCategory / blacklist-/whitelist).
	/// </summary>
	/// <returns>The submission difficulty.</returns>
	/// <param name="submissiondata">The SubMissionData.</param>
	private int getSubmissionDifficulty(WbSubMissionData submissiondata) {
		// The first entry with a matching category wins. A category with no entry counts as
		// difficulty 0.
		foreach(WbSubmissionCategoryDifficulty itDifficulty in submissionCategoryDifficulty) {
			if(submissiondata.getSubmissionCategory() == itDifficulty.submissionCategory) {
				return itDifficulty.difficulty;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Gets the name of a random family.
	/// </summary>
	private string getRandomFamilyName() {
		List<string> ls = new List<string>();
		
		ls.Add("familyName01");
		ls.Add("familyName02");
		ls.Add("familyName03");
		ls.Add("familyName04");
		ls.Add("familyName05");
		ls.Add("familyName06");
		ls.Add("familyName07");
		ls.Add("familyName08");
		ls.Add("familyName09");
		ls.Add("familyName10");
		ls.Add("familyName11");
		ls.Add("familyName12");
		ls.Add("familyName13");
		ls.Add("familyName14");
		ls.Add("familyName15");
		ls.Add("familyName16");
		ls.Add("familyName17");
		ls.Add("familyName18");
		ls.Add("familyName19");
		ls.Add("familyName20");
		
		string[] locaArray = new string[ls.Count];
		ls.CopyTo(locaArray);
		// A copy is filtered, so ls still holds every name for the fallback when all names are in
		// use.
		List<string> availableLs = locaArray.ToList<string>();
		
		availableLs.RemoveAll(x=>instance.usedFamilyNames.Contains(x));
		
		if(availableLs.Count > 0) {
			string name = availableLs[Random.Range(0, availableLs.Count)];
			if(!instance.usedFamilyNames.Contains(name)) {
			instance.usedFamilyNames.Add(name);
			}
			return name;
		} else if(ls.Count > 0) {
			string name = ls[Random.Range(0, ls.Count)];
			if(!instance.usedFamilyNames.Contains(name)) {
			instance.usedFamilyNames.Add(name);
			}
			return name;
		} else {
			return "No Family Names Defined";
		}
	}
	
	/// <summary>
	/// Returns the playerSetting for the player's current playerlevel. 
	/// </summary>
	/// <returns>The player level mission.</returns>
	public WbPlayerLevelMissions getPlayerLevelMission() {
		int playerLevel = WbPlayerManager.getPlayerLevel();
		
		foreach(WbPlayerLevelMissions itPlayerLevelMission in playerLevelMissions) {
			if(itPlayerLevelMission.level == playerLevel) {
				return itPlayerLevelMission;
			}
		}
		// Returns null when no entry matches the current level. generateMissions reads from the
		// result without checking for null.
		return null;
	}
	
	/// <summary>
	/// Gets the generated missions.
	/// </summary>
	/// <returns>The generated missions.</returns>
	public List<WbGeneratedMission> getGeneratedMissions() {
		return currentMissions;
	}
	
	/// <summary>
	/// Get the genarated mission to a restorable identifier.
	/// </summary>
	/// <returns>The generated mission.</returns>
	/// <param name="restorableObjectId">Restorable object identifier.</param>
	public WbGeneratedMission getGeneratedMission(string restorableObjectId) {
		foreach(WbGeneratedMission itMission in currentMissions) {
			if(itMission.restorableObjectId == restorableObjectId) {
				return itMission;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Stores this instance to the restorable registry.
	/// </summary>
	public override void onStore() {
		// Forward call to base class.
		base.onStore();
		
		// Add parameters.
		addParameter("builderLicense", builderLicense);
		
		// Save missions.
		int count = 0;
		// Missions without an id are skipped, and count goes up only for saved ones. The keys stay
		// numbered with no gaps, which is what the restore loop needs, since it stops at the first
		// missing number.
		for(int i = 0; i < this.currentMissions.Count; i++) {
			if(this.currentMissions[i].missionID != null && this.currentMissions[i].missionID != string.Empty) {
				this.addParameter("generatedMission-ID-" + count, this.currentMissions[i].restorableObjectId);
				count++;
			}
		}
		
		// Save missions.
		if(currentMission != null) {
			this.addParameter("currentMissionId", this.currentMission.restorableObjectId);
			
			// Save missions.
			if(currentMission.generatedMission != null) {
				this.addParameter("currentGeneratedMissionId", this.currentMission.generatedMission.restorableObjectId);
			}
		}
	}
	
	/// <summary>
	/// Restores this instance from the restorable registry.
	/// </summary>
	public override void onRestore() {
		// Forward call to base class.
		base.onRestore();
		
		// Restore parameters.
		builderLicense = getParameter<bool>("builderLicense");
		
		// Load all available missions.
		int count = 0;
		
		// A nonzero flag skips loading the saved offers. Only the missing offers are generated,
		// the event is reported, and the flag is set back to 0 so this path runs only once.
		int emergency = PlayerPrefs.GetInt("cs2014_emergency", 0);
		
		if(emergency == 0) {
			while(this.hasParameter("generatedMission-ID-" + count)) {
				string savedMissionData = getParameter<string>("generatedMission-ID-" + count);
				
				// Generate a new GeneratedMission
				GameObject generatedMissionObject = new GameObject("GeneratedMission");
				generatedMissionObject.transform.parent = transform;
				
				WbGeneratedMission generatedMission = generatedMissionObject.AddComponent<WbGeneratedMission>();
				generatedMission.restorableObjectId = savedMissionData;
				generatedMission.init();
				
				// The object name follows the restored type, and otherwise keeps the default name.
				if(generatedMission.missionType == WbGeneratedMissionType.HeroMission) {
					generatedMissionObject.name = "HeroMission";
				} else if(generatedMission.missionType == WbGeneratedMissionType.EventMission) {
					generatedMissionObject.name = "EventMission";
				}
				
				// A restored entry without a mission id cannot be played. It is destroyed, and its
				// slot is refilled by the check below.
				if(generatedMission.missionID == null || generatedMission.missionID == string.Empty) {
					removeGeneratedMission( generatedMission );
				} else {
					// Add Mission to List.
					currentMissions.Add(generatedMission);
				}
				count++;
			}
			
			// When some saved missions could not be restored, only the empty slots are generated
			// again. The restored missions are kept.
			if(currentMissions.Count < count) {
				generateMissions( true );
			}
			
			if(hasParameter("currentMissionId")) {
				
				if(hasParameter("currentGeneratedMissionId")) {
					restoreCurrentMission(getParameter<string>("currentMissionId"), getParameter<string>("currentGeneratedMissionId"));
				} else {
					restoreCurrentMission(getParameter<string>("currentMissionId"));
				}
			}
		} else {
			generateMissions(true, false);
			
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("time", WbPlayerManager.getPlayTime().ToString());
			WbFlurryManager.reportEvent("emergency", parameters);
			
			PlayerPrefs.SetInt("cs2014_emergency", 0);
			
			PlayerPrefs.SetInt("appStarts", 4);
		}
	}
}
