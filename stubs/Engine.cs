// Stand-in for the Unity engine (no Unity here): the frame loop, levels, messages, coroutines, time and
// input. Engine is the stand-in's own small API for the host; the rest are Unity's names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Coroutine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator routine;
			public float wakeTime;
			public int frame;
			public bool done;
		}

		// The builders of the levels, by name; a builder creates the objects and sets their fields.
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string level;
		public static List<GameObject> objects = new List<GameObject>();
		// The sources that started playing; the host reads and clears it.
		public static List<AudioSource> sounds = new List<AudioSource>();

		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<GameObject> doomed = new List<GameObject>();
		internal static string nextLevel;

		static bool loading;
		static int frames;
		static int steps;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static void Load(string name)
		{
			foreach(GameObject go in objects.ToArray())
			{
				Kill(go);
			}
			objects.Clear();
			coroutines.Clear();
			level = name;
			loading = true;
			levels[name]();
			loading = false;
			Awake(Components(false));
		}

		// A prefab: held outside the level, it gets no messages and outlives a level load.
		public static GameObject Asset(GameObject go)
		{
			objects.Remove(go);
			return go;
		}

		// One frame of 1/60 s with the given keys held.
		public static void Frame(params KeyCode[] keys)
		{
			Input.Hold(keys);
			frames++;
			foreach(Component c in Components(false))
			{
				if(!c.started)
				{
					c.started = true;
					IEnumerator routine = Send(c, "Start") as IEnumerator;
					if(routine != null)
					{
						Run((MonoBehaviour)c, null, routine);
					}
				}
			}
			while(6 * (steps + 1) <= 5 * frames)
			{
				steps++;
				Time.time = steps * 0.02f;
				Time.deltaTime = 0.02f;
				SendAll("FixedUpdate");
				Physics.Step();
			}
			Time.time = frames / 60.0f;
			Time.deltaTime = 1 / 60.0f;
			SendAll("Update");
			foreach(Coroutine co in coroutines.ToArray())
			{
				if(!co.done && co.owner && co.frame != frames && Time.time >= co.wakeTime)
				{
					Step(co);
				}
			}
			coroutines.RemoveAll(co => co.done || !co.owner);
			foreach(GameObject go in doomed)
			{
				Kill(go);
			}
			doomed.Clear();
			objects.RemoveAll(go => go.destroyed);
			if(nextLevel != null)
			{
				string name = nextLevel;
				nextLevel = null;
				Load(name);
			}
		}

		public static void Quit()
		{
			foreach(Component c in Components(false))
			{
				Send(c, "OnApplicationQuit");
			}
		}

		internal static List<Component> Components(bool started)
		{
			return objects.Where(go => go.activeSelf && !go.destroyed).SelectMany(go => go.components).Where(c => c.started || !started).ToList();
		}

		internal static void Awake(List<Component> added)
		{
			if(!loading)
			{
				foreach(Component c in added)
				{
					Send(c, "Awake");
				}
			}
		}

		static void SendAll(string message)
		{
			foreach(Component c in Components(true))
			{
				Send(c, message);
			}
		}

		static void Kill(GameObject go)
		{
			if(go.destroyed)
			{
				return;
			}
			go.destroyed = true;
			foreach(Component c in go.components)
			{
				Send(c, "OnDisable");
				Send(c, "OnDestroy");
				c.destroyed = true;
			}
			foreach(Transform child in go.transform.children)
			{
				Kill(child.gameObject);
			}
		}

		// Calls a message method found by name, private or declared on a base class.
		internal static object Send(Component c, string message, params object[] args)
		{
			string key = c.GetType().FullName + "." + message;
			MethodInfo m;
			if(!methods.TryGetValue(key, out m))
			{
				for(Type t = c.GetType(); t != null && m == null; t = t.BaseType)
				{
					m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				}
				methods[key] = m;
			}
			return m == null ? null : m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		// Runs the coroutine at once up to its first yield.
		internal static void Run(MonoBehaviour owner, string name, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, name = name, routine = routine };
			coroutines.Add(co);
			Step(co);
		}

		static void Step(Coroutine co)
		{
			co.frame = frames;
			if(!co.routine.MoveNext())
			{
				co.done = true;
				return;
			}
			WaitForSeconds wait = co.routine.Current as WaitForSeconds;
			co.wakeTime = wait == null ? 0 : Time.time + wait.seconds;
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
	}

	public static class Application
	{
		// Carried out at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.nextLevel = name;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode
	{
		F1,
		F12,
		LeftShift,
		RightShift,
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		LeftControl,
		LeftAlt,
	}

	// Fire1 is LeftControl and Fire2 LeftAlt, as Unity's default input settings have them.
	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> before = new HashSet<KeyCode>();

		internal static void Hold(KeyCode[] keys)
		{
			before = held;
			held = new HashSet<KeyCode>(keys);
		}

		public static bool anyKey => held.Count > 0;
		public static bool anyKeyDown => held.Any(k => !before.Contains(k));

		public static bool GetKey(KeyCode key) => held.Contains(key);

		public static float GetAxis(string axisName)
		{
			return axisName == "Horizontal" ? Key(KeyCode.RightArrow) - Key(KeyCode.LeftArrow) : Key(KeyCode.UpArrow) - Key(KeyCode.DownArrow);
		}

		public static bool GetButton(string buttonName) => held.Contains(Button(buttonName));
		public static bool GetButtonDown(string buttonName) => held.Contains(Button(buttonName)) && !before.Contains(Button(buttonName));
		public static bool GetButtonUp(string buttonName) => !held.Contains(Button(buttonName)) && before.Contains(Button(buttonName));

		static float Key(KeyCode key) => held.Contains(key) ? 1 : 0;
		static KeyCode Button(string buttonName) => buttonName == "Fire1" ? KeyCode.LeftControl : KeyCode.LeftAlt;
	}
}
