/*
 * Once Time.time passes startTime, statically combines every renderer under this object a single
 * time, then deactivates and reactivates the object; the stop flag gates that single run.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbConstructionSiteBatcher : MonoBehaviour
{
	public float startTime = 1.0f;
	public bool stop = true;
	
	private void Start()
	{
	}
	
	private void Update()
	{
		if(Time.time > startTime)
		{
					setmyStatic(gameObject);
		}
	}
	
	public void setmyStatic(GameObject root)
	{
		if (stop) {
			Debug.Log ("StaticBatching NOW");
			List<GameObject> gos = new List<GameObject>();
			foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
				if (t.renderer != null) {
					gos.Add(t.gameObject);
				}
			}
			StaticBatchingUtility.Combine (gos.ToArray (), root);
			// Update keeps calling this every frame, so clearing the flag turns each later call
			// into a no-op.
			stop = false;
			// trick
			root.gameObject.SetActive(false);
			root.gameObject.SetActive(true);
		}
	}
}
