// Stand-in for the Unity engine (no Unity here): renderers, materials, lights, the camera and audio
// hold their values; nothing is drawn and no sound is output. Gizmos are the editor's drawing and do
// nothing here.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Color color
		{
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public Color GetColor(string propertyName)
		{
			Color c;
			colors.TryGetValue(propertyName, out c);
			return c;
		}

		public void SetColor(string propertyName, Color color)
		{
			colors[propertyName] = color;
		}
	}

	public class Light : Component
	{
		public Color color = Color.white;
		public float intensity = 1;
	}

	public class Camera : Component
	{
	}

	public static class RenderSettings
	{
		public static Color ambientLight;
	}

	public static class Gizmos
	{
		public static Color color;
		public static Matrix4x4 matrix;

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool playOnAwake = true;

		float playTime = float.NegativeInfinity;

		// Playing from Play until the clip's length over the pitch has passed, or for ever when looping.
		public bool isPlaying => Time.time < playTime + (loop ? float.PositiveInfinity : clip.length / pitch);

		public void Play()
		{
			playTime = Time.time;
			Engine.sounds.Add(this);
		}

		void Awake()
		{
			if(playOnAwake)
			{
				Play();
			}
		}
	}
}
