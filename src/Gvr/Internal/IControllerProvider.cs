namespace Gvr.Internal {
  /// Common interface for controller data providers.
  internal interface IControllerProvider {

    void OnPause();

    void OnResume();

    void ReadState(ControllerState outState);
  }
}
