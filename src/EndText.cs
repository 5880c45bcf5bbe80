/*
 * Starts transparent, waits delay seconds, then fades in at 0.2 alpha per second (5 s to full).
 * ReduceAlpha stops the fade-in for good and lowers alpha.
 */
using UnityEngine;

public class EndText : MonoBehaviour {
  public float delay;

  Color c;

  bool done;

  void Awake() {
    c = renderer.material.color;
    c.a = 0;
    renderer.material.color = c;
  }

  void Update() {
    if (done)
      return;
    if (delay > 0) {
      delay -= Time.deltaTime;
      return;
    }
    c.a = Mathf.Clamp01(c.a + 5 * Time.deltaTime / 25);
    renderer.material.color = c;
    if (c.a >= 0.9999f)
      done = true;
  }

  public void ReduceAlpha(float a) {
    done = true;
    c.a -= a;
    renderer.material.color = c;
  }
}
