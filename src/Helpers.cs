/*
 * Static helpers: gizmo axes for a transform, zero-padded score text, random or first element
 * picks, recursive layer setting, and interpolation curves chosen by enum. The nested noise class
 * works through static fields: noise sets the cell and offsets, then corner reads them and
 * advances A, so the four corner calls must run in their written order.
 */
using UnityEngine;
using System.Collections.Generic;

public class Helpers {
  /// <summary>
  /// Setting Gizmos.matrix to the transform's position and rotation at unit scale draws the sphere
  /// and the 1-unit rays in its frame; the matrix and colour stay changed afterwards.
  /// </summary>
  public static void DrawTransform(Transform form, Color c) {
    if (form == null)
      return;

    Gizmos.color = c;
    Gizmos.matrix = Matrix4x4.TRS(form.position, form.rotation, Vector3.one);
    Gizmos.DrawWireSphere(Vector3.zero, 0.06f);
    Gizmos.color = Color.green;
    Gizmos.DrawRay(Vector3.zero, Vector3.up);
    Gizmos.color = Color.blue;
    Gizmos.DrawRay(Vector3.zero, Vector3.forward);
    Gizmos.color = Color.red;
    Gizmos.DrawRay(Vector3.zero, Vector3.right);
  }

  /// <summary>
  /// Adds a 0 for each of 100000 down to 10 that exceeds the score, and for 1 only when the score
  /// is negative. For example, 42 gives 000042, 0 gives 000000, and 100000 or more gets no padding.
  /// </summary>
  public static string FormatScore(int score) {
    string result = string.Empty;

    for (int i = 100000; i > 0; i /= 10)
      result += (score < i && (i > 1 || score < 0)) ? "0" : string.Empty;
    return result + score;
  }

  /// <summary>
  /// Counts r down while walking the set and returns the r-th element in enumeration order; an
  /// empty set returns default.
  /// </summary>
  public static T GetRandomElement<T>(HashSet<T> hs) {
    int r = Random.Range(0, hs.Count);

    foreach (var a in hs) {
      if (r-- <= 0)
        return a;
    }
    return default(T);
  }

  /// <summary>
  /// An empty list makes the index 0, so the indexer throws.
  /// </summary>
  public static T GetRandomElement<T>(List<T> ls) {
    return ls[Random.Range(0, ls.Count)];
  }

  public static T GetFirstElement<T>(HashSet<T> hs) {
    foreach (var a in hs) {
      return a;
    }
    return default(T);
  }

  public static void SetLayer(Transform t, int layer) {
    for (int i = 0; i < t.childCount; i++) {
      Transform child = t.GetChild(i);
      SetLayer(child, layer);
    }
    t.gameObject.layer = layer;
  }

  public delegate float TransitionDelegate(float start, float end, float value);

  /// <summary>
  /// Unlisted values fall back to linear.
  /// </summary>
  public static TransitionDelegate GetTransitionMethod(TransitionType transitionType) {
    switch (transitionType) {
    case TransitionType.Linear:
      return TransitionLinear;
    case TransitionType.EaseInQuad:
      return TransitionEaseInQuad;
    case TransitionType.EaseOutQuad:
      return TransitionEaseOutQuad;
    case TransitionType.EaseInOutQuad:
      return TransitionEaseInOutQuad;
    }
    return TransitionLinear;
  }

  public static float TransitionLinear(float start, float end, float value) {
    return ((1 - value) * start + value * end);
  }

  public static float TransitionEaseInQuad(float start, float end, float value) {
    end -= start;
    return (end * value * value + start);
  }

  public static float TransitionEaseOutQuad(float start, float end, float value) {
    end -= start;
    return (-end * value * (value - 2) + start);
  }

  /// <summary>
  /// Doubling value gives each half a 0 to 1 range, quadratic in and then quadratic out. From 0 to
  /// 10, value 0.25 gives 1.25 and 0.75 gives 8.75.
  /// </summary>
  public static float TransitionEaseInOutQuad(float start, float end, float value) {
    value /= 0.50f;
    end -= start;
    if (value < 1) 
      return (end * 0.5f * value * value + start);
    value--;
    return (-end * 0.50f * (value * (value - 2) - 1) + start);
  }

  public class SimplexNoise {
    static int i, j, k;
    static float u, v, w;
    static int[] A = new int[3];
    static float onethird = 0.333333333f;
    static float onesixth = 0.166666667f;
    static int[] T = new int[]{0x15, 0x38, 0x32, 0x2c, 0x0d, 0x13, 0x07, 0x2a};
    static float s;

    /// <summary>
    /// Weights the slice at t by (T-t)/T and the slice at t-T by t/T, so t = 0 and t = T both give
    /// noise(x, y, 0) and the result repeats with period T.
    /// </summary>
    public static float noiseLoop(float x, float y, float t, float T) {
      return ((T - t) * noise(x, y, t) + t * noise(x, y, t - T)) / T;
    }

    public static float noise(float x, float y, float z) {
      s = (x + y + z) * onethird;
      i = fastfloor(x + s);
      j = fastfloor(y + s);
      k = fastfloor(z + s);
      s = (i + j + k) * onesixth;
      u = x - i + s;
      v = y - j + s;
      w = z - k + s;
      A [0] = A [1] = A [2] = 0;
      // hi is the axis with the largest offset and lo the one with the smallest; 3-hi-lo is the
      // remaining axis, since 0+1+2 = 3.
      int hi = u >= w ? u >= v ? 0 : 1 : v >= w ? 1 : 2;
      int lo = u < w ? u < v ? 0 : 1 : v < w ? 1 : 2;
      return corner(hi) + corner(3 - hi - lo) + corner(lo) + corner(0);
    }

    public static float normalizedNoise(float x, float y, float z) {
      return (noise(x, y, z) + 0.347f) * 1.4409f;
    }

    public static float normalized2Noise(float x, float y, float z) {
      return noise(x, y, z) * 2.881844f;
    }

    static int fastfloor(float n) {
      return n > 0 ? (int)n : (int)(n - 1);
    }

    static float corner(int a) {
      s = (A [0] + A [1] + A [2]) * onesixth;
      float x = u - A [0] + s, y = v - A [1] + s, z = w - A [2] + s;
      float t = 0.6f - x * x - y * y - z * z;
      int h = shuffle(i + A [0], j + A [1], k + A [2]);
      // A advances before the early return, so a corner outside the 0.6 falloff still moves the
      // walk on to the next corner.
      A [a]++;
      if (t < 0)
        return 0;
      int b5 = h >> 5 & 1, b4 = h >> 4 & 1, b3 = h >> 3 & 1, b2 = h >> 2 & 1, b1 = h & 3;
      float p = b1 == 1 ? x : b1 == 2 ? y : z, q = b1 == 1 ? y : b1 == 2 ? z : x, r = b1 == 1 ? z : b1 == 2 ? x : y;
      p = (b5 == b3 ? -p : p);
      q = (b5 == b4 ? -q : q);
      r = (b5 != (b4 ^ b3) ? -r : r);
      t *= t;
      return 8 * t * t * (p + (b1 == 0 ? q + r : b2 == 0 ? q : r));
    }

    static int shuffle(int i, int j, int k) {
      // Only bits 0 to 7 of each cell coordinate are read, so the corner hash repeats every 256
      // cells on each axis.
      return hashBit(i, j, k, 0) + hashBit(j, k, i, 1) + hashBit(k, i, j, 2) + hashBit(i, j, k, 3) + hashBit(j, k, i, 4) + hashBit(k, i, j, 5) + hashBit(i, j, k, 6) + hashBit(j, k, i, 7);
    }

    static int hashBit(int i, int j, int k, int B) {
      return T [bit(i, B) << 2 | bit(j, B) << 1 | bit(k, B)];
    }

    static int bit(int N, int B) {
      return N >> B & 1;
    }
  }
}
