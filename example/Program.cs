// The start: does the host's part. It builds the levels "_main" and "dead" in code as their scenes
// would hold them (art is blank: a material is a colour, a clip a length), plays them from keys read on
// standard input and prints what the player would see and hear. Each input line is a number of seconds
// and the names of the keys held for them, e.g. "2 UpArrow", "1.5 LeftAlt" or "3" for no key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static fields hold the objects the builders make, so Status can read them between input lines.
/// BuildMain sets all of them but end, which only BuildDead sets, and each load of a level replaces
/// them.
/// </summary>
public static class Program
{
	public static Logic logic;
	public static Rat rat;
	public static Clock clock;
	public static HelpText help;
	public static RatCamera ratCamera;
	public static Wobble head;
	public static Light sun;
	public static Light lamp;
	public static TriggerFood food;
	public static TriggerWheel wheel;
	public static End end;
	// A shared asset, as a material is: it outlives the levels.
	public static Material wall = Paint(new Color(0.9f, 0.85f, 0.7f));

	public static void Main()
	{
		// Status formats vectors and numbers with the current culture, so this keeps a dot as the
		// decimal sign on any machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		string line;
		while((line = Console.ReadLine()) != null)
		{
			// Blank lines are skipped, so Play always gets at least one word.
			if(line.Trim().Length > 0)
			{
				Console.WriteLine(Play(line));
			}
		}
		// Once input ends, this sends OnApplicationQuit to the components of whichever level is
		// still loaded.
		Engine.Quit();
	}

	public static void Start()
	{
		// The name is set before the first load, so it is in place when the level's components
		// wake.
		LayerMask.names[8] = "Cage";
		Engine.levels["_main"] = BuildMain;
		Engine.levels["dead"] = BuildDead;
		// Load runs the builder with Awake held back, then sends Awake to every component, so all
		// fields set in the builders are filled before any Awake reads them.
		Engine.Load("_main");
	}

	// Plays one input line and returns what it shows.
	public static string Play(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Key names must match KeyCode exactly, case included, or Enum.Parse throws. A line of
		// only seconds gives no keys.
		KeyCode[] keys = words.Skip(1).Select(w => (KeyCode)Enum.Parse(typeof(KeyCode), w)).ToArray();
		// Seconds become frames of 1/60 s, rounded: "1.5" gives 90 frames, "0.01" gives 1, and
		// "0.005" gives 0, so no frame runs but the status is still printed.
		for(int i = (int)Math.Round(float.Parse(words[0], CultureInfo.InvariantCulture) * 60); i > 0; i--)
		{
			// The same keys are held on every frame of a line, and Input compares each frame with
			// the one before. A button held across two lines in a row is therefore pressed down
			// only once.
			Engine.Frame(keys);
		}
		string status = Status();
		// Cleared after reading, so each printed line lists only the sounds started during its own
		// frames.
		Engine.sounds.Clear();
		return status;
	}

	static void BuildMain()
	{
		RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);

		// The cage's floor and a low step ahead of the rat, which Cage turns into colliders.
		GameObject cage = Make("cage", null, Vector3.zero);
		Transform roots = Make("cage colliders", cage.transform, Vector3.zero).transform;
		// The floor spans y -0.2 to 0 and x and z -5 to 5; Show returns the renderer, whose
		// transform is the floor object's.
		Show(Make("floor", roots, new Vector3(0, -0.1f, 0)), Color.white).transform.localScale = new Vector3(10, 0.2f, 10);
		// The step's top is at y 0.1, and it spans z 1.1 to 1.9, straight ahead of the rat.
		Show(Make("step", roots, new Vector3(0, 0.05f, 1.5f)), Color.white).transform.localScale = new Vector3(1.5f, 0.1f, 0.8f);
		cage.AddComponent<Cage>().colliders = new Transform[] { roots };

		// Half the capsule's 0.5 height below y 0.29 is y 0.04, just above the floor's top at y 0.
		GameObject ratObject = Make("rat", null, new Vector3(0, 0.29f, 0));
		CapsuleCollider capsule = ratObject.AddComponent<CapsuleCollider>();
		capsule.height = 0.5f;
		capsule.radius = 0.2f;
		ratObject.AddComponent<Rigidbody>().mass = 0.25f;
		rat = ratObject.AddComponent<Rat>();
		GameObject headObject = Make("head", ratObject.transform, new Vector3(0, 0.15f, 0.15f));
		head = headObject.AddComponent<Wobble>();
		head.speed = 10;
		head.amplitude = 0.02f;
		// The dummy sits under the head and the camera under the dummy, so the camera moves with
		// the head's wobble.
		rat.transCamDummy = Make("camera dummy", headObject.transform, Vector3.zero).transform;
		GameObject camera = Make("camera", rat.transCamDummy, Vector3.zero);
		rat.cam = camera.AddComponent<Camera>();
		ratCamera = camera.AddComponent<RatCamera>();
		camera.AddComponent<DepthOfFieldScatter>();
		rat.walkSoundClip = Prefab("step", 0.2f);
		rat.jumpLandClip = Prefab("landing", 0.3f);
		// Asset takes the prefab out of the level's objects, so it gets no messages and outlives a
		// reload. Its copies are named "dropping(Clone)", which Status counts.
		rat.shit = Engine.Asset(Show(new GameObject("dropping"), new Color(0.3f, 0.2f, 0.1f)).gameObject);

		logic = Make("logic", null, Vector3.zero).AddComponent<Logic>();
		logic.lids = new Transform[] { Make("upper lid", camera.transform, new Vector3(0, 5, 1)).transform, Make("lower lid", camera.transform, new Vector3(0, -5, 1)).transform };
		logic.darkness = Show(Make("darkness", camera.transform, new Vector3(0, 0, 0.5f)), Color.black);
		// Alpha 0, so the prompt starts unseen; Status prints this alpha.
		logic.use = Show(Make("use prompt", camera.transform, new Vector3(0, -0.2f, 0.5f)), new Color(1, 1, 1, 0));
		sun = Make("sun", null, new Vector3(0, 10, 0)).AddComponent<Light>();
		sun.transform.LookAt(new Vector3(5, 0, 0));
		logic.shadowLight = sun;
		// A second light, pointing the other way from the sun, handed to Logic as the end light.
		logic.shadowLightEnd = Make("sun at night", null, new Vector3(0, 10, 0)).AddComponent<Light>();
		logic.shadowLightEnd.transform.LookAt(new Vector3(-5, 0, 0));
		lamp = Make("room light", null, new Vector3(0, 3, 0)).AddComponent<Light>();
		lamp.color = new Color(1, 0.9f, 0.8f);
		logic.roomLights = new Light[] { lamp };
		// wall is made once for the whole program, not by the builder, so colour changes made on
		// it carry over when _main is loaded again.
		logic.roomMaterials = new Material[] { wall };
		logic.roomMaterialColorNames = new string[] { "_Color" };
		logic.nightColorLights = new Color[] { new Color(0.1f, 0.1f, 0.3f) };
		logic.nightColorMaterials = new Color[] { new Color(0.1f, 0.1f, 0.2f) };
		logic.nightColorAmbientLight = new Color(0.05f, 0.05f, 0.1f);
		logic.startTimesInHours = new float[] { 6, 8, 18, 20 };

		GameObject clockObject = Make("clock", null, new Vector3(0, 2, 6));
		clock = clockObject.AddComponent<Clock>();
		clock.big = Make("hour hand", clockObject.transform, Vector3.zero).transform;
		clock.small = Make("minute hand", clockObject.transform, Vector3.zero).transform;
		// A looping clip, so the clock's sound plays from Awake on.
		Sound(clockObject, 1, true);
		Sound(Make("room sounds", null, Vector3.zero), 4, false).gameObject.AddComponent<BackgroundSound>();
		help = Show(Make("help text", camera.transform, new Vector3(0, 0.2f, 0.5f)), Color.white).gameObject.AddComponent<HelpText>();

		// The zones, one a side of the rat's start and two in the corners ahead.
		food = Zone<TriggerFood>("bowl", new Vector3(4.2f, 0.3f, 0), 1.6f);
		Sound(food.gameObject, 0.3f, false);
		food.targets = new Transform[] { Target("bowl near side", new Vector3(3.6f, 0.4f, 0), food.transform.position), Target("bowl far side", new Vector3(4.8f, 0.4f, 0), food.transform.position) };
		TriggerWater water = Zone<TriggerWater>("bottle", new Vector3(-3.5f, 0.5f, 0), 1.2f);
		Sound(water.gameObject, 0.4f, false);
		water.target = Target("bottle spout", new Vector3(-3.9f, 0.4f, 0), new Vector3(-4.5f, 0.5f, 0));
		wheel = Zone<TriggerWheel>("wheel", new Vector3(0, 0.5f, -3.5f), 1.2f);
		Sound(wheel.gameObject, 2, true);
		wheel.wheel = Make("wheel drum", null, new Vector3(0, 0.6f, -4.4f)).transform;
		wheel.target1 = Target("wheel front", new Vector3(0, 0.4f, -3.9f), wheel.wheel.position);
		wheel.target2 = Target("wheel back", new Vector3(0, 0.4f, -4.9f), wheel.wheel.position);
		TriggerBed bed = Zone<TriggerBed>("bed", new Vector3(3.5f, 0.5f, 3.5f), 1.2f);
		Transform frame = Make("bed frame", null, new Vector3(3.5f, 0, 4.3f)).transform;
		bed.movementTarget = new Transform[] { Make("bed path 1", frame, new Vector3(0, 0.45f, -0.4f)).transform, Make("bed path 2", frame, new Vector3(0, 0.35f, 0)).transform, Make("bed path 3", frame, new Vector3(0, 0.25f, 0.3f)).transform };
		Sound(Zone<TriggerToilet>("toilet", new Vector3(-3.5f, 0.5f, 3.5f), 1.2f).gameObject, 2, true);
		// Only this zone's box is set as a trigger here; the other zones keep whatever the
		// BoxCollider starts with.
		Zone<ToiletClean>("cleaning", new Vector3(-3.5f, 0.5f, -3.5f), 1.2f).collider.isTrigger = true;
	}

	static void BuildDead()
	{
		end = Make("end", null, Vector3.zero).AddComponent<End>();
		end.texts = new EndText[3];
		for(int i = 0; i < end.texts.Length; i++)
		{
			end.texts[i] = Show(Make("end text " + (i + 1), null, Vector3.zero), Color.white).gameObject.AddComponent<EndText>();
			// The delays come out as 1, 4.5 and 8 seconds.
			end.texts[i].delay = 1 + 3.5f * i;
		}
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject go = new GameObject(name);
		// The parent setter keeps the world pose, so localPosition is set after it to place the
		// object relative to the parent.
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	static Material Paint(Color color)
	{
		// Each call makes a new material, so fading one renderer's alpha leaves the others alone.
		Material material = new Material();
		material.color = color;
		return material;
	}

	static MeshRenderer Show(GameObject go, Color color)
	{
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.material = Paint(color);
		return renderer;
	}

	// A looping sound plays from the start, as its scene would have it; the others wait to be played.
	static AudioSource Sound(GameObject go, float length, bool loop)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip { name = go.name, length = length };
		// Both flags follow loop: a looping sound starts on Awake, and a one-shot waits to be
		// played.
		source.loop = source.playOnAwake = loop;
		return source;
	}

	// A one-shot sound object that plays when it is made.
	static GameObject Prefab(string name, float length)
	{
		GameObject go = new GameObject(name);
		// This overrides the false that Sound set, so each copy of the prefab plays as soon as it
		// is made.
		Sound(go, length, false).playOnAwake = true;
		go.AddComponent<SoundPlay>();
		return Engine.Asset(go);
	}

	static T Zone<T>(string name, Vector3 position, float size) where T : Component, new()
	{
		GameObject go = Make(name, null, position);
		go.transform.localScale = Vector3.one * size;
		go.AddComponent<BoxCollider>();
		return go.AddComponent<T>();
	}

	// A view target at a world position, looking at what it is placed for.
	static Transform Target(string name, Vector3 position, Vector3 lookAt)
	{
		Transform t = Make(name, null, position).transform;
		t.LookAt(lookAt);
		return t;
	}

	static string Status()
	{
		// The first part is the level name. The dead level then adds only the end texts' alphas;
		// any other level adds the rat's state.
		List<string> parts = new List<string> { Engine.level };
		if(Engine.level == "dead")
		{
			parts.Add("texts " + string.Join(" ", end.texts.Select(t => t.renderer.material.color.a.ToString("F2"))));
		}
		else
		{
			Transform c = rat.cam.transform;
			// Turns gives the hour hand 0 to 11 steps; (t + 11) % 12 + 1 maps 0 to 12 and leaves 1
			// to 11 as they are.
			parts.Add(string.Format("clock {0}:{1:00}", (Turns(clock.big, 12) + 11) % 12 + 1, Turns(clock.small, 60)));
			parts.Add("light " + Logic.currentLightSituation);
			// The heading is atan2(x, z) of the forward in degrees, wrapped into 0 to 360: forward
			// +z gives 0, +x gives 90, and -x gives -90, which wraps to 270.
			parts.Add(string.Format("rat {0} heading {1:F0} {2}", rat.transform.position, Mathf.Repeat(Degrees(Math.Atan2(rat.transform.forward.x, rat.transform.forward.z)), 360), Rat.onFloor ? "on floor" : "in air"));
			parts.Add("trigger " + (Rat.currentTrigger ? Rat.currentTrigger.gameObject.name : "-"));
			// The pitch is the asin of the forward's y, positive when the camera looks up.
			parts.Add(string.Format("camera {0} pitch {1:F1} target {2}", c.position, Degrees(Math.Asin(c.forward.y)), ratCamera.target ? ratCamera.target.gameObject.name : "-"));
			parts.Add(string.Format("darkness {0:F2} use {1:F2} help {2:F2}", logic.darkness.material.color.a, logic.use.material.color.a, help.renderer.material.color.a));
			parts.Add("droppings " + Engine.objects.Count(go => go.name == "dropping(Clone)"));
			parts.Add("dying " + Rat.dying.ToString("F2"));
		}
		// Sounds are grouped by object name, with a repeat shown as a count, e.g. "step x3".
		IEnumerable<string> sounds = Engine.sounds.GroupBy(s => s.gameObject.name).Select(g => g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
		parts.Add("sounds " + (sounds.Any() ? string.Join(", ", sounds) : "-"));
		return string.Join(" | ", parts);
	}

	// The whole steps a clock hand has turned from twelve, of the given steps a turn.
	static int Turns(Transform hand, int steps)
	{
		// The hand's local up; a hand at rest points at twelve and gives 0.
		Vector3 d = hand.localRotation * Vector3.up;
		// atan2(-x, y) is taken over a full turn and wrapped to 0..1: a hand pointing along -x
		// gives 0.25, which is 3 of 12 steps. The % maps a fraction that rounds up to a full turn
		// back to 0, e.g. 0.995 × 60 = 59.7 rounds to 60, which becomes 0.
		return (int)Math.Round(Mathf.Repeat((float)Math.Atan2(-d.x, d.y) / (2 * Mathf.PI), 1) * steps) % steps;
	}

	static float Degrees(double radians) => (float)radians * Mathf.Rad2Deg;
}
