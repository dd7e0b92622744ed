// Stand-in for the Unity engine, which can't run here: only the UnityEngine and UnityEngine.UI members
// that src/ and the example host call, and in Engine a plain player loop and scene for the host to drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// A frame: Start once before a script's first frame, FixedUpdate while time runs, Update, then the
	// coroutines and invokes due on scaled time. Only scripts on active objects run.
	public static class Engine
	{
		public const float FrameTime = 0.02f;
		public static Action<int> SceneBuilder;
		internal static List<GameObject> Scene = new List<GameObject>();
		internal static List<Routine> Routines = new List<Routine>();
		internal static int PendingLoad = -1;
		private static double now;

		public static void Frame()
		{
			foreach (MonoBehaviour script in Engine.Live().Where(s => !s.started))
			{
				script.started = true;
				Engine.Call(script, "Start");
			}
			Engine.now += Engine.FrameTime * Time.timeScale;
			if (Time.timeScale > 0f)
			{
				Engine.Live().ForEach(s => Engine.Call(s, "FixedUpdate"));
			}
			Engine.Live().ForEach(s => Engine.Call(s, "Update"));
			foreach (Routine routine in Engine.Routines.ToList())
			{
				// A routine whose object is inactive only waits here and resumes when the object
				// is shown again; Unity stops coroutines for good when their object is
				// deactivated.
				if (routine.due <= Engine.now + 1e-6 && routine.owner.gameObject.activeInHierarchy && Engine.Routines.Contains(routine))
				{
					Engine.Step(routine);
				}
			}
			Input.back = false;
			Engine.Flush();
		}

		// The scene load asked for in this frame, if any.
		public static bool Flush()
		{
			if (Engine.PendingLoad < 0)
			{
				return false;
			}
			Engine.Scene.Clear();
			Engine.Routines.Clear();
			Application.loadedLevel = Engine.PendingLoad;
			Engine.PendingLoad = -1;
			Engine.SceneBuilder(Application.loadedLevel);
			return true;
		}

		internal static void Step(Routine routine)
		{
			if (routine.body.MoveNext())
			{
				routine.due = Engine.now + ((routine.body.Current as WaitForSeconds)?.seconds ?? 0f);
			}
			else
			{
				Engine.Routines.Remove(routine);
			}
		}

		internal static void Call(object target, string name, object argument = null)
		{
			MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { argument });
		}

		private static List<MonoBehaviour> Live() => Engine.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
	}

	internal class Routine
	{
		public MonoBehaviour owner;
		public IEnumerator body;
		public double due;
		public bool invoke;
	}

	public class GameObject
	{
		public string name;
		public string tag;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			this.activeSelf = true;
			this.transform = this.AddComponent<Transform>();
			Engine.Scene.Add(this);
		}

		public bool activeSelf { get; private set; }
		public bool activeInHierarchy => this.activeSelf && (this.transform.parent == null || this.transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => this.activeSelf = value;
		public bool CompareTag(string tag) => this.tag == tag;
		public T GetComponent<T>() => this.components.OfType<T>().FirstOrDefault();

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T { gameObject = this };
			this.components.Add(component);
			return component;
		}

		public void SendMessage(string methodName, object value = null)
		{
			// A message that no script on the object handles is silently dropped here; Unity's
			// default SendMessage logs an error for it.
			this.components.OfType<MonoBehaviour>().ToList().ForEach(s => Engine.Call(s, methodName, value));
		}

		/// <summary>
		/// An unknown tag gives null here, whereas Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.Scene.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => this.gameObject.transform;
		public T GetComponent<T>() => this.gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		private List<Transform> children = new List<Transform>();
		public Vector3 position;
		public Quaternion rotation;

		public Transform parent
		{
			get => this.parentTransform;
			set
			{
				this.parentTransform = value;
				// Setting null throws here, and the old parent keeps the child in its list; in
				// Unity a null parent detaches the object.
				value.children.Add(this);
			}
		}

		public int childCount => this.children.Count;
		public Transform GetChild(int index) => this.children[index];
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => this.Run(routine, false);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => this.Run(this.Repeat(methodName, time, repeatRate), true);
		public void CancelInvoke() => Engine.Routines.RemoveAll(r => r.owner == this && r.invoke);

		private void Run(IEnumerator body, bool invoke)
		{
			Routine routine = new Routine { owner = this, body = body, invoke = invoke };
			Engine.Routines.Add(routine);
			Engine.Step(routine);
		}

		private IEnumerator Repeat(string methodName, float time, float repeatRate)
		{
			yield return new WaitForSeconds(time);
			while (true)
			{
				Engine.Call(this, methodName);
				yield return new WaitForSeconds(repeatRate);
			}
		}
	}

	public class Collider : Component
	{
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound: " + clip.name);
	}

	public class AudioClip
	{
		public string name;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
	}

	public struct Quaternion
	{
	}

	public struct Color
	{
		public float r, g, b, a;
		public static Color red => new Color { r = 1f, a = 1f };
	}

	public enum RuntimePlatform { Android }

	public enum KeyCode { Escape }

	public static class Application
	{
		/// <summary>
		/// Always Android here, whereas Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel(int index) => Engine.PendingLoad = index;
	}

	public static class Input
	{
		// The back key, pressed by the host for one frame.
		internal static bool back;
		public static bool GetKey(KeyCode key) => key == KeyCode.Escape && Input.back;
	}

	public static class Time
	{
		public static float timeScale = 1f;
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Kept in memory.
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue) => PlayerPrefs.ints.GetValueOrDefault(key, defaultValue);
		public static void SetInt(string key, int value) => PlayerPrefs.ints[key] = value;
	}

	public class HeaderAttribute : Attribute
	{
		public int order;
		public HeaderAttribute(string header) { }
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		private float fill = 1f;

		public float fillAmount { get => this.fill; set => this.fill = Math.Clamp(value, 0f, 1f); }
	}

	public class Slider : Component
	{
		public float value;
	}

	public class Text : Component
	{
		public string text;
		public Color color;
	}
}
