/// An enum representing the connection state of a GvrController or GvrHead object.
public enum GvrConnectionState {
  /// <summary>
  /// The values are explicit, so each state keeps its number even if the members are reordered.
  /// </summary>
  Disconnected = 0,
  Scanning = 1,
  Connecting = 2,
  Connected = 3,
  Error = 4,
};
