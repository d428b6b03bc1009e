/*
 * Spawns NPC cars on the road network after the gameStarted event. init picks a car cap for the
 * platform and sets up the car registry. Update then tries one spawn each time spawnfrequency
 * seconds have accumulated while fewer than maxCars exist. Each spawn builds a parent object
 * holding a random car prefab plus a controller and a proximity observer. Controllers remove
 * themselves from spawnedCars when removed, and reset clears every car along with all edge and
 * crossing bookkeeping.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WbCarSpawner : MonoBehaviour {
  public float spawnfrequency = 0.5f;

  private float deltaTime = 0f;

  public int maxCarsIPAD2 = 20;
  public int maxCarsIPAD3 = 40;
  public int maxCarsIPAD4 = 80;
  public int maxCarsIPHONE4 = 10;
  public int maxCarsIPHONE4S = 40;
  public int maxCarsIPHONE5 = 50;

  public int maxCarsAndroid = 20;
  public int maxCarsOthers = 80;
  public float minCarSpawnDistance = 15f;

  public List<GameObject> cars = null;

  [HideInInspector]
  public List<GameObject> spawnedCars = new List<GameObject>();

  public int maxCars = 0;

  // Every car is associated to a respective WbRoadNetwork.Node, it should know who it is. Maybe spawn is responsible for these pairs
  public WbRoadNetwork network = null;

  public static WbCarSpawner instance;

  private WbVehicleManager vehicleManager = null;

  private bool initialized = false;

  public void Awake() {
    instance = this;

    WbEventManager.subscribeEvent("gameStarted", init);
  }

  public void Update() {
    if(!initialized) {
      return;
    }

    deltaTime += Time.deltaTime;

    // A failed spawn keeps the timer, so the retry happens on the next frame rather than after
    // another interval.
    if(deltaTime > spawnfrequency && spawnedCars.Count < maxCars) {
      if(spawnCar()) {
        deltaTime = 0;
      }
    }
  }

  public void init(WbEventParameter p) {
    // Mobile platforms not listed here keep the current maxCars, which is 0 unless set in the
    // inspector, and that allows no spawns.
    if(WbSystemSettings.wbPlatform.isMobile) {
      if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPad2 || WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPadMini) {
        maxCars = maxCarsIPAD2;
      } else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPad3) {
        maxCars = maxCarsIPAD3;
      } else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPad4 || WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.Unknown) {
        maxCars = maxCarsIPAD4;
      } else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4) {
        maxCars = maxCarsIPHONE4;
      } else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone4S) {
        maxCars = maxCarsIPHONE4S;
      } else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.IPhone5) {
        maxCars = maxCarsIPHONE5;
      } else if(WbSystemSettings.wbPlatform.platformDetail == WbPlatformDetail.Android) {
        maxCars = maxCarsAndroid;
      }
    } else {
      maxCars = maxCarsOthers;
    }

    if(network != null) {
      WbCarRegistry.getInstance().setup(network);
    }

    if(vehicleManager == null) {
      vehicleManager = WbVehicleManager.instance;
    }

    initialized = true;
  }

  public void reset() {
    var registry = WbCarRegistry.getInstance();

    for(int i=0; i < spawnedCars.Count; i++) {
      var spawned = spawnedCars[i].GetComponent<WbCarController>();

      if(spawned != null) {
        spawned.removeCar(false);
        // Destroy waits for the frame's end; disabled, the car cannot register on an edge before.
        spawned.enabled = false;
      }
    }
    // Edge and crossing lists are then emptied outright, so the network starts with no cars
    // whatever the removals left.
    List<WbRoadNetwork.Edge> edges = WbRoadNetwork.instance.getEdges();

    for(int i = 0; i < edges.Count; i++) {
      WbRoadNetwork.Edge edge = edges[i];
      edge.carsOnEdge.Clear();
      edge.carCount = 0;
    }

    foreach(WbRoadNetwork.Crossing crossing in WbRoadNetwork.instance.crossings) {
      crossing.carsNextToCrossing.Clear();
    }

    spawnedCars.Clear();
  }

  private bool spawnCar() {
    WbRoadNetwork.Node start = WbCarRegistry.getInstance().getValidStartPosition();

    if(start == null) {
      return false;
    }

    GameObject car;

    // Rejects the node if any spawned car is within minCarSpawnDistance of it, 15 units by
    // default.
    foreach(GameObject spawnedCar in spawnedCars) {
      if(spawnedCar != null) {
        // Are we too close?
        Vector3 diffPos = start.position - spawnedCar.transform.position;

        if(diffPos.magnitude < minCarSpawnDistance) {
          return false;
        }
      }
    }

    // The controller moves and rotates this parent; the model child sits at its origin with a -90
    // degree yaw offset.
    GameObject npcCar = new GameObject();
    npcCar.transform.position = start.getPosition();
    car = instantiateRandomCar();
    car.transform.parent = npcCar.transform;
    car.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
    car.transform.localPosition = new Vector3(0f, 0f, 0f);

    npcCar.name = "NPCCar";
    WbCarController controller = npcCar.AddComponent<WbCarController>();
    WbCarProximityObserver observer = npcCar.AddComponent<WbCarProximityObserver>();

    // When the prefab has this component, its own max speed overrides the controller default of 4.
    var npcComponent = car.GetComponentInChildren<WbNpcCarComponent>();
    if(npcComponent != null) {
      controller.maxSpeed = npcComponent.maxSpeed;
      npcComponent.proximityObserver = observer;
    }

    controller.npcComponent = npcComponent;

    // The start node, spawner and network must be set here, before the controller's first Update
    // runs checkNodes.
    controller.setStartNode(start);
    controller.spawner = this;
    controller.roadNetwork = network;

    spawnedCars.Add(npcCar);

    npcCar.transform.parent = this.transform;

    return true;
  }

  private GameObject instantiateRandomCar() {
    // Random.Range with int bounds excludes the upper bound, so any prefab index can be drawn; the
    // list must be non-empty.
    int whichCar = UnityEngine.Random.Range(0, cars.Count);

    return (GameObject)Instantiate(cars[whichCar]);
  }
  /// <summary>
  /// Called from removeCar; reset passes false and clears the list itself instead.
  /// </summary>
  public void removeSpawnedCar(WbCarController controller) {
    spawnedCars.Remove(controller.gameObject);
  }
}
