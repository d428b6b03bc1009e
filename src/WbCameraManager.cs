/*
 * Keeps one camera following a chosen camera target and lets the player step through the targets
 * that fit the current vehicle mode. Statics hold the target list, current target, mode and a
 * cutscene flag, while the instance stored in Awake holds the camera and a 1-based index the GUI
 * shows against a count. setCameraTargets stores the list and picks a default target through
 * updateVehicleMode. After init, the previous and next camera inputs read each frame walk the list
 * from the current target. A cutscene pose overrides the camera until stopCutsceneCamera goes back
 * to the stored current target.
 */
using UnityEngine;
using System.Collections.Generic;

public class WbCameraManager : MonoBehaviour
{
    public WbCamera activeCamera;
    public WbCameraTarget cutsceneTarget;
    bool initialized;

    /// <summary>
    /// Shared by the static methods and null until setCameraTargets gets a non-empty list, so that
    /// call must come before the cycling and vehicle mode calls.
    /// </summary>
    static List<WbCameraTarget> cameraTargets = null;
    static WbCameraTarget currentCameraTarget;
    static string currentVehicleMode;

    /// <summary>
    /// 1-based index shown against maxCameraIndex; it wraps between 1 and maxCameraIndex apart from
    /// the list search, and maxCameraIndex counts only exact-mode targets, not empty-mode ones.
    /// </summary>
    int curCameraIndex;
    int maxCameraIndex;

    static Vector3 cutsceneCameraPos;
    static Vector3 cutsceneCameraRot;
    public static bool cutsceneCameraActive;

    public static WbCameraManager instance;

    public void Awake()
    {
        // Statics outlive a scene in Unity, so they are reset with each new instance.
        instance = this;
        cameraTargets = null;
        currentCameraTarget = null;
        currentVehicleMode = string.Empty;
        cutsceneCameraActive = false;
    }

    public void Start()
    {
        init();
    }

    public void Update()
    {
        processInputs();
    }

    public void init()
    {
        activeCamera.init();
        initialized = true;
    }

    public void processInputs()
    {
        if (initialized)
        {
            if (WbInputManager.getInputDown("previousCamera"))
            {
                previousCameraTarget();
            }
            if (WbInputManager.getInputDown("nextCamera"))
            {
                nextCameraTarget();
            }
        }
    }

    /// <summary>
    /// A null or empty list is logged and the previous list kept; otherwise it is replaced and the
    /// default target for vehicleMode is reselected.
    /// </summary>
    public static void setCameraTargets(List<WbCameraTarget> cameraTargets, string vehicleMode)
    {
        if (cameraTargets == null || cameraTargets.Count == 0)
        {
            Debug.LogError("Couldn't setup camera targets: List is null or contains no targets!");
            return;
        }

        WbCameraManager.cameraTargets = cameraTargets;
        updateVehicleMode(vehicleMode);
    }

    public static void setCameraTilt(float value)
    {
        if (instance.activeCamera)
        {
            instance.activeCamera.setCameraTilt(value);
        }
    }

    /// <summary>
    /// Ignored during a cutscene. Scans forward from the slot after the current target for a target
    /// with this or an empty mode, then restarts at 0 accepting only exact-mode targets; a current
    /// target not in the list gives IndexOf -1, so scanning starts at 0.
    /// </summary>
    public static void nextCameraTarget()
    {
        if (cutsceneCameraActive)
        {
            return;
        }

        instance.curCameraIndex++;
        // Example: with maxCameraIndex 3, index 3 becomes 4 and wraps to 1.
        if (instance.curCameraIndex > instance.maxCameraIndex)
        {
            instance.curCameraIndex = 1;
        }
        updateCameraCount();

        int i = cameraTargets.IndexOf(currentCameraTarget) + 1;
        for (; i < cameraTargets.Count; i++)
        {
            if (cameraTargets[i].vehicleMode == currentVehicleMode || cameraTargets[i].vehicleMode == string.Empty)
            {
                currentCameraTarget = cameraTargets[i];
                instance.activeCamera.setCameraTarget(cameraTargets[i]);
                if (currentCameraTarget.cameraName != string.Empty)
                {
                    // windowId 1 is positive, so the dialogue manager replaces a camera name
                    // message still showing or queued instead of stacking them.
                    WbDialogueManager.showMessageWindow(instance.curCameraIndex + ". " + WbTextManager.getText(currentCameraTarget.cameraName, false), 1.0f, true, true, 1);
                }
                return;
            }
        }

        for (i = 0; i < cameraTargets.Count; i++)
        {
            if (cameraTargets[i].vehicleMode == currentVehicleMode)
            {
                // No switch or message when the wrap lands on the target already in use, e.g. when
                // no other target fits.
                if (currentCameraTarget != cameraTargets[i])
                {
                    currentCameraTarget = cameraTargets[i];
                    instance.activeCamera.setCameraTarget(cameraTargets[i]);
                    if (currentCameraTarget.cameraName != string.Empty)
                    {
                        WbDialogueManager.showMessageWindow(instance.curCameraIndex + ". " + WbTextManager.getText(currentCameraTarget.cameraName, false), 1.0f, true, true, 1);
                    }
                }
                return;
            }
        }

        Debug.LogError("Couldn't find camera target");
    }


    /// <summary>
    /// Mirrors nextCameraTarget backward, wrapping from the end of the list, but shows no camera
    /// name.
    /// </summary>
    public static void previousCameraTarget()
    {
        if (cutsceneCameraActive)
        {
            return;
        }

        instance.curCameraIndex--;
        if (instance.curCameraIndex < 1)
        {
            instance.curCameraIndex = instance.maxCameraIndex;
        }

        updateCameraCount();

        int i = cameraTargets.IndexOf(currentCameraTarget) - 1;
        for (; i >= 0; i--)
        {
            if (cameraTargets[i].vehicleMode == currentVehicleMode || cameraTargets[i].vehicleMode == string.Empty)
            {
                currentCameraTarget = cameraTargets[i];
                instance.activeCamera.setCameraTarget(cameraTargets[i]);
                return;
            }
        }

        for (i = cameraTargets.Count - 1; i >= 0; i--)
        {
            if (cameraTargets[i].vehicleMode == currentVehicleMode)
            {
                currentCameraTarget = cameraTargets[i];
                instance.activeCamera.setCameraTarget(cameraTargets[i]);
                return;
            }
        }

        Debug.LogError("Couldn't find camera target");
    }


    /// <summary>
    /// Sets the counter to 1 of the exact-mode count, then takes the first target in list order
    /// flagged default with this or an empty mode, so an earlier empty-mode default beats a later
    /// mode-specific one; failing that, the first target with this or an empty mode.
    /// </summary>
    public static void updateVehicleMode(string vehicleMode)
    {
        currentVehicleMode = vehicleMode;

        instance.maxCameraIndex = 0;
        instance.curCameraIndex = 1;

        foreach (WbCameraTarget ct in cameraTargets)
        {
            if (ct.vehicleMode == vehicleMode)
            {
                instance.maxCameraIndex++;
            }
        }
        updateCameraCount();

        foreach (WbCameraTarget ct in cameraTargets)
        {
            if (ct.vehicleMode == vehicleMode && ct.defaultTargetForVehicleMode)
            {
                currentCameraTarget = ct;
                // During a cutscene only the stored target changes; stopCutsceneCamera applies it.
                if (!cutsceneCameraActive)
                {
                    instance.activeCamera.setCameraTarget(ct);
                }
                return;
            }
            else if (ct.vehicleMode == string.Empty && ct.defaultTargetForVehicleMode)
            {
                currentCameraTarget = ct;
                if (!cutsceneCameraActive)
                {
                    instance.activeCamera.setCameraTarget(ct);
                }
                return;
            }
        }

        Debug.LogWarning("Couldn't find a default cameraTarget for " + vehicleMode);

        foreach (WbCameraTarget ct in cameraTargets)
        {
            if (ct.vehicleMode == vehicleMode)
            {
                currentCameraTarget = ct;
                if (!cutsceneCameraActive)
                {
                    instance.activeCamera.setCameraTarget(ct);
                }
                return;
            }
            else if (ct.vehicleMode == string.Empty)
            {
                currentCameraTarget = ct;
                if (!cutsceneCameraActive)
                {
                    instance.activeCamera.setCameraTarget(ct);
                }
                return;
            }
        }

        Debug.LogWarning("Couldn't find cameraTarget for " + vehicleMode);
    }

    public static void setCutsceneCamera(Transform cutsceneTarget, bool showHud = false, float fov = 60)
    {
        setCutsceneCamera(cutsceneTarget.position, cutsceneTarget.rotation.eulerAngles, showHud, fov);
    }

    /// <summary>
    /// Does nothing when activeCamera is null; otherwise moves the shared cutsceneTarget to the
    /// pose and field of view, and the flag blocks cycling until stopCutsceneCamera.
    /// </summary>
    public static void setCutsceneCamera(Vector3 camPosition, Vector3 camRotation, bool showHud = false, float fov = 60)
    {
        if (instance.activeCamera != null)
        {
            instance.cutsceneTarget.transform.position = camPosition;
            instance.cutsceneTarget.transform.rotation = Quaternion.Euler(camRotation);
            instance.cutsceneTarget.fieldOfView = fov;

            cutsceneCameraActive = true;
            if (!showHud)
            {
                WbGUIManager.showHUD(false);
            }
            instance.activeCamera.setCameraTarget(instance.cutsceneTarget);
        }
    }

    public static void stopCutsceneCamera()
    {
        if (cutsceneCameraActive)
        {
            cutsceneCameraActive = false;
            // Shown even if the cutscene kept the HUD visible.
            WbGUIManager.showHUD(true);
            instance.activeCamera.setCameraTarget(currentCameraTarget);
        }
    }

    public static void updateCameraCount()
    {
        WbGUIManager.setCameraCount(instance.curCameraIndex, instance.maxCameraIndex);
    }
}
