using UnityEngine;

/// <summary>
/// Per car speed control from the car ahead, crossings and player hits. When it sets
/// proximitySpeedControl, the controller skips its speed limit logic for that frame.
/// </summary>
public class WbCarProximityObserver : MonoBehaviour {
  public bool iamTheClosestCarToCrossing = true;
  public bool crossingEdgesOnCrossing = false;
  public bool doINeedToWait = false;
  public bool ignoreCrossing = false;

  public int iteration = 0;

  public bool hasHitPlayer = false;

  private float lastDistanceToCar = 0f;

  public bool proximitySpeedControl = false;

  public int positionIndex = 0;

  public bool carOnCurrentEdge = false;

  public WbCarController carInFrontOfMe;
  public WbCarController carBehindMe;

  public WbCarController carController = null;

  WbCarRegistry registry = null;
  WbRoadNetwork roadNetwork = null;

  public void Start() {
    carController = this.gameObject.GetComponent<WbCarController>();
    carController.proximityObserver = this;
    roadNetwork = carController.roadNetwork;

    registry = WbCarRegistry.getInstance();
  }

  // The car always checks the car in front of them in the edge
  // If the distance is < than the radius, we get the other car speed and move
  public void checkProximity() {
    // Reset every frame; each rule below sets it again if it controls the speed.
    proximitySpeedControl = false;

    if(hasHitPlayer) {
      proximitySpeedControl = true;
      if(iteration == 0) {
        carController.cachedSpeed = carController.currentSpeed;
        iteration = 1;
      }
    }

    // After a player hit, speed eases to zero over 10 frames on a squared curve, and all other
    // checks are skipped until then.
    if(iteration != 0 && iteration < 10) {
      carController.currentSpeed = Mathf.Lerp(carController.cachedSpeed, 0f, (iteration / 10f)*(iteration / 10f));
      iteration++;

      if(iteration == 10) {
        iteration = 0;
        carController.cachedSpeed = 0f;
      }

      return;
    }

    ignoreCrossing = false;

    float carDistance = Mathf.Infinity;

    if(carInFrontOfMe != null) {
      if(carOnCurrentEdge) {
        // On the same edge the gap is the difference in progress. Otherwise the car ahead is on
        // the next edge, so the gap is its progress plus our remaining length.
        carDistance = carInFrontOfMe.edgeProgress - carController.edgeProgress;
      } else {
        carDistance = carInFrontOfMe.edgeProgress + carController.currentEdgeRestLength;
      }

      // The speed bands apply only while the gap is not growing. The comparison uses last frame's
      // gap.
      if(lastDistanceToCar >= carDistance) {
        // Hard stop, will set the value and start reducing further (weird, but works)
        if(lastDistanceToCar < roadNetwork.carStoppingDistance) {
          carController.currentSpeed = carInFrontOfMe.currentSpeed;
          carController.cachedSpeed = carController.currentSpeed;

          // Disable processing
          proximitySpeedControl = true;
          ignoreCrossing = true;
        } else if(lastDistanceToCar < roadNetwork.carStoppingDistance + 1f) {
          // Speed IDs 7 and 2 keep the two bands' ramps from sharing a cached start.
          carController.adjustSpeedTo(carInFrontOfMe.currentSpeed, roadNetwork.carStoppingDistance + 1f, roadNetwork.carStoppingDistance, lastDistanceToCar, 7);
          // Disable processing
          proximitySpeedControl = true;
          ignoreCrossing = true;
        } else if(lastDistanceToCar < roadNetwork.carPufferDistance) {
          carController.adjustSpeedTo(carInFrontOfMe.currentSpeed, roadNetwork.carPufferDistance, roadNetwork.carStoppingDistance, lastDistanceToCar, 2);

          // Disable processing
          proximitySpeedControl = true;
          ignoreCrossing = true;
        }
      } else {
        if(lastDistanceToCar < roadNetwork.carStoppingDistance + 1f) {
          carController.cachedSpeed = carController.currentSpeed;

          proximitySpeedControl = true;
        }
      }

      lastDistanceToCar = carDistance;
    } else {
      lastDistanceToCar = 0;
    }

    if(ignoreCrossing) {
      return;
    }

    // If I'm on a crossing edge and not the closest one to the crossing, or I'm not the closest one and the car from my ahead is on a crossing
    // Also if I'm inside one crossing and the next edge is totally filled and it's the crossing giving the shorthage
    if((crossingEdgesOnCrossing && !iamTheClosestCarToCrossing) || doINeedToWait) {
      // Two approaches, for near cars:
      // goes fast until a distance
      // softly approaches the car
      if(carController.currentEdgeRestLength < 10 && carController.currentEdgeRestLength > 1) {
        carController.adjustSpeedTo(3.5f, carController.currentEdge.length - 10, carController.currentEdge.length - 1, carController.edgeProgress, 3);

        proximitySpeedControl = true;
      } else if(carController.currentEdgeRestLength < 1 && carController.currentEdgeRestLength > 0.1f) {
        // From now it will restrain to the max of 0.2f, that's why margins would be good
        carController.adjustSpeedTo(0.2f, carController.currentEdge.length - 1f, carController.currentEdge.length - 0.1f, carController.edgeProgress, 4);

        proximitySpeedControl = true;
      } else if(carController.currentEdgeRestLength < 0.1f) {
        // Hard stop, will set the value and start reducing further (weird, but works)
        carController.stopCar();

        // Disable processing
        proximitySpeedControl = true;
      }
    }
  }
}
