/*
 * Evaluates cubic Bezier curves in expanded polynomial form, samples them at evenly spaced
 * parameter values, and adds up the chords between those samples to approximate the curve length.
 */
using UnityEngine;

public class BezierTools {
  static Vector3[] steps = new Vector3[30];

  public static float calculateLength(Vector3 start, Vector3 controlA, Vector3 controlB, Vector3 end, int stepCount) {
    Vector3[] steps = calculateSteps(start, controlA, controlB, end, stepCount);
    float length = 0;

    // Sums stepCount chords between consecutive samples, so more steps bring the total closer to
    // the true arc length from below.
    for(int i=1;i<=stepCount;i++) {
      length += (steps[i-1] - steps[i]).magnitude;
    }

    return length;
  }

  // Duplicated because it's faster
  public static Vector3[] calculateSteps(Vector3 start, Vector3 controlA, Vector3 controlB, Vector3 end, int stepCount) {
    // Reallocates only when the sample count changes, so callers must read the returned shared
    // array before the next call overwrites it.
    if(steps.Length != stepCount + 1) {
      steps = new Vector3[stepCount + 1];
    }

    for(int i=0;i<=stepCount;i++) {
      steps[i] = calculate(start, controlA, controlB, end, ((float)i)/stepCount);
    }

    return steps;
  }

  // Duplicated because it's faster
  public static Vector3[] calculateOTHERSteps(Vector3 start, Vector3 controlA, Vector3 controlB, Vector3 end, int stepCount) {
    Vector3[] steps = new Vector3[stepCount + 1];

    for(int i=0;i<=stepCount;i++) {
      steps[i] = calculate(start, controlA, controlB, end, ((float)i)/stepCount);
    }

    return steps;
  }

  /// <summary>
  /// At t=0 every term but start drops out, and at t=1 the coefficients sum to exactly end.
  /// </summary>
  public static Vector3 calculate(Vector3 start, Vector3 controlA, Vector3 controlB, Vector3 end, float t) {
    return
      (-start + 3f * controlA - 3f * controlB + end) * (t*t*t) +
      (3f * start - 6f * controlA + 3f * controlB) * (t*t) +
      (-3f * start + 3f * controlA) * (t) +
      start;
  }
}
