/*
 * Fades in at 0.5 per second once timer passes 0, which happens 3 s in, and otherwise fades out at
 * 0.8 per second. A non-F1 key hides it for 20 s, holding F1 shows it, and dying holds timer at
 * -10.
 */
using UnityEngine;

public class HelpText : MonoBehaviour {

  Color c;

  float timer = -3;

  void Awake() {
    c = renderer.material.color;
    c.a = 0;
    renderer.material.color = c;
  }

  void Update() {
    if (Rat.dying > 0) {
      timer = -10;
    }
    timer += Time.deltaTime;

    if (timer > 0) {
      c.a = Mathf.Clamp01(c.a + 0.5f * Time.deltaTime);
    }
    else {
      c.a = Mathf.Clamp01(c.a - 0.8f * Time.deltaTime);
    }
    renderer.material.color = c;

    if (Input.anyKey && !Input.GetKey(KeyCode.F1)) {
      timer = -20;
    }
    else if (Input.GetKey(KeyCode.F1)) {
      timer = 0;
    }
  }
}
