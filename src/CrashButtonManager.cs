/*
 * Spawns a global crash-button prefab once and keeps it drawn on top of whichever view is current.
 */
using UnityEngine;

public class CrashButtonManager : MonoBehaviour {
  private GameObject crashButtonGlobal;
  static string crashButtonGlobalPrefabPath = "Prefabs/LobbyView/crashButtonGlobal";

  void Start () {
      crashButtonGlobal = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>(crashButtonGlobalPrefabPath));
      crashButtonGlobal.transform.SetParent(Singleton<BingoPop>.Instance.viewStackController.CurrentView.GetCanvas().transform, false);
  }

  void Update() {
      // It is reparented every frame because the current view can change. Last sibling draws it
      // above that canvas's other children, and false keeps its local layout.
      crashButtonGlobal.transform.SetParent(Singleton<BingoPop>.Instance.viewStackController.CurrentView.GetCanvas().transform, false);
      crashButtonGlobal.transform.SetAsLastSibling();
  }
}
