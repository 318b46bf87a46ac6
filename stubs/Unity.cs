// Stand-in for the Unity 4 engine (namespace UnityEngine), which can't run here: only what src/ calls,
// plus what a host needs to build a scene and step it (marked "host"). Engine runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine {

public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }
	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 right { get { return new Vector3(1, 0, 0); } }
	/// <summary>
	/// Any index other than 0 or 1 gives z here; Unity throws for an index outside 0 to 2.
	/// </summary>
	public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
	public float sqrMagnitude { get { return x * x + y * y + z * z; } }
	public float magnitude { get { return MathF.Sqrt(sqrMagnitude); } }
	public void Normalize(){ float m = magnitude; this = m > 1e-5f ? this * (1 / m) : zero; }
	public static float Distance(Vector3 a, Vector3 b){ return (a - b).magnitude; }
	public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float d){ return new Vector3(a.x * d, a.y * d, a.z * d); }
	// Approximate, as Unity's
	public static bool operator ==(Vector3 a, Vector3 b){ return (a - b).sqrMagnitude < 9.99999944E-11f; }
	public static bool operator !=(Vector3 a, Vector3 b){ return !(a == b); }
	public override bool Equals(object o){ return o is Vector3 v && this == v; }
	/// <summary>
	/// Every vector hashes to 0 here, which keeps hashes equal under the approximate ==; Unity
	/// hashes the components.
	/// </summary>
	public override int GetHashCode(){ return 0; }
	/// <summary>
	/// Two decimals here, where Unity 4 prints one.
	/// </summary>
	public override string ToString(){ return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	public static implicit operator N.Vector3(Vector3 v){ return new N.Vector3(v.x, v.y, v.z); }
	public static implicit operator Vector3(N.Vector3 v){ return new Vector3(v.X, v.Y, v.Z); }
}

public static class Mathf {
	public static float MoveTowards(float current, float target, float maxDelta){
		if(Math.Abs(target - current) <= maxDelta)
			return target;
		return current + Math.Sign(target - current) * maxDelta;
	}
}

public static class Time {
	/// <summary>
	/// Fixed at 0.02 s, so 50 frames make a second; in Unity it is the measured length of the last
	/// frame.
	/// </summary>
	public static float deltaTime = 0.02f;
	public static float time;
}

public class Gyroscope {
	public bool enabled;
	public Vector3 rotationRateUnbiased;
}

public static class Input {
	// host: the axes by name, 0 when unset; anyKeyDown lasts one frame
	public static Dictionary<string, float> axes = new Dictionary<string, float>();
	public static Vector3 acceleration;
	public static Gyroscope gyro = new Gyroscope();
	public static bool anyKeyDown;
	/// <summary>
	/// An unknown name gives 0 here, where Unity throws for an axis that is not set up.
	/// </summary>
	public static float GetAxis(string axisName){ return axes.GetValueOrDefault(axisName); }
}

public enum RuntimePlatform { LinuxPlayer, Android }

public static class Application {
	public static RuntimePlatform platform;
	public static int loadedLevel { get; internal set; }
	// host: quitting was asked
	public static bool quitAsked;
	// Takes effect at the end of the frame
	public static void LoadLevel(int index){ Engine.levelToLoad = index; }
	public static void Quit(){ quitAsked = true; }
}

public static class SleepTimeout {
	public const int NeverSleep = -1;
}

public static class Screen {
	public static int sleepTimeout = -2;
}

public class Object {
	public virtual string name { get; set; }
	public static void Destroy(GameObject obj){ Engine.doomed.Add(obj); }
}

public sealed class GameObject : Object {
	internal List<Component> components = new List<Component>();
	public int layer;
	public bool activeSelf { get; private set; }
	// host
	public GameObject(string name){
		this.name = name;
		activeSelf = true;
		AddComponent<Transform>();
		Engine.objects.Add(this);
	}
	public Transform transform { get { return (Transform)components[0]; } }
	public Light light { get { return GetComponent<Light>(); } }
	/// <summary>
	/// Only a flag here: Unity also sends OnEnable or OnDisable, and Active checks no parent, so
	/// children of an inactive object stay active here.
	/// </summary>
	public void SetActive(bool value){ activeSelf = value; }
	public T AddComponent<T>() where T : Component, new() {
		T c = new T();
		c.go = this;
		components.Add(c);
		// Unity runs Awake during AddComponent; here new behaviours wait for the next
		// Engine.Frame, which sends Awake then Start to each, enabled or not, where Unity skips
		// Start on a disabled one.
		if(c is MonoBehaviour)
			Engine.added.Add(c as MonoBehaviour);
		return c;
	}
	public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
	public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }
	// The object itself first, then its children depth first, in the order they were parented
	public T[] GetComponentsInChildren<T>() where T : Component { return transform.Tree().SelectMany(t => t.GetComponents<T>()).ToArray(); }
	public static GameObject Find(string name){ return Engine.Active().FirstOrDefault(o => o.name == name); }
}

public class Component : Object {
	internal GameObject go;
	public GameObject gameObject { get { return go; } }
	public Transform transform { get { return go.transform; } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public override string name { get { return go.name; } set { go.name = value; } }
	public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
	public T[] GetComponents<T>() where T : Component { return go.GetComponents<T>(); }
	public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
}

public class Transform : Component {
	Transform parentTransform;
	List<Transform> children = new List<Transform>();
	public Vector3 localPosition;
	N.Quaternion localRotation = N.Quaternion.Identity;
	// host: the local position stays
	public Transform parent {
		get { return parentTransform; }
		// Unity's parent setter keeps the world position instead.
		set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
	}
	N.Quaternion rotation { get { return parent == null ? localRotation : parent.rotation * localRotation; } }
	public Vector3 position {
		get { return parent == null ? localPosition : parent.position + Turn(localPosition, parent.rotation); }
		set { localPosition = parent == null ? value : Turn(value - parent.position, N.Quaternion.Inverse(parent.rotation)); }
	}
	public Vector3 forward { get { return Turn(new Vector3(0, 0, 1), rotation); } }
	static Vector3 Turn(Vector3 v, N.Quaternion q){ return N.Vector3.Transform(v, q); }
	internal IEnumerable<Transform> Tree(){ return children.SelectMany(c => c.Tree()).Prepend(this); }
	public void Translate(Vector3 translation){ position += Turn(translation, rotation); }
	public void Translate(float x, float y, float z){ Translate(new Vector3(x, y, z)); }
	// Degrees about its own axes, z then x then y
	public void Rotate(Vector3 eulers){
		const float deg = MathF.PI / 180;
		localRotation *= N.Quaternion.CreateFromYawPitchRoll(eulers.y * deg, eulers.x * deg, eulers.z * deg);
	}
	public void Rotate(float x, float y, float z){ Rotate(new Vector3(x, y, z)); }
	public Vector3 InverseTransformDirection(Vector3 direction){ return Turn(direction, N.Quaternion.Inverse(rotation)); }
}

public class Behaviour : Component {
	public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour {
	public static void print(object message){ Console.WriteLine(message); }
}

public class Camera : Behaviour {}

public class Light : Behaviour {
	public float intensity;
}

public class AudioSource : Behaviour {
	public float volume = 1, spread;
	public bool loop;
	// host: the length of its clip in seconds
	public float clipLength = 1;
	internal float time;
	bool paused;
	public bool isPlaying { get; private set; }
	// A paused clip goes on where it stood
	public void Play(){
		if(!paused)
			time = 0;
		paused = false;
		isPlaying = true;
	}
	public void Pause(){
		paused |= isPlaying;
		isPlaying = false;
	}
	internal void Advance(){
		time += Time.deltaTime;
		if(time < clipLength)
			return;
		time = loop ? time % clipLength : 0;
		isPlaying = loop;
	}
}

public class Collider : Component {
	public bool isTrigger;
}

// host: a box centred on its object, not rotated
public class BoxCollider : Collider {
	public Vector3 size = new Vector3(1, 1, 1);
	Vector3 min { get { return transform.position - size * 0.5f; } }
	Vector3 max { get { return transform.position + size * 0.5f; } }
	internal Vector3 Nearest(Vector3 p){ return N.Vector3.Clamp(p, min, max); }
	internal bool Crosses(Vector3 a, Vector3 b){
		Vector3 lo = min, hi = max;
		float t0 = 0, t1 = 1;
		for(int i = 0; i < 3; i++){
			float d = b[i] - a[i], u = (lo[i] - a[i]) / d, v = (hi[i] - a[i]) / d;
			if(d == 0 && (a[i] < lo[i] || a[i] > hi[i]))
				return false;
			if(d != 0){
				t0 = Math.Max(t0, Math.Min(u, v));
				t1 = Math.Min(t1, Math.Max(u, v));
			}
		}
		return t0 <= t1;
	}
	// From its nearest point to p, in x and z
	internal Vector3 Away(Vector3 p){
		Vector3 d = p - Nearest(p);
		d.y = 0;
		return d;
	}
}

public enum CollisionFlags { None = 0, Sides = 1 }

public class ControllerColliderHit {
	public Vector3 point;
}

public class Collision {
	public Collider collider;
}

public class CharacterController : Collider {
	// host
	public float radius = 0.5f;
	public CollisionFlags collisionFlags;
	// Slides along the solid boxes it would come closer to than its radius
	public CollisionFlags Move(Vector3 motion){
		collisionFlags = CollisionFlags.None;
		if(motion == Vector3.zero)
			return collisionFlags;
		Vector3 p = transform.position + motion;
		foreach(BoxCollider box in Engine.Colliders().OfType<BoxCollider>().Where(b => !b.isTrigger)){
			Vector3 d = box.Away(p);
			if(d.magnitude >= radius)
				continue;
			collisionFlags = CollisionFlags.Sides;
			Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { point = box.Nearest(p) });
			p += d * (radius / d.magnitude - 1);
		}
		transform.position = p;
		return collisionFlags;
	}
}

public struct LayerMask {
	public int value;
	public static implicit operator LayerMask(int value){ return new LayerMask { value = value }; }
}

public static class Physics {
	public static bool Linecast(Vector3 start, Vector3 end, int layerMask){
		return Engine.Colliders().OfType<BoxCollider>().Any(b => (layerMask >> b.gameObject.layer & 1) == 1 && b.Crosses(start, end));
	}
}

// host: the scene and its frames
public static class Engine {
	public static List<GameObject> objects = new List<GameObject>();
	// Builds the scene of a level index
	public static Action<int> builder;
	internal static List<MonoBehaviour> added = new List<MonoBehaviour>();
	internal static List<GameObject> doomed = new List<GameObject>();
	internal static int? levelToLoad;
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

	public static void Open(int level){
		objects.Clear();
		added.Clear();
		Application.loadedLevel = level;
		builder(level);
	}

	internal static IEnumerable<GameObject> Active(){ return objects.Where(o => o.activeSelf); }
	internal static IEnumerable<Collider> Colliders(){ return Active().SelectMany(o => o.GetComponents<Collider>()); }

	public static void Frame(){
		List<MonoBehaviour> fresh = added.ToList();
		added.Clear();
		fresh.ForEach(b => Send(b, "Awake"));
		fresh.ForEach(b => Send(b, "Start"));
		Contacts();
		foreach(MonoBehaviour b in Active().SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
			if(b.enabled)
				Send(b, "Update");
		foreach(AudioSource a in objects.SelectMany(o => o.GetComponents<AudioSource>()).Where(a => a.isPlaying))
			a.Advance();
		foreach(GameObject g in doomed)
			g.transform.Tree().ToList().ForEach(t => objects.Remove(t.gameObject));
		doomed.Clear();
		if(levelToLoad is int level){
			levelToLoad = null;
			Open(level);
		}
		Time.time += Time.deltaTime;
		Input.anyKeyDown = false;
	}

	// Each controller's circle against each box, flat in x and z
	static void Contacts(){
		HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
		List<Collider> colliders = Colliders().ToList();
		foreach(CharacterController c in colliders.OfType<CharacterController>())
			foreach(BoxCollider box in colliders.OfType<BoxCollider>()){
				float m = box.Away(c.transform.position).magnitude;
				if(m < c.radius || !box.isTrigger && m <= c.radius + 0.01f){
					Touch(c, box, touching.Contains((c, box)) ? "Stay" : "Enter");
					now.Add((c, box));
				}
			}
		foreach((Collider c, Collider box) in touching.Except(now))
			Touch(c, box, "Exit");
		touching = now;
	}

	static void Touch(Collider c, Collider box, string phase){
		if(box.isTrigger){
			Send(c.gameObject, "OnTrigger" + phase, box);
			Send(box.gameObject, "OnTrigger" + phase, c);
		}
		else{
			// A CharacterController gets OnCollision messages here; in Unity a contact without a
			// rigidbody sends none, only OnControllerColliderHit during Move.
			Send(c.gameObject, "OnCollision" + phase, new Collision { collider = box });
			Send(box.gameObject, "OnCollision" + phase, new Collision { collider = c });
		}
	}

	internal static void Send(GameObject go, string message, object arg){
		foreach(MonoBehaviour b in go.GetComponents<MonoBehaviour>())
			Send(b, message, arg);
	}

	// Found by name, private ones too; an exception goes to the error stream and the frame goes on
	static void Send(MonoBehaviour b, string message, object arg = null){
		MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		try {
			m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
		}
		catch(TargetInvocationException e){
			Console.Error.WriteLine(e.InnerException);
		}
	}
}

}
