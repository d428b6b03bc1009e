using UnityEngine;
/*
 * Small GameObject that removes itself on specified platform
 * */
public class WbObjectRemover : MonoBehaviour
{

    public WbPlatformDetail removeOnPlatform;

    public void Awake()
    {
        // Destroyed in Awake so the object never runs Start or Update on that platform.
        if (WbSystemSettings.wbPlatform.platformDetail == removeOnPlatform)
        {
            Destroy(gameObject);
        }
    }
}
