/*
 * Waits 30 s or until a key is pressed, then fades every EndText by 5/12 per second and loads
 * _main 2.5 s later.
 */
using UnityEngine;

public class End : MonoBehaviour {
  float timer = 0;

  public EndText[] texts;

  void Update() {
    if (timer < 30 && Input.anyKeyDown)
      timer = 30;
    timer += Time.deltaTime;
    if (timer > 30) {
      foreach (var t in texts) {
        t.ReduceAlpha(5.0f / 12 * Time.deltaTime);
      }
      if (timer > 32.5f) {
        Application.LoadLevel("_main");
      }
    }
  }
}
