/*
 * Fades this object's audio in at random moments spread over the daytime span of Logic's clock,
 * then waits through the night and draws a new schedule. Start draws the times and polls
 * Logic.time, and PlayAudioCR runs one fade-in.
 */
using UnityEngine;
using System.Collections;

public class BackgroundSound : MonoBehaviour {
  public int minTimes = 1;
  public int maxTimes = 5;

  public float minVolume = 0.8f;
  public float maxVolume = 1;

  IEnumerator Start() {
    bool firstDay = true;

    float dayTime = 3600 * (Logic.inst.startTimesInHours[3] - Logic.inst.startTimesInHours[0]);

    while (true) {
      // There is one more point than sounds, because the cumulative sum's last point lands exactly
      // on the span's end and is never played, so minTimes to maxTimes sounds fall inside.
      int times = Random.Range(minTimes, maxTimes + 1) + 1;

      float[] time = new float[times];

      float all = 0;

      for (int i = 0; i < times; ++i) {
        all += time[i] = Random.value;
      }

      for (int i = 0; i < times; ++i) {
        time[i] = time[i] * dayTime / all;
        if (i != 0)
          time[i] += time[i - 1];
      }

      for (int i = 0; i < times; ++i) {
        time[i] += 3600 * Logic.inst.startTimesInHours[0];
      }

      while (Logic.currentLightSituation == 3) {
        yield return null;
      }

      for (int index = 0; index < times - 1;) {
        if (Logic.time > time[index]) {
          // On the first day the clock starts at noon, so earlier points would all fire at once;
          // they are skipped.
          if (!firstDay || time[index] > 43200)
            StartCoroutine(PlayAudioCR());

          ++index;
        }
        yield return null;
      }

      firstDay = false;

      while (Logic.currentLightSituation != 3) {
        yield return null;
      }
    }
  }

  IEnumerator PlayAudioCR() {
    if (audio.isPlaying)
      yield break;
    
    audio.volume = 0;

    audio.Play();

    float fadeIn = 0;

    float target = Random.Range(minVolume, maxVolume);

    while (fadeIn < target) {
      fadeIn += Time.deltaTime * 0.75f;
      audio.volume = fadeIn;
      yield return null;
    }
  }
}
