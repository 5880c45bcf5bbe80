/*
 * Activates each listed root, then turns every mesh under it that has no collider into a hidden
 * MeshCollider on the Cage layer.
 */
using UnityEngine;

public class Cage : MonoBehaviour {
  public Transform[] colliders;
	
  void Awake() {
    foreach (var t in colliders) {
      t.gameObject.SetActive(true);
      foreach (var r in t.GetComponentsInChildren<MeshRenderer>()) {
        if (r.gameObject.GetComponent<Collider>() == null) {
          r.enabled = false;
          r.gameObject.layer = LayerMask.NameToLayer("Cage");
          r.gameObject.AddComponent<MeshCollider>();
        }
      }
    }
  }
}
