using UnityEngine;

/// Interface for objects that should have gaze events.
public interface IGvrGazeResponder {
  void OnGazeEnter();
  void OnGazeExit();
  void OnGazeTrigger();
}
