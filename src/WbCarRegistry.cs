/*
 * Process-wide singleton that records which cars sit on each road edge and crossing, and links
 * each car to the car ahead of it. Cars are appended to an edge's list as they enter, so the list
 * runs from the car furthest along to the newest. Registering and unregistering renumber positions
 * and put the front car on its next edge's crossing. It also screens spawn nodes against blocked
 * areas, player distance and occupied edges; setup must supply the network first.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WbCarRegistry {
  static WbRoadNetwork roadNetwork = null;
  private WbVehicleManager vehicleManager = null;

  private static WbCarRegistry instance = new WbCarRegistry();

  public static WbCarRegistry getInstance() {
    return instance;
  }

  /// <summary>
  /// Stores the network before anything else; a null network is logged and leaves the registry
  /// without one.
  /// </summary>
  public void setup(WbRoadNetwork network) {
    roadNetwork = network;

    if(roadNetwork == null) {
      Debug.Log("WbCarRegistry: Started without network");
      return;
    }

    List<WbRoadNetwork.Edge> edges = roadNetwork.getEdges();

    // For each edge, find the closest crossings
    for(int i = 0; i < edges.Count; i++) {
      WbRoadNetwork.Edge edge = edges[i];
      List<WbRoadNetwork.Edge> involved = new List<WbRoadNetwork.Edge>();

      for(int j = 0; j < edges.Count; j++) {
        if(edge != edges[j]) {
          if(edges[j].connectsNode(edge.getOrigin()) || edges[j].connectsNode(edge.getTarget())) {
            involved.Add(edges[j]);
          }
        }
      }

      // Add the itself
      involved.Add(edge);

      foreach(WbRoadNetwork.Edge currentEdge in involved) {
        // Find the crossing edges for this edge
        var crossEdges = roadNetwork.getCrossingEdges(currentEdge);

        for(int x=0;x<crossEdges.Count;x++) {
          WbRoadNetwork.Edge crossEdge = crossEdges[x];
        }
      }
    }
  }

  /// <summary>
  /// carsOnEdge is in entry order, so index carCount - 2 is the car that entered just before this
  /// one. A car alone on its edge follows the newest car on its next edge, and that distance is
  /// measured across the edge boundary.
  /// </summary>
  public void checkCar(WbCarController car, WbRoadNetwork.Edge edge) {
    if(edge.carCount > 1) {
      car.proximityObserver.carInFrontOfMe = edge.carsOnEdge[edge.carCount - 2];
      car.proximityObserver.carInFrontOfMe.proximityObserver.carBehindMe = car;

      car.proximityObserver.carOnCurrentEdge = true;
    } else {
      // If I'm alone, check if there is a car on the next edge
      if(car.nextEdge.carCount > 0) {
        // Because the other car entered right before us
        car.proximityObserver.carInFrontOfMe = car.nextEdge.carsOnEdge[car.nextEdge.carCount - 1];
        car.proximityObserver.carInFrontOfMe.proximityObserver.carBehindMe = car;

        car.proximityObserver.carOnCurrentEdge = false;
      } else {
        car.proximityObserver.carInFrontOfMe = null;
        car.proximityObserver.carOnCurrentEdge = false;
      }
    }
  }

  public void registerCarOnEdge(WbCarController car, WbRoadNetwork.Edge edge) {
    edge.carsOnEdge.Add (car);
    edge.carCount++;

    checkCar(car, edge);

    // Renumbers positions after the append. Index 0 is the earliest entry, and it registers on its
    // next edge's crossing unless it already holds that crossing ID.
    for(int i=0;i<edge.carCount;i++) {
      edge.carsOnEdge[i].proximityObserver.positionIndex = i;

      // The closest car is not in here
      if(i == 0 && edge.carsOnEdge[i].nextEdge.onCrossing != 0 && edge.carsOnEdge[i].nextEdge.onCrossing != edge.carsOnEdge[i].currentCrossingID) {
        registerCarOnCrossing(edge.carsOnEdge[i], edge.carsOnEdge[i].nextEdge);
      }
    }
  }

  public void unregisterCarOnEdge(WbCarController car, WbRoadNetwork.Edge edge) {
    if(edge.carsOnEdge.Contains(car)) {
      edge.carsOnEdge.Remove (car);
      edge.carCount--;

      // A follower still on this edge now measures the gap across the edge boundary. A follower
      // whose next edge is this one, or that is on neither edge, loses the link.
      if(car.proximityObserver.carBehindMe != null) {
        if(car.proximityObserver.carBehindMe.currentEdge == edge) {
          car.proximityObserver.carBehindMe.proximityObserver.carOnCurrentEdge = false;
        }
        if(car.proximityObserver.carBehindMe.nextEdge == edge || (car.proximityObserver.carBehindMe.nextEdge != edge && car.proximityObserver.carBehindMe.currentEdge != edge)) {
          car.proximityObserver.carBehindMe.proximityObserver.carInFrontOfMe = null;
          car.proximityObserver.carBehindMe = null;
        }
      }

      // Crossing ID 0 means no crossing; when both IDs are zero, the call below does nothing
      // because unregisterCarOnCrossing checks the ID.
      if(edge.onCrossing == car.currentCrossingID) {
        unregisterCarOnCrossing(car, edge);
      }

      // The new front car takes over the crossing registration for its next edge.
      for(int i=0;i<edge.carCount;i++) {
        edge.carsOnEdge[i].proximityObserver.positionIndex = i;

        if(i == 0 && edge.carsOnEdge[i].nextEdge.onCrossing != 0 && edge.carsOnEdge[i].nextEdge.onCrossing != edge.carsOnEdge[i].currentCrossingID) {
          registerCarOnCrossing(edge.carsOnEdge[i], edge.carsOnEdge[i].nextEdge);
        }
      }
    }
  }

  public void registerCarOnCrossing(WbCarController car, WbRoadNetwork.Edge edge) {
    if(edge.onCrossing != 0) {
      car.currentCrossingID = edge.onCrossing;
      roadNetwork.crossings[edge.onCrossing].registerCar(car);
    }
  }

  public void unregisterCarOnCrossing(WbCarController car, WbRoadNetwork.Edge edge) {
    if(edge.onCrossing != 0) {
      car.currentCrossingID = 0;
      roadNetwork.crossings[edge.onCrossing].unregisterCar(car);
    }
  }

  public bool nodeIsInBlockedArea(WbRoadNetwork.Node node) {
    for(int i = 0; i < roadNetwork.blockedAreas.Count; i++) {
      if(roadNetwork.blockedAreas[i].bounds.Contains(node.getPosition())) {
        return true;
      }
    }

    return false;
  }

  bool playerIsTooClose(WbRoadNetwork.Node node) {
    if(vehicleManager == null) {
      vehicleManager = WbVehicleManager.instance;
    }
    if(vehicleManager != null && vehicleManager.currentVehicle != null) {
      return Vector3.Distance(node.getPosition(), vehicleManager.currentVehicle.transform.position) < roadNetwork.minSpawningPlayerDistance;
    }
    return false;
  }

  public WbRoadNetwork.Node getValidStartPosition() {
    WbRoadNetwork.Node node = null;
    int iteractions = 0;

    // Tries up to 25 random nodes outside blocked areas and beyond minSpawningPlayerDistance from
    // the player's vehicle. A node with any occupied or crossing adjacent edge returns null
    // instead of trying again.
    while(node == null && iteractions < 25) {
      node = roadNetwork.getNodes()[UnityEngine.Random.Range(0, roadNetwork.getNodeCount() - 1)];

      if(nodeIsInBlockedArea(node) || playerIsTooClose(node)) {
        node = null;
      }

      ++iteractions;
    }

    if(node != null) {
      foreach(WbRoadNetwork.Edge edge in roadNetwork.getAdjacentEdges(node)) {
        if(edge.carsOnEdge.Count > 0 || edge.onCrossing != 0) {
          return null;
        }
      }
    }

    return node;
  }
}
