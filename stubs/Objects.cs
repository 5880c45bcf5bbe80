// Stand-in for the Unity engine (no Unity here): objects, components, the transform hierarchy and
// MonoBehaviour's coroutines, as src/ and the start call them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// False for null and for a destroyed object, as Unity's objects test.
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

		public static Object Instantiate(Object original)
		{
			return Instantiate(original, ((GameObject)original).transform.position, ((GameObject)original).transform.rotation);
		}

		/// <summary>
		/// Only a GameObject can be copied here, and only its own components. Its children are left
		/// out, and fields are copied as they stand, unlike Unity, which clones the whole
		/// hierarchy.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.layer = source.layer;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.transform.localScale = source.transform.localScale;
			List<Component> added = new List<Component>();
			foreach(Component c in source.components)
			{
				if(c is Transform)
				{
					continue;
				}
				Component copy = clone.Add((Component)Activator.CreateInstance(c.GetType()));
				for(Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				{
					foreach(FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					{
						f.SetValue(copy, f.GetValue(c));
					}
				}
				added.Add(copy);
			}
			Engine.Awake(added);
			return clone;
		}

		// Carried out at the end of the frame.
		public static void Destroy(Object obj)
		{
			// Only a GameObject is accepted here, since anything else fails the cast; Unity's
			// Destroy also takes a component.
			Engine.doomed.Add((GameObject)obj);
		}
	}

	public class GameObject : Object
	{
		public int layer;
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = Add(new Transform());
			Engine.objects.Add(this);
		}

		internal T Add<T>(T c) where T : Component
		{
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public void SetActive(bool value)
		{
			// This only sets the flag and sends no OnEnable or OnDisable, unlike Unity's
			// SetActive.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = Add(new T());
			Engine.Awake(new List<Component> { c });
			return c;
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

		public AudioSource audio => GetComponent<AudioSource>();
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool started;

		public Transform transform => gameObject.transform;
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
		public Renderer renderer => gameObject.GetComponent<Renderer>();
		public Collider collider => gameObject.GetComponent<Collider>();

		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

		/// <summary>
		/// Inactive children are searched too, unlike Unity's GetComponentsInChildren(), which
		/// skips them by default.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : class
		{
			List<T> found = gameObject.components.OfType<T>().ToList();
			foreach(Transform child in transform.children)
			{
				found.AddRange(child.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// Setting the parent keeps the world pose.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if(parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if(value != null)
				{
					value.children.Add(this);
					s = Vector3.Scale(s, new Vector3(1 / value.lossyScale.x, 1 / value.lossyScale.y, 1 / value.lossyScale.z));
				}
				position = p;
				rotation = r;
				localScale = s;
			}
		}

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}

		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;
		public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

		public Transform GetChild(int index) => children[index];
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		internal Vector3 TransformPoint(Vector3 p)
		{
			p = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if(parentTransform != null)
			{
				p = parentTransform.InverseTransformPoint(p);
			}
			return Vector3.Scale(Quaternion.Inverse(localRotation) * (p - localPosition), new Vector3(1 / localScale.x, 1 / localScale.y, 1 / localScale.z));
		}

		// Unity 4's old overload: turns the object in place about a world axis, by radians.
		public void RotateAround(Vector3 axis, float radians)
		{
			rotation = Quaternion.AngleAxis(radians * Mathf.Rad2Deg, axis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float degrees)
		{
			Quaternion q = Quaternion.AngleAxis(degrees, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 target) => LookAt(target, Vector3.up);

		public void LookAt(Vector3 target, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(target - position, worldUp);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, null, routine);
		public void StartCoroutine(string methodName) => Engine.Run(this, methodName, (IEnumerator)Engine.Send(this, methodName));
		public void StartCoroutine(string methodName, object value) => Engine.Run(this, methodName, (IEnumerator)Engine.Send(this, methodName, value));

		public void StopCoroutine(string methodName)
		{
			foreach(Engine.Coroutine c in Engine.coroutines)
			{
				if(c.owner == this && c.name == methodName)
				{
					c.done = true;
				}
			}
		}
	}
}
