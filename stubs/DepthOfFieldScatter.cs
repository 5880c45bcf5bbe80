// Stand-in for the depth of field image effect of Unity's Standard Assets (no Unity here): it holds
// the transform to focus on; the effect itself is the renderer's and does nothing here.
using UnityEngine;

public class DepthOfFieldScatter : MonoBehaviour
{
	public Transform focalTransform;
}
