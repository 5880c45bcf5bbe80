using UnityEngine;

public class Clock : MonoBehaviour {
  public Transform big;
  public Transform small;
	
  float fullTurn = 2 * Mathf.PI;

  void Update() {
    // hourHand is the hour hand's turn, stepped to whole hours: 43200 s is 12 h, so 3 pm gives 3/12.
    float hourHand = Mathf.Floor(12 * (Logic.time / 43200)) / 12;

    big.localRotation = Quaternion.FromToRotation(Vector3.up, Mathf.Cos(hourHand * fullTurn) * Vector3.up - Mathf.Sin(hourHand * fullTurn) * Vector3.right);

    // minuteHand is the minutes as a fraction of an hour, stepped to whole minutes. The 0.001
    // offset keeps 0 from giving opposite vectors in FromToRotation.
    float minuteHand = 0.001f + Mathf.Floor(60 * Mathf.Repeat(Logic.time, 86400) / 3600) / 60;

    small.localRotation = Quaternion.FromToRotation(Vector3.up, Mathf.Cos(minuteHand * fullTurn) * Vector3.up - Mathf.Sin(minuteHand * fullTurn) * Vector3.right);

    // The ticking pitch follows timeSpeed, bounded so it stays audible.
    audio.pitch = Mathf.Clamp(Logic.timeSpeed, 0.75f, 1.5f);
  }
}
