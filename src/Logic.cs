/*
 * Runs the game clock and room lighting. Awake sets the static instance, starts the clock at noon
 * and records the scene's day colours. Update advances the static time, moves the eyelids and
 * darkness overlay, fades the use prompt, and steps a four-phase light cycle: 0 blends night to
 * day, 1 is day, 2 blends day to night, and 3 is night. Other scripts read time, timeSpeed and
 * currentLightSituation.
 */
using UnityEngine;

public class Logic : MonoBehaviour {
  public static Logic inst;

  public Transform[] lids;

  public Renderer use;
  public Renderer darkness;


  public Light shadowLight;
  public Light shadowLightEnd;
  public Light[] roomLights;
  public Material[] roomMaterials;
  /// <summary>
  /// There is one name per roomMaterials entry at the same index; nightColorMaterials is paired the
  /// same way, and nightColorLights with roomLights.
  /// </summary>
  public string[] roomMaterialColorNames;
  public Color[] nightColorLights;
  public Color[] nightColorMaterials;
  public Color nightColorAmbientLight;
  /// <summary>
  /// Indexes 0 to 3 bound the phases: the blend to day runs from [0] to [1], day lasts to [2], the
  /// blend to night runs to [3], and night wraps past midnight back to [0].
  /// </summary>
  public float[] startTimesInHours;
	
  public static float allTime;
  public static float time;
  public static float timeSpeed;
  public static int currentLightSituation;
  public static bool closedEyes;

  /// <summary>
  /// This is game seconds per real second at timeSpeed 1, so a 24 h day takes 86400 / 600 = 144 s.
  /// </summary>
  public float clockSpeed = 600;
	
  Color[] dayColorLights;
  Color[] dayColorMaterials;
  Color dayColorAmbientLight;

  Quaternion shadowLightStartRot;
  float shadowLightStartIntensity;

  float closingEyes;
  /// <summary>
  /// Drops 0.25 per second, so the lids stay shut for 1.2 s and then open over the next 4 s.
  /// </summary>
  float openingEyes = 1.3f;

  void Awake() {
    inst = this;
    allTime = time = 12 * 3600;
    timeSpeed = 1;
    currentLightSituation = 1;
    closedEyes = false;

    dayColorLights = new Color[roomLights.Length];
    for (int i = 0; i < roomLights.Length; ++i) {
      dayColorLights[i] = roomLights[i].color;
    }

    dayColorMaterials = new Color[roomMaterials.Length];
    for (int i = 0; i < roomMaterials.Length; ++i) {
      dayColorMaterials[i] = roomMaterials[i].GetColor(roomMaterialColorNames[i]);
    }

    dayColorAmbientLight = RenderSettings.ambientLight;

    shadowLightStartRot = shadowLight.transform.rotation;
    shadowLightStartIntensity = shadowLight.intensity;
  }

  /// <summary>
  /// SetColor edits these materials in place, so each of these hooks writes back the colours
  /// captured in Awake.
  /// </summary>
  void OnDestroy() {
    for (int i = 0; i < roomMaterials.Length; ++i) {
      roomMaterials[i].SetColor(roomMaterialColorNames[i], dayColorMaterials[i]);
    }
  }

  void OnApplicationQuit() {
    for (int i = 0; i < roomMaterials.Length; ++i) {
      roomMaterials[i].SetColor(roomMaterialColorNames[i], dayColorMaterials[i]);
    }
  }

  void OnDisable() {
    for (int i = 0; i < roomMaterials.Length; ++i) {
      roomMaterials[i].SetColor(roomMaterialColorNames[i], dayColorMaterials[i]);
    }
  }

  bool started = false;

  void Update() {
    // The clock stays at noon until a key is first held.
    if (Input.anyKey)
      started = true;
    if (openingEyes > 0) {
      openingEyes -= (Time.deltaTime * 0.25f);

      var lidPos = lids[0].localPosition;
      // Factor 0 puts the lids at y = ±5 with the darkness opaque, and factor 1 at ±7.5 with it
      // clear; all three branches use this mapping.
      lidPos.y = 5 + Mathf.Clamp01(1 - openingEyes) * 2.5f;
      lids[0].localPosition = lidPos;

      lidPos = lids[1].localPosition;
      lidPos.y = -5 - Mathf.Clamp01(1 - openingEyes) * 2.5f;
      lids[1].localPosition = lidPos;

      var color = darkness.material.color;
      color.a = Mathf.Clamp01(openingEyes);
      darkness.material.color = color;
    }
    else if (Rat.dying > 0) {
      timeSpeed = 0.75f;
      var lidPos = lids[0].localPosition;
      lidPos.y = 5 + Mathf.Clamp01(1 - Rat.dying) * 2.5f;
      lids[0].localPosition = lidPos;

      lidPos = lids[1].localPosition;
      lidPos.y = -5 - Mathf.Clamp01(1 - Rat.dying) * 2.5f;
      lids[1].localPosition = lidPos;

      var color = darkness.material.color;
      color.a = Mathf.Clamp01(Rat.dying);
      darkness.material.color = color;
    }
    else {
      // Rises 0.5 per second while closedEyes and falls 0.7 otherwise; times 3, it shuts the lids
      // after 2/3 s of closed eyes.
      closingEyes = Mathf.Clamp01(closingEyes + Time.deltaTime * (closedEyes ? 0.5f : -0.7f));
      if (Rat.currentTrigger == null) {
        // With no current trigger, the speed is one more than Rat.currentlyUsing; with one, it
        // stays 1.
        timeSpeed = Rat.currentlyUsing + 1;
      }
      else {
        timeSpeed = 1;
      }

      var lidPos = lids[0].localPosition;
      lidPos.y = 5 + Mathf.Clamp01(1 - closingEyes * 3) * 2.5f;
      lids[0].localPosition = lidPos;

      lidPos = lids[1].localPosition;
      lidPos.y = -5 - Mathf.Clamp01(1 - closingEyes * 3) * 2.5f;
      lids[1].localPosition = lidPos;

      var color = darkness.material.color;
      color.a = Mathf.Clamp01(closingEyes * 3);
      darkness.material.color = color;
    }

    {
      var scale = use.transform.localScale;
      scale.x = scale.y * Screen.width / Screen.height;
      use.transform.localScale = scale;

      var color = use.material.color;
      // Fades in at 3 per second, capped at 0.9, only while a trigger is current, Rat.use is false
      // and dying is 0.
      if (!Rat.use && Rat.currentTrigger != null && Rat.dying == 0)
        color.a = Mathf.Clamp(color.a + Time.deltaTime * 3, 0, 0.9f);
      else
        color.a = Mathf.Clamp(color.a - Time.deltaTime * 3, 0, 0.9f);
      use.material.color = color;
    }

    if (started)
      allTime += Time.deltaTime * timeSpeed * clockSpeed;
    // allTime keeps growing; time wraps it into one day, 0 to 86400 s.
    time = Mathf.Repeat(allTime, 86400);

    float timeInHours = time / 3600;

    // The phase blocks are separate ifs in order, so a switch made in one block runs the next
    // phase's block in the same frame.
    if (currentLightSituation == 0) {
      float progress = (timeInHours - startTimesInHours[0]) / (startTimesInHours[1] - startTimesInHours[0]);
      for (int i = 0; i < roomLights.Length; ++i) {
        roomLights[i].color = Color.Lerp(nightColorLights[i], dayColorLights[i], progress);
      }
      for (int i = 0; i < roomMaterials.Length; ++i) {
        roomMaterials[i].SetColor(
          roomMaterialColorNames[i], Color.Lerp(nightColorMaterials[i], dayColorMaterials[i], progress)
        );
      }

      RenderSettings.ambientLight = Color.Lerp(nightColorAmbientLight, dayColorAmbientLight, progress);

      if (timeInHours > startTimesInHours[1])
        currentLightSituation = 1;

      // The shadow light's rotation is slerped across the whole span from [0] to [3], carrying on
      // through phases 0, 1 and 2.
      progress = (timeInHours - startTimesInHours[0]) / (startTimesInHours[3] - startTimesInHours[0]);
      shadowLight.transform.rotation = Quaternion.Slerp(shadowLightStartRot, shadowLightEnd.transform.rotation, progress);
    }

    if (currentLightSituation == 1) {
      for (int i = 0; i < roomLights.Length; ++i) {
        roomLights[i].color = dayColorLights[i];
      }
      for (int i = 0; i < roomMaterials.Length; ++i) {
        roomMaterials[i].SetColor(roomMaterialColorNames[i], dayColorMaterials[i]);
      }
      
      RenderSettings.ambientLight = dayColorAmbientLight;

      if (timeInHours > startTimesInHours[2])
        currentLightSituation = 2;

      float progress = (timeInHours - startTimesInHours[0]) / (startTimesInHours[3] - startTimesInHours[0]);
      shadowLight.transform.rotation = Quaternion.Slerp(shadowLightStartRot, shadowLightEnd.transform.rotation, progress);
    }

    if (currentLightSituation == 2) {
      // Goes from 1 at [2] down to 0 at [3], fading colours to night and the shadow light's
      // intensity to 0.
      float progress = 1 - (timeInHours - startTimesInHours[2]) / (startTimesInHours[3] - startTimesInHours[2]);
      for (int i = 0; i < roomLights.Length; ++i) {
        roomLights[i].color = Color.Lerp(nightColorLights[i], dayColorLights[i], progress);
      }
      for (int i = 0; i < roomMaterials.Length; ++i) {
        roomMaterials[i].SetColor(
          roomMaterialColorNames[i], Color.Lerp(nightColorMaterials[i], dayColorMaterials[i], progress)
        );
      }

      RenderSettings.ambientLight = Color.Lerp(nightColorAmbientLight, dayColorAmbientLight, progress);

      if (timeInHours > startTimesInHours[3])
        currentLightSituation = 3;

      shadowLight.intensity = Mathf.Lerp(0, shadowLightStartIntensity, progress);

      progress = (timeInHours - startTimesInHours[0]) / (startTimesInHours[3] - startTimesInHours[0]);
      shadowLight.transform.rotation = Quaternion.Slerp(shadowLightStartRot, shadowLightEnd.transform.rotation, progress);
    }

    if (currentLightSituation == 3) {
      for (int i = 0; i < roomLights.Length; ++i) {
        roomLights[i].color = nightColorLights[i];
      }
      for (int i = 0; i < roomMaterials.Length; ++i) {
        roomMaterials[i].SetColor(
          roomMaterialColorNames[i], nightColorMaterials[i]
        );
      }

      RenderSettings.ambientLight = nightColorAmbientLight;

      // Leaving night needs the hour to be inside the span from [0] to [3], which happens once the
      // clock wraps midnight and passes [0].
      if (timeInHours < startTimesInHours[3] && timeInHours > startTimesInHours[0])
        currentLightSituation = 0;

      // This is the fraction of night across midnight. With [0] = 6 and [3] = 20, 2 am gives
      // (2+24-20)%24 / ((6+24-20)%24) = 6/10 = 0.6, and the shadow intensity climbs back with it.
      float progress = (timeInHours + 24 - startTimesInHours[3]) % 24 / ((startTimesInHours[0] + 24 - startTimesInHours[3]) % 24);
      shadowLight.transform.rotation = shadowLightStartRot;
      shadowLight.intensity = Mathf.Lerp(0, shadowLightStartIntensity, progress);
    }
  }

}
