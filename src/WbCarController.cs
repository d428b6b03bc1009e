/*
 * Drives one NPC car along the road network graph, picking each next edge at random among outgoing
 * edges whose target lies outside blocked areas. It keeps a one-edge lookahead: currentEdge runs
 * from lastNode to nextNode, and nextEdge runs from nextNode to afterNextNode. Update sets
 * colliders and the movement mode by camera distance, then calls checkNodes, which either moves
 * the car or shifts the lookahead. move advances edgeProgress, lets the proximity observer or the
 * edge speed limits set currentSpeed, and hands back to checkNodes once the edge is passed.
 * setStartNode must be called before the first Update.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WbCarController : MonoBehaviour {
  private WbRoadNetwork.Node lastNode = null;
  private WbRoadNetwork.Node nextNode = null;
  private WbRoadNetwork.Node afterNextNode = null;

  public float maxSpeed = 4f;
  public float currentSpeed = 1f;

  /// <summary>
  /// Distance travelled along currentEdge in world units; it can exceed the edge length, and the
  /// excess carries into the next edge.
  /// </summary>
  public float edgeProgress = 0;
  public float currentEdgeRestLength = 0;
  private WbRoadNetwork.Edge oldEdge = null;
  public WbRoadNetwork.Edge currentEdge = null;

  public WbRoadNetwork.Edge nextEdge = null;

  BezierMover mover = null;

  private WbVehicleManager vehicleManager = null;

  public WbCarProximityObserver proximityObserver = null;
  public WbNpcCarComponent npcComponent = null;

  private WbCarRegistry registry = null;

  public WbCarSpawner spawner = null;

  public WbRoadNetwork roadNetwork = null;
  private float distanceToPlayer = 0f;

  private Transform cam = null;

  public float currentMaxSpeed = 4f;

  public float lookAtDistance = 0.2f;

  public float advancement = 0f;

  public int currentCrossingID;

  private Transform cachedTransform = null;

  private float cachedLerpStart = 0f;

  /// <summary>
  /// Identifies which adjustSpeedTo easing is running, so start values are cached only on its first
  /// call; 0 means none.
  /// </summary>
  private float cachedSpeedID = 0f;
  public float cachedSpeed = 0f;

  /// <summary>
  /// Starts true and changes only while a player vehicle exists; when true the car moves in
  /// straight lines and keeps its rotation.
  /// </summary>
  private bool approximateMovement = true;

	public void Start () {
    cachedTransform = transform;

	  registry = WbCarRegistry.getInstance();

    vehicleManager = WbVehicleManager.instance;

    cam = WbCameraManager.instance.activeCamera.transform;
	}

  public void setStartNode(WbRoadNetwork.Node node) {
    lastNode = node;
  }

  /// <summary>
  /// Runs every frame. With the full lookahead it only moves the car; with afterNextNode cleared it
  /// promotes nextEdge to current and picks a new nextEdge; with no current edge it picks the first
  /// two edges. Any dead end removes the car.
  /// </summary>
  public void checkNodes() {
    if(lastNode == null) {
      removeCar();
      return;
    }

    if(nextNode != null && currentEdge != null) {
      if(afterNextNode != null && nextEdge != null) {
        move(Time.deltaTime);
      } else {
        var edge = getRandomOutgoingEdgeForNode(nextNode);

        if(edge != null) {
          // Reached from move after the car passed its edge, so lastNode and nextNode already hold
          // the new edge's ends. The overshoot carries over: a length-10 edge left at progress
          // 10.4 starts the new edge at 0.4.
          oldEdge = currentEdge;
          // When I go to the next edge, the progress should be set BEFORE this edge
          edgeProgress = edgeProgress - currentEdge.length;
          // Move to the next edge
          currentEdge = nextEdge;
          // Add an edge after the next one
          nextEdge = edge;
          advancement = edgeProgress / currentEdge.length;
          currentEdgeRestLength = currentEdge.length - edgeProgress;
          afterNextNode = nextEdge.targetNode;
          // Now unregister this car on the old edge, so it can be added to the new one
          registry.unregisterCarOnEdge(this, oldEdge);

          // Register the car on the new edge
          registry.registerCarOnEdge(this, currentEdge);

          // Refresh the maxSpeed
          currentMaxSpeed = Mathf.Min(currentEdge.maxSpeed, maxSpeed);

          // Build the positions for the new edge
          if(mover == null) {
            mover = new BezierMover(lastNode.position, currentEdge.bezierOrigin, currentEdge.bezierTarget, nextNode.position);
          } else {
            mover.reset(lastNode.position, currentEdge.bezierOrigin, currentEdge.bezierTarget, nextNode.position);
          }
        } else {
          removeCar();
          return;
        }
      }
    }
    else {
      // Beginning of the path, first link
      var edge = getRandomOutgoingEdgeForNode(lastNode);

      // The validation should protect from this case, but just in case something else happens...
      if(edge != null) {
        currentEdge = edge;
        nextNode = currentEdge.targetNode;

        WbRoadNetwork.Edge nextStepsEdge = getRandomOutgoingEdgeForNode(nextNode);

        if(nextStepsEdge != null) {
          nextEdge = nextStepsEdge;
          afterNextNode = nextEdge.targetNode;
          registry.registerCarOnEdge(this, currentEdge);

          // Refresh the maxSpeed
          currentMaxSpeed = Mathf.Min(currentEdge.maxSpeed, maxSpeed);

          // Build the positions for the new edge
          if(mover == null) {
            mover = new BezierMover(lastNode.position, currentEdge.bezierOrigin, currentEdge.bezierTarget, nextNode.position);
          } else {
            mover.reset(lastNode.position, currentEdge.bezierOrigin, currentEdge.bezierTarget, nextNode.position);
          }
        } else {
          removeCar();
        }
      } else {
        removeCar();
      }
    }
  }

  public void Update() {
    if(vehicleManager.currentVehicle != null) {
      distanceToPlayer = (cachedTransform.position - cam.position).magnitude;

      // Beyond 50 units from the camera, the car's collider and trigger are switched off and any
      // pending player hit is dropped.
      if(distanceToPlayer > 50f) {
        npcComponent.coll.enabled = false;
        npcComponent.trig.enabled = false;
        if(proximityObserver.hasHitPlayer) {
          proximityObserver.hasHitPlayer = false;
        }
      } else {
        npcComponent.coll.enabled = true;
        npcComponent.trig.enabled = true;
      }

      if(distanceToPlayer > roadNetwork.movementApproximationRadiusDefault) {
        approximateMovement = true;
      } else {
        approximateMovement = false;
      }
    }

    checkNodes();
  }

  /// <summary>
  /// Distance is speed times frame time; progress, rest length and advancement are updated before
  /// the observer runs, so it measures gaps from this frame's positions.
  /// </summary>
  public void move(float timeDelta) {
    float distance = timeDelta * currentSpeed;

    edgeProgress += distance;
    currentEdgeRestLength = currentEdge.length - edgeProgress;

    // Calculate the advancement relative to the current edge
    advancement = edgeProgress / currentEdge.length;

    proximityObserver.checkProximity();

    // Applies only when the observer left speed alone. If the next edge is slower, the car eases
    // toward that limit by the edge end; otherwise it steps toward the current edge's limit. Gaps
    // of 0.05 or less count as matched.
    if(!proximityObserver.proximitySpeedControl) {
      if(nextEdge.maxSpeed < currentEdge.maxSpeed) {
        if(Mathf.Abs(nextEdge.maxSpeed - currentSpeed) > 0.05f) {
          if(nextEdge.maxSpeed < currentSpeed) {
            // Easing runs from the progress cached on the first call to the edge length. For
            // example, from progress 2 on a length-10 edge at speed 4 toward 2, progress 6 gives
            // 0.5 squared, so speed 3.5.
            adjustSpeedTo(nextEdge.maxSpeed, edgeProgress, currentEdge.length, edgeProgress, 1);
          } else if(nextEdge.maxSpeed > currentSpeed) {
            adjustSpeed(roadNetwork.positiveCarSpeedAdjustment);
          } else {
            // Nothing to do, they are equal
            cachedSpeedID = 0;
          }
        }
      } else if(nextEdge.maxSpeed >= currentEdge.maxSpeed) {
        if(Mathf.Abs(currentEdge.maxSpeed - currentSpeed) > 0.05f) {
          if(currentEdge.maxSpeed < currentSpeed) {
            adjustSpeed(roadNetwork.negativeCarSpeedAdjustment);
          } else if(currentEdge.maxSpeed > currentSpeed) {
            adjustSpeed(roadNetwork.positiveCarSpeedAdjustment);
          } else {
            // Nothing to do, they are equal
            cachedSpeedID = 0;
          }
        }
      }
    }

    // A stopped car neither changes edge nor updates its transform this frame.
    if(currentSpeed == 0) {
      return;
    }

    // If the advancement exceded the limit, stop looking for next edge
    // Notes are the next ones already since it was validated before getting to the edge
    if(advancement > 1) {
      lastNode = nextNode;
      nextNode = afterNextNode;
      afterNextNode = null;
      // Reinitializes the move funcion
      mover = null;

      cachedSpeed = currentSpeed;

      // checkNodes now sees afterNextNode null and promotes nextEdge, recomputing advancement on
      // the new edge before the position below uses it.
      checkNodes();
    }

    if(mover != null && !approximateMovement) {
      cachedTransform.position = mover.calculateBezierCurvePosition(advancement);
      // When the look-at point passes the edge end, it is taken on nextEdge's curve: length 10,
      // progress 9.9 and look-ahead 0.2 give parameter 0.1 / nextEdge.length.
      if(edgeProgress + lookAtDistance > currentEdge.length) {
        cachedTransform.LookAt(BezierTools.calculate(nextNode.position, nextEdge.bezierOrigin, nextEdge.bezierTarget, afterNextNode.position, (edgeProgress + lookAtDistance - currentEdge.length) / nextEdge.length), Vector3.up);
      } else {
        cachedTransform.LookAt(mover.calculateBezierCurvePosition((edgeProgress + lookAtDistance) / currentEdge.length), Vector3.up);
      }
    } else if(mover != null) {
      cachedTransform.position = currentEdge.originPos + (currentEdge.targetPos - currentEdge.originPos) * advancement;
    }
  }

  /// <summary>
  /// Tries as many random picks as there are edges, with repeats allowed, then scans in order.
  /// Returns null when every target lies in a blocked area or the node has no outgoing edges.
  /// </summary>
  private WbRoadNetwork.Edge getRandomOutgoingEdgeForNode(WbRoadNetwork.Node node) {
    List<WbRoadNetwork.Edge> nextOutgoingEdges = roadNetwork.getAdjacentEdges(node);

    int which = nextOutgoingEdges.Count;

    if(which > 0) {
      for(int i=0;i<which;i++) {
        int roll = UnityEngine.Random.Range(0, which);

        WbRoadNetwork.Edge edge = nextOutgoingEdges[roll];

        if(!WbCarRegistry.getInstance().nodeIsInBlockedArea(edge.targetNode)) {
          return edge;
        }
      }

      // The random is impossible to promote and we don't want to loose time in this calculation,
      // so just get anyone and use it
      for(int i=0;i<which;i++) {
        if(!WbCarRegistry.getInstance().nodeIsInBlockedArea(nextOutgoingEdges[i].targetNode)) {
          return nextOutgoingEdges[i];
        }
      }

      return null;
    } else {
      // Reinitializes the move funcion
      mover = null;
      return null;
    }
  }

  public void adjustSpeed(float delta) {
    if(delta > 0) {
      // Acceleration is damped only below speed 1. At speed 0 the factor is 2/3, so a delta of 0.3
      // becomes 0.03 + 0.667 × 0.27 ≈ 0.21.
      delta = Mathf.Lerp(0.03f, delta, (currentSpeed+2f)/3f);
    }

    currentSpeed = Mathf.Clamp(currentSpeed + delta, 0, currentMaxSpeed);
    cachedSpeed = currentSpeed;

    cachedSpeedID = 0;
  }

  /// <summary>
  /// Eases from the speed cached on the first call with this speedID toward the clamped target. It
  /// uses the squared fraction of lerp between the cached start and lerpTarget, which InverseLerp
  /// clamps to 0..1.
  /// </summary>
  public void adjustSpeedTo(float targetSpeed, float lerpStart, float lerpTarget, float lerp, int speedID) {
    // First hit, set the cache
    if(cachedSpeedID != speedID) {
      cachedSpeed = currentSpeed;

      cachedLerpStart = lerpStart;
      cachedSpeedID = speedID;
    }

    targetSpeed = Mathf.Clamp(targetSpeed, 0, currentMaxSpeed);

    float diff = Mathf.InverseLerp(cachedLerpStart, lerpTarget, lerp);

    currentSpeed = Mathf.Lerp(cachedSpeed, targetSpeed, diff*diff);
  }

  public void stopCar() {
    currentSpeed = 0f;
    cachedSpeed = 0f;
  }

  /// <summary>
  /// Clears neighbour links only when they point back at this car, takes the car off its current
  /// and next edges and their crossings, and destroys it. The spawner's reset passes false because
  /// it clears its own list.
  /// </summary>
  public void removeCar(bool deleteFromSpawner = true) {
    if(proximityObserver.carBehindMe != null && proximityObserver.carBehindMe.proximityObserver.carInFrontOfMe == this) {
      proximityObserver.carBehindMe.proximityObserver.carInFrontOfMe = null;
    }
    if(proximityObserver.carInFrontOfMe != null && proximityObserver.carInFrontOfMe.proximityObserver.carBehindMe == this) {
      proximityObserver.carInFrontOfMe.proximityObserver.carBehindMe = null;
    }

    if(currentEdge != null) {
      if(currentEdge.carsOnEdge.Contains(this)) {
        currentEdge.carsOnEdge.Remove(this);
        currentEdge.carCount--;
      }
      if(currentEdge.onCrossing != 0) {
        roadNetwork.crossings[currentEdge.onCrossing].unregisterCar(this);
      }
    }
    if(nextEdge != null) {
      if(nextEdge.carsOnEdge.Contains(this)) {
        nextEdge.carsOnEdge.Remove(this);
        nextEdge.carCount--;
      }
      if(nextEdge.onCrossing != 0) {
        roadNetwork.crossings[nextEdge.onCrossing].unregisterCar(this);
      }
    }

    if(deleteFromSpawner) {
      spawner.removeSpawnedCar(this);
    }

    Destroy(gameObject);
  }

  private class BezierMover {
    private Vector3 start;
    private Vector3 bezierA;
    private Vector3 bezierB;
    private Vector3 end;
    private float length;

    public BezierMover(Vector3 start, Vector3 bezierA, Vector3 bezierB, Vector3 end){
      this.start = start;
      this.bezierA = bezierA;
      this.bezierB = bezierB;
      this.end = end;
    }
    public void reset(Vector3 start, Vector3 bezierA, Vector3 bezierB, Vector3 end){
      this.start = start;
      this.bezierA = bezierA;
      this.bezierB = bezierB;
      this.end = end;
    }

    public Vector3 calculateBezierCurvePosition(float relativeDistance) {
      return BezierTools.calculate(start, bezierA, bezierB, end, relativeDistance);
    }
  }
}
