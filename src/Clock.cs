using UnityEngine;

public class Clock : MonoBehaviour {
  public Transform big;
  public Transform small;
	
  float o = 2 * Mathf.PI;

  void Update() {
    // a is the hour hand fraction, stepped to whole hours: 43200 s is 12 h, so 3 pm gives 3/12.
    float a = Mathf.Floor(12 * (Logic.time / 43200)) / 12;

    big.localRotation = Quaternion.FromToRotation(Vector3.up, Mathf.Cos(a * o) * Vector3.up - Mathf.Sin(a * o) * Vector3.right);

    // b is the minutes as a fraction of an hour, stepped to whole minutes. The 0.001 offset keeps
    // 0 from giving opposite vectors in FromToRotation.
    float b = 0.001f + Mathf.Floor(60 * Mathf.Repeat(Logic.time, 86400) / 3600) / 60;

    small.localRotation = Quaternion.FromToRotation(Vector3.up, Mathf.Cos(b * o) * Vector3.up - Mathf.Sin(b * o) * Vector3.right);

    // The ticking pitch follows timeSpeed, bounded so it stays audible.
    audio.pitch = Mathf.Clamp(Logic.timeSpeed, 0.75f, 1.5f);
  }
}
