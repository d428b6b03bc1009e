/*
 * Tracks one achievement's progress, either from its child conditions or from a value ratio. On
 * reaching 100 percent it awards points and money, logs an analytics event, shows the achievement
 * window and unlocks the achievement on Game Center or Google Play Games. init links every
 * condition back to this achievement and starts it, and conditions then call updateAchievement
 * whenever their state changes. Progress is saved by onStore and restored by onRestore, which
 * re-evaluates unfinished achievements. Once it is completed during play, the condition list is
 * emptied and the child objects are destroyed, so later updates only report the unlock again.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class WbAchievement : WbRestorableObject {
	
	public string achievementName = string.Empty;
	public string id = string.Empty;
	public string idApple = string.Empty;
	public string idGPG = string.Empty;
	public string title = string.Empty;
	public string sprite = "achievementIcon_generic";
	public string unachievedDescription = string.Empty;
	public string achievedDescription = string.Empty;
	
	public float percentCompleted = 0;
	public bool completed;
	public bool hidden;
	public int points;
	
	public bool repeatable;
	public float targetQuantity;
	public float currentquantity;
	
	public float currentValue;
	public float targetValue;
	
	public int reward;
	
	public List<WbAchievementCondition> conditions = new List<WbAchievementCondition>();
	public bool orderOfConditionsImportant = false;
	
	public bool isActivated = true;
	public string languageIdentifier;
	
	public bool isRegistered;
	
	public bool missionAchievement;
	public string finishMissionId;
	public string abortMissionId;
	
	//Init
	public void init() {
		// Progress is zeroed before the conditions start, so anything set on these fields
		// beforehand is discarded here.
		completed = false;
		currentquantity = 0;
		currentValue = 0;
		percentCompleted = 0;
		foreach(WbAchievementCondition condition in conditions) {
			condition.achievement = this;
			condition.startCondition();
		}
		
		registerObject();
	}
	
	public void OnDestroy() {
		unregisterObject();
	}
	
	//Refresh
	public void updateAchievement() {
		// A completed achievement only re-reports its unlock and the player's points to a
		// signed-in platform, so an unlock that was skipped while signed out can be reported on a
		// later call.
		if(completed) {
			//report completed if platform already known
			if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS) {  										//report ios achievement
				if(Social.localUser.authenticated) {
					Social.ReportProgress(idApple, percentCompleted, result=>{
						if(result) {
							Debug.Log("Successfully reported achievement progress");
						}
						else {
							Debug.Log("Failed to report achievement");
						}
					});
					WbAchievementManager.reportGameCenterScore(WbPlayerManager.getPlayerPoints());
				}
			} else if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {								//report android achievement
				if(GPGSUnityPlugin.IsSignedIn()) {
					GPGSUnityPlugin.UnlockAchievement(idGPG);
					WbAchievementManager.reportGPGSScore(WbPlayerManager.getPlayerPoints());
				}
			}
			return;
		}
		else if(conditions.Count != 0){
			// With conditions present, targetQuantity comes from their count, so the quantity
			// ratio always takes precedence over the value ratio below.
			targetQuantity = conditions.Count;
			// Only the leading run of met conditions counts, and any met condition after the first
			// unmet one is reset. Example: the states true, false, true give currentquantity 1,
			// reset the third condition, and yield 1/3, which is 33.3 percent.
			if(orderOfConditionsImportant) {																			//Use 'IMPORTANT'ORDER
				bool isActive = true;
				currentquantity = 0;
				for(int i=0;i<conditions.Count;i++) {
					bool state = conditions[i].checkCondition();														//Get condition state
					if(isActive && !state) {																			//First false conditions found
						isActive = false;
					}
					else if(!isActive && state) {																		//False condition, but condition successfull
						conditions[i].resetCondition();
					}
					else if(isActive && state) {																		//Correct condition found
						currentquantity ++;
					}
				}
			}
			else {																										//IMPORTANT ORDER IS NOT ACTIVE
				currentquantity = 0;
				foreach(WbAchievementCondition ac in conditions) {
					if(ac.checkCondition()) {
						currentquantity ++;
					}
				}
			}
		}
		
		// Example for value progress: currentValue 50 against targetValue 200 gives 25 percent,
		// and the clamp holds any overshoot at 100. If both targets are zero, percentCompleted
		// keeps its previous value.
		if(targetQuantity != 0) {
			percentCompleted = Mathf.Clamp(((currentquantity / targetQuantity) * 100),0,100);								//Update completion rate with 'quantity' rate
		}
		else if(targetValue != 0) {
			percentCompleted = Mathf.Clamp(((currentValue / targetValue) * 100),0,100);										//Update completion rate with 'value' rate
		}
		
		// This needs exactly 100, which the clamp produces whenever the ratio reaches or exceeds
		// one.
		if(percentCompleted == 100) {
			//completed
			completed = true;
			WbFlurryManager.reportEvent("achievement",WbFlurryManager.createParameters("id",id,"time",WbPlayerManager.getPlayTime().ToString(),string.Empty,string.Empty,string.Empty,string.Empty),false);
			WbPlayerManager.addPlayerPoints(points);
			WbAchievementManager.increaseAchievementQuantity("allAchievements");
			if(reward != 0) {
				WbPlayerManager.addPlayerMoney(reward,true,"achievementReward",false);
			}
			//report completed if platform already known
			if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
				WbAchievementManager.reportGPGSScore(WbPlayerManager.getPlayerPoints());
			} else if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS) {
				WbAchievementManager.reportGameCenterScore(WbPlayerManager.getPlayerPoints());
			}
			
			if(Application.isPlaying) {
				WbDialogueManager.showAchievementWindow(title,sprite,0);
				//Play achieve sound if registered
				if(WbAchievementManager.instance.achievedSound != null) {
					WbAudioManager.registerComponentInWbAudioSource(WbAchievementManager.instance.achievedSound,this,WbAudioType.SFX,false,0.8f,1f,false,null,null,true,1f,0f,false,1f);
				}
			}
			
			//report completed if platform already known
			if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android) {
				if(GPGSUnityPlugin.IsSignedIn()) {
					GPGSUnityPlugin.UnlockAchievement(idGPG);
				}
			} else if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS) {  										//report ios achievement
				if(Social.localUser.authenticated) {
					Social.ReportProgress(idApple, percentCompleted, result=>{
						if(result) {
							Debug.Log("Successfully reported achievement progress");
						}
						else {
							Debug.Log("Failed to report achievement");
						}
					});
				}
			}
			
			//Clear all conditions to save cpu usage and memory
			if(Application.isPlaying) {
				conditions.Clear();
				foreach(Transform t in transform) {
					Destroy(t.gameObject);
				}
			}
		}
	}
	
	//Restoring
	public override void onRestore() {
		//Restore individual achievement progress
		currentquantity = getParameter<float>("currentquantity");
		currentValue = getParameter<float>("currentValue");
		completed = getParameter<bool>("completed");
		
		// An unfinished achievement is recomputed right away; when it has conditions,
		// currentquantity is recounted from them instead of kept from the save.
		if(!completed) {
			updateAchievement();
		}
		else {
			//Clear all conditions to save cpu usage and memory
			if(Application.isPlaying) {
				conditions.Clear();
				foreach(Transform t in transform) {
					Destroy(t.gameObject);
				}
			}
		}
	}
	
	//Storing
	public override void onStore() {
		//Store individual achievement states
		if(completed) {
			// A completed achievement stores only its flag. A zero currentquantity is not written,
			// while currentValue is written whenever either value field is nonzero.
			addParameter("completed",completed);
		}
		else {
			//Store 'quantity'-achievement progress
			if(targetQuantity != 0 && currentquantity != 0) {
				addParameter("currentquantity",currentquantity);
			}
			//Store 'value'-achievement progress
			if(targetValue != 0 || currentValue != 0) {
				addParameter("currentValue",currentValue);
			}
		}
	}
}
