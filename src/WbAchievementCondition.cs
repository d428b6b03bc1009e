using UnityEngine;

/// <summary>
/// Base for achievement conditions; the owning achievement sets itself and starts them when it inits.
/// </summary>
public abstract class WbAchievementCondition : MonoBehaviour {
	[HideInInspector]
	public WbAchievement achievement;
	
	public void startCondition() {
		initCondition();
	}
	
	/// <summary>
	/// Evaluates the condition without acting on the result; progress is driven through the
	/// achievement instead.
	/// </summary>
	public void updateCondition() {
		if(checkCondition()) {
		}
	}
	
	//Override this function for conditions initialization
	public virtual void initCondition() {}
	//Override this function for conditions cleanup
	public virtual void endCondition() {}
	//Override this function for condition checking
	public abstract bool checkCondition(); 
	//Override this function for condition resetting
	public abstract void resetCondition();
}
