/*
 * Runs a restorable construction site that swaps among three stage prefabs loaded from Resources
 * under ConstructionSites/<id>/. While in the construction stage it also collects the vehicles
 * inside its trigger. Sites register in a static dictionary keyed by restorableObjectId. On
 * profile load, a site whose registerObject returns false falls back to Pre. onRestore and onStore
 * persist the state, the extra object path, the final colors and the builder flag. setState places
 * or lifts the site's traffic blocks and sets the collider, scale and layer. It then instantiates
 * the stage prefab plus an optional extra prefab, with optional static batching.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// Implements a construction kit site
public class WbConstructionSite : WbRestorableObject
{
  private const string RESOURCES_PATH = "ConstructionSites/";
  public WbSiteType type = WbSiteType.ResidentialBuilding;
  public WbSiteState state = WbSiteState.Pre;
  private GameObject loadedObject = null;
  private GameObject additionalLoadedObject = null;
  public bool activateSiteCollider = true;
  private string additionalObjectPath = string.Empty;
  public List<string> vehiclesOnSite = new List<string>();
  public List<string> componentsOnSite = new List<string>();
  /// <summary>
  /// Start uses Dictionary.Add, so two sites with the same id throw there; clearData replaces the
  /// whole map.
  /// </summary>
  public static Dictionary<string, WbConstructionSite> constructionSites = new Dictionary<string, WbConstructionSite>();
  /// <summary>
  /// Set to the parent of the first site to Awake; batchAllSites combines everything under it, so
  /// it needs at least one site to have woken.
  /// </summary>
  public static GameObject rootNode = null;
  public Vector3 cameraPosition = Vector3.zero;
  public Vector3 cameraRotation = Vector3.zero;
  public GameObject mapMarkerObject = null;
  /// <summary>
  /// Colors are kept as RGB without alpha so they can be stored as parameters; setState turns them
  /// back into Color.
  /// </summary>
  private Vector3 finalColorRoof = new Vector3(1, 1, 1);
  private Vector3 finalColorWalls = new Vector3(1, 1, 1);
  private bool isBuilderMission = false;
  public float startTime = 0;
  /// <summary>
  /// These hold layer indices from NameToLayer and are compared against gameObject.layer, not used
  /// as bitmasks.
  /// </summary>
  private LayerMask vehicleLayer;
  private LayerMask componentLayer;
  private LayerMask defaultLayer;
  public List<BoxCollider> lockedTrafficAreas = new List<BoxCollider>();

  public void Awake()
  {
    if (rootNode == null)
    {
      // Requires the site to have a parent transform.
      rootNode = transform.parent.gameObject;
    }
    WbEventManager.subscribeEvent("profileLoaded", new WbEventManager.WbOnEventTrigger(onProfileLoaded));
  }

  public void Start()
  {
    constructionSites.Add(restorableObjectId, this);
    if (collider)
    {
      // The site collider is solid only when activateSiteCollider is set; otherwise vehicles pass
      // through it.
      collider.isTrigger = !activateSiteCollider;
      gameObject.layer = LayerMask.NameToLayer("StaticSceneObjects");
    }
    vehicleLayer = LayerMask.NameToLayer("Vehicle");
    componentLayer = LayerMask.NameToLayer("VehicleAndComponentTrigger");
    defaultLayer = LayerMask.NameToLayer("Default");
  }

  public void FixedUpdate()
  {
    // Cleared before each physics step's trigger callbacks refill it, so the lists hold only the
    // latest step's overlaps.
    vehiclesOnSite.Clear();
    componentsOnSite.Clear();
  }

  public void OnTriggerStay(Collider other)
  {
    if (state != WbSiteState.Construction) return;
    if (other.gameObject.layer == vehicleLayer)
    {
      // Vehicle-layer colliders are resolved through their rigidbody; a locked vehicle ends the
      // callback, and a body without WbVehicle is tried as a trailer, which has no lock check.
      WbVehicle vehicle = other.attachedRigidbody.gameObject.GetComponent<WbVehicle>();
      if (vehicle != null)
      {
        if (vehicle.isLocked) return;
        if (!vehiclesOnSite.Contains(vehicle.vehicleID))
        {
          vehiclesOnSite.Add(vehicle.vehicleID);
        }
      }
      else
      {
        WbTrailer trailer = other.attachedRigidbody.gameObject.GetComponent<WbTrailer>();
        if (trailer != null)
        {
          if (!vehiclesOnSite.Contains(trailer.vehicleID))
          {
            vehiclesOnSite.Add(trailer.vehicleID);
          }
        }
      }
    }
    else
    {
      // Other layers look for the component on the collider's own object first and then on its
      // rigidbody, and record the owning vehicle's id unless it is locked or missing.
      WbVehicleComponent component;
      if (other.gameObject.GetComponent<WbVehicleComponent>() != null)
      {
        component = other.gameObject.GetComponent<WbVehicleComponent>();
        if (component.vehicle != null && !component.vehicle.isLocked && !vehiclesOnSite.Contains(component.vehicle.vehicleID))
        {
          vehiclesOnSite.Add(component.vehicle.vehicleID);
        }
      }
      else if (other.attachedRigidbody != null && other.attachedRigidbody.GetComponent<WbVehicleComponent>() != null)
      {
        component = other.attachedRigidbody.GetComponent<WbVehicleComponent>();
        if (component.vehicle != null && !component.vehicle.isLocked && !vehiclesOnSite.Contains(component.vehicle.vehicleID))
        {
          vehiclesOnSite.Add(component.vehicle.vehicleID);
        }
      }
    }
  }

  public void resetVehicleCheck()
  {
    if (collider != null)
    {
      vehiclesOnSite.Clear();
      componentsOnSite.Clear();
      // Turning the collider off and on re-registers it with physics, so overlaps are reported
      // anew after the cleared lists.
      collider.enabled = false;
      collider.enabled = true;
    }
  }
  
  /// <summary>
  /// Adds purchased vehicles and trailers whose bounds intersect the collider bounds to the trigger
  /// results. It returns the live vehiclesOnSite list, which the next FixedUpdate clears.
  /// </summary>
  public List<string> getVehiclesOnSite()
  {
    foreach (string vehicleId in WbVehicleManager.purchasedVehicles)
    {
      if (vehiclesOnSite.Contains(vehicleId))
      {
        continue;
      }
      if (WbVehicleManager.getVehicle(vehicleId) != null && WbVehicleManager.getVehicle(vehicleId).checkVehicleBounds(collider.bounds))
      {
        vehiclesOnSite.Add(vehicleId);
      }
    }
    foreach (string trailerId in WbVehicleManager.purchasedTrailers)
    {
      if (vehiclesOnSite.Contains(trailerId))
      {
        continue;
      }
      if (WbVehicleManager.getTrailer(trailerId) != null && WbVehicleManager.getTrailer(trailerId).checkTrailerBounds(collider.bounds))
      {
        vehiclesOnSite.Add(trailerId);
      }
      // A trailer on site pulls in its towing vehicle; a trailer inside the bounds with its truck
      // outside returns both ids.
      if (vehiclesOnSite.Contains(trailerId) && WbVehicleManager.getTrailer(trailerId).connectedVehicle != null && !vehiclesOnSite.Contains(WbVehicleManager.getTrailer(trailerId).connectedVehicle.vehicleID))
      {
        vehiclesOnSite.Add(WbVehicleManager.getTrailer(trailerId).connectedVehicle.vehicleID);
      }
    }
    return vehiclesOnSite;
  }

  public void setState(WbSiteState state, string additionalObjectPath = "", bool batchSite = true)
  {
    // Traffic areas are synced before the early return, so repeating the current state still
    // re-applies them.
    if (state == WbSiteState.Construction)
    {
      lockTrafficAreas();
    }
    else
    {
      unlockTrafficAreas();
    }

    // The same state with a prefab already loaded reloads nothing, including the additional
    // object.
    if (this.state == state && loadedObject != null)
    {
      return;
    }

    if (loadedObject != null)
    {
      Destroy(loadedObject);
      Resources.UnloadUnusedAssets();
    }
    // The additional object is removed only when this call passes no path.
    if (additionalLoadedObject != null && additionalObjectPath == string.Empty)
    {
      Destroy(additionalLoadedObject);
      this.additionalObjectPath = string.Empty;
      Resources.UnloadUnusedAssets();
    }

    // For id "Site7" in Final, the path becomes "ConstructionSites/Site7/03-FinalState".
    string siteRelativePath = RESOURCES_PATH + restorableObjectId + "/";
    switch (state)
    {
      case WbSiteState.Pre:
        if (collider)
        {
          // Pre and Final reset the scale to 1, undoing the construction stretch.
          changeParentScale(new Vector3(1, 1, 1));
          collider.isTrigger = !activateSiteCollider;
          gameObject.layer = LayerMask.NameToLayer("StaticSceneObjects");
        }
        siteRelativePath = siteRelativePath + "01-PreState";
      break;
      case WbSiteState.Construction:
        if (collider)
        {
          collider.isTrigger = true;
          // The site is stretched 10 times on y so the trigger reaches above vehicles;
          // changeParentScale keeps existing children at their world size.
          changeParentScale(new Vector3(1, 10, 1));
          gameObject.layer = LayerMask.NameToLayer("VehicleAndComponentTrigger");
        }
        siteRelativePath = siteRelativePath + "02-ConstructionState";
      break;
      case WbSiteState.Final:
        if (collider)
        {
          changeParentScale(new Vector3(1, 1, 1));
          collider.isTrigger = !activateSiteCollider;
          gameObject.layer = LayerMask.NameToLayer("StaticSceneObjects");
        }
        siteRelativePath = siteRelativePath + "03-FinalState";
      break;
    }
    // The stage prefab must exist; a null from Resources.Load makes Instantiate throw.
    GameObject lodadedObject = (GameObject) Instantiate(Resources.Load(siteRelativePath));
    // Setting parent keeps the prefab's world scale, so it is not stretched by the construction
    // scale; local position and rotation are then zeroed.
    lodadedObject.transform.parent = transform;
    lodadedObject.transform.localPosition = Vector3.zero;
    lodadedObject.transform.localEulerAngles = Vector3.zero;
    if (batchSite)
    {
      // onRestore and onProfileLoaded pass false, leaving the prefab unbatched.
      setStatic(lodadedObject);
    }
    this.loadedObject = lodadedObject;
    this.state = state;
    if (additionalObjectPath != null && additionalObjectPath != string.Empty)
    {
      UnityEngine.Object loadObject = Resources.Load(additionalObjectPath);
      if (loadObject != null)
      {
        GameObject loadedObject = (GameObject) Instantiate(loadObject);
        loadedObject.transform.parent = transform;
        loadedObject.transform.localPosition = Vector3.zero;
        loadedObject.transform.localEulerAngles = Vector3.zero;
        this.additionalObjectPath = additionalObjectPath;
        this.additionalLoadedObject = loadedObject;
        // The colors are applied only in Final with a builder mission and only after an additional
        // object loads. The search covers both prefabs under the site.
        if (this.state == WbSiteState.Final && isBuilderMission)
        {
          WbFinalStageColorComponent[] components = GetComponentsInChildren<WbFinalStageColorComponent>();
          foreach (WbFinalStageColorComponent component in components)
          {
            component.SetMeshColor(new Color(finalColorWalls.x, finalColorWalls.y, finalColorWalls.z), new Color(finalColorRoof.x, finalColorRoof.y, finalColorRoof.z));
          }
        }
        if (batchSite)
        {
          setStatic(loadedObject);
        }
      }
    }
  }

  public void onProfileLoaded(WbEventParameter parameter)
  {
    
    if (!registerObject())
    {
      // With registerObject false, the site starts in Pre without batching.
      setState(WbSiteState.Pre, string.Empty, false);
    }
  }

  private void lockTrafficAreas()
  {
    foreach (BoxCollider collider in lockedTrafficAreas)
    {
      // Null entries are skipped and a collider already in the road network's shared list is not
      // added twice.
      if (collider != null && !WbRoadNetwork.instance.blockedAreas.Contains(collider))
      {
        WbRoadNetwork.instance.blockedAreas.Add(collider);
      }
    }
  }
  private void unlockTrafficAreas()
  {
    foreach (BoxCollider collider in lockedTrafficAreas)
    {
      if (collider != null && WbRoadNetwork.instance.blockedAreas.Contains(collider))
      {
        WbRoadNetwork.instance.blockedAreas.Remove(collider);
      }
    }
  }

  private void changeParentScale(Vector3 scale)
  {
    // Direct children are detached before scaling and reattached after, so only the site's own
    // scale changes; inactive children are included.
    List<Transform> tmpTransforms = new List<Transform>();
    foreach (Transform transform in GetComponentsInChildren<Transform>(true)) 
    {
      if (transform.parent == this.transform)
      {
        transform.parent = null;
        tmpTransforms.Add(transform);
      }
    }
    transform.localScale = scale;
    foreach (Transform tmpTransform in tmpTransforms)
    {
      tmpTransform.parent = transform;
    }
  }

  private void setStatic(GameObject root)
  {
    if (root == null)
    {
      return;
    }
    List<GameObject> objectsToBatch = new List<GameObject>();
    foreach (Transform transform in root.GetComponentsInChildren<Transform>())
    {
      if (transform.renderer)
      {
        // With the IPhone4 platform detail, renderers whose material is named
        // "LeavePlanes01Mobile" are destroyed and nothing is added for batching, so no Combine
        // runs there.
        if (WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4) {
          if (transform.renderer.sharedMaterial != null && transform.renderer.sharedMaterial.name == "LeavePlanes01Mobile") {
            Destroy(transform.gameObject);
          }
        } else {
          objectsToBatch.Add(transform.gameObject);
        }
      }
    }
    if (objectsToBatch.Count > 0)
    {
      StaticBatchingUtility.Combine(objectsToBatch.ToArray(), root);
      root.SetActive(false);
      root.SetActive(true);
    }
  }

  public void setColorRoof(Color roofColor)
  {
    finalColorRoof = new Vector3(roofColor.r, roofColor.g, roofColor.b);
  }

  public void setColorWalls(Color wallsColor)
  {
    finalColorWalls = new Vector3(wallsColor.r, wallsColor.g, wallsColor.b);
  }
  
  public void setBuilderMission(bool isBuilderMission)
  {
    this.isBuilderMission = isBuilderMission;
  }
  public bool getBuilderMission()
  {
    return isBuilderMission;
  }

  public static void clearData()
  {
    constructionSites = new Dictionary<string, WbConstructionSite>();
  }

  public static void batchAllSites()
  {
    List<GameObject> objectsToBatch = new List<GameObject>();
    foreach (KeyValuePair<string, WbConstructionSite> entry in constructionSites)
    {
      foreach (Transform transform in entry.Value.gameObject.GetComponentsInChildren<Transform>())
      {
        if (transform.renderer)
        {
          // Unlike setStatic, the IPhone4 branch here still batches the other renderers.
          if (WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4 && transform.renderer.sharedMaterial != null && transform.renderer.sharedMaterial.name == "LeavePlanes01Mobile") {
            Destroy(transform.gameObject);
          } else {
            objectsToBatch.Add(transform.gameObject);
          }
        }
      }
    }
    // Combines the renderers of every registered site under the single rootNode.
    StaticBatchingUtility.Combine(objectsToBatch.ToArray(), rootNode);
    rootNode.SetActive(false);
    rootNode.SetActive(true);
  }

  public override void onRestore()
  {
    // state, both colors and the builder flag must be present; the additional path is optional,
    // matching onStore.
    state = getParameter<WbSiteState>("state");
    if (hasParameter("additionalObjectPath"))
    {
      additionalObjectPath = getParameter<string>("additionalObjectPath");
    }
    finalColorRoof = getParameter<Vector3>("finalColorRoof");
    finalColorWalls = getParameter<Vector3>("finalColorWalls");
    isBuilderMission = getParameter<bool>("isBuilderMission");
    // When this stored preference equals 1, a saved Construction state is restored as Pre.
    int emergencyVersion = PlayerPrefs.GetInt("cs2014_emergency", 0);
    if (emergencyVersion == 1 && state == WbSiteState.Construction)
    {
      state = WbSiteState.Pre;
    }
    setState(state, additionalObjectPath, false);
  }

  public override void onStore()
  {
    addParameter("state", state);
    // An empty path is not stored, so onRestore leaves the field unchanged.
    if (additionalObjectPath != string.Empty)
    {
      addParameter("additionalObjectPath", additionalObjectPath);
    }
    addParameter("finalColorRoof", finalColorRoof);
    addParameter("finalColorWalls", finalColorWalls);
    addParameter("isBuilderMission", isBuilderMission);
  }
}
