// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI), which no registry serves: only the
// members that src/ calls, plus Host, which plays the engine's part for the example (the scene's
// objects, the frame loop, the touches). Nothing is rendered: 2D only, rotations turn about z.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's loop. Each frame: answers queued for it, Start of new behaviours, Update,
	/// coroutines, tweens, OnGUI, then the objects destroyed in the frame go; Time.time is the
	/// frame's start.
	/// </summary>
	public static class Host
	{
		public const float frame_time = 1f / 32;
		static List<GameObject> scene = new List<GameObject>();
		static List<Action> later = new List<Action>();
		static List<Routine> routines = new List<Routine>();
		internal static List<Object> doomed = new List<Object>();
		internal static Touch? touch;
		static int frame_count;

		class Routine { public MonoBehaviour owner; public IEnumerator steps; public float wake; public int frame; }

		public static IReadOnlyList<GameObject> objects { get { return scene; } }

		internal static void Add( GameObject obj ) { scene.Add( obj ); }

		/// <summary>Destroys the whole scene and sets time, touches and tweens back.</summary>
		public static void Reset()
		{
			foreach ( GameObject obj in scene.ToArray() )
				Kill( obj );
			scene.Clear(); later.Clear(); routines.Clear(); doomed.Clear();
			DG.Tweening.Tweener.running.Clear();
			Camera.main = null;
			touch = null;
			Time.time = 0; Time.timeScale = 1;
		}

		/// <summary>The first object of that name, an active one before any other.</summary>
		public static GameObject Find( string name )
		{
			return scene.Where( obj => obj.name == name ).OrderBy( obj => !obj.activeInHierarchy ).FirstOrDefault();
		}

		/// <summary>Runs the action at the start of the next frame.</summary>
		public static void Later( Action action ) { later.Add( action ); }

		/// <summary>The finger for the next frame, at a world point; it stays down as Stationary.</summary>
		public static void SetTouch( TouchPhase phase, Vector2 point )
		{
			touch = new Touch { phase = phase, position = Camera.main.WorldToScreenPoint( point ) };
		}

		public static void Frame()
		{
			Time.deltaTime = frame_time * Time.timeScale;
			List<Action> due = later;
			later = new List<Action>();
			foreach ( Action action in due )
				action();
			List<MonoBehaviour> live = Behaviours();
			foreach ( MonoBehaviour behaviour in live )
				if ( !behaviour.started && behaviour && behaviour.gameObject.activeInHierarchy )
				{
					behaviour.started = true;
					behaviour.Send( "Start" );
				}
			foreach ( MonoBehaviour behaviour in live )
				if ( behaviour.started && behaviour && behaviour.gameObject.activeInHierarchy )
					behaviour.Send( "Update" );
			foreach ( Routine routine in routines.ToArray() )
			{
				if ( !routine.owner || !routine.owner.gameObject.activeInHierarchy )
					routines.Remove( routine );
				else if ( routine.frame < frame_count && Time.time >= routine.wake )
				{
					routines.Remove( routine );
					Resume( routine );
				}
			}
			DG.Tweening.Tweener.Step( Time.deltaTime );
			GUI.drawn.Clear();
			foreach ( MonoBehaviour behaviour in Behaviours() )
				behaviour.Send( "OnGUI" );
			foreach ( Object obj in doomed.ToArray() )
				Kill( obj );
			doomed.Clear();
			Time.time += Time.deltaTime;
			frame_count++;
			if ( touch != null )
				touch = touch.Value.phase == TouchPhase.Ended || touch.Value.phase == TouchPhase.Canceled ? null : new Touch { phase = TouchPhase.Stationary, position = touch.Value.position };
		}

		static List<MonoBehaviour> Behaviours()
		{
			return scene.Where( obj => obj.activeInHierarchy ).SelectMany( obj => obj.GetComponents<MonoBehaviour>() ).ToList();
		}

		internal static void StartCoroutine( MonoBehaviour owner, IEnumerator steps )
		{
			Resume( new Routine { owner = owner, steps = steps } );
		}

		static void Resume( Routine routine )
		{
			if ( !routine.steps.MoveNext() )
				return;
			WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
			routine.wake = Time.time + ( wait == null ? 0 : wait.seconds );
			routine.frame = frame_count;
			routines.Add( routine );
		}

		internal static void Kill( Object obj )
		{
			if ( obj.destroyed )
				return;
			GameObject go = obj as GameObject;
			if ( go != null )
			{
				foreach ( Transform child in go.transform.children.ToArray() )
					Kill( child.gameObject );
				foreach ( MonoBehaviour behaviour in go.GetComponents<MonoBehaviour>() )
					behaviour.Send( "OnDisable" );
				go.transform.parent?.children.Remove( go.transform );
				scene.Remove( go );
			}
			obj.destroyed = true;
		}
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool Alive { get { return !destroyed; } }

		/// <summary>A destroyed or missing object is false.</summary>
		public static implicit operator bool( Object obj ) { return obj != null && obj.Alive; }

		/// <summary>
		/// No OnDestroy is sent here, and a destroyed component stays in its object's list. Unity
		/// sends OnDestroy and removes the component.
		/// </summary>
		public static void Destroy( Object obj ) { Host.doomed.Add( obj ); }

		/// <summary>
		/// Empty here; in Unity it keeps the object alive when another scene loads.
		/// </summary>
		public static void DontDestroyOnLoad( Object obj ) { }

		/// <summary>
		/// Clones a GameObject's whole hierarchy; references between its parts point at the clone's.
		/// </summary>
		public static Object Instantiate( Object original )
		{
			// Only a GameObject can be cloned here. Unity also accepts a component, clones that
			// component's whole object and returns the component's copy.
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject clone = Copy( (GameObject)original, copies );
			foreach ( Object copy in copies.Values )
				for ( Type type = copy.GetType(); type != null; type = type.BaseType )
					foreach ( FieldInfo field in type.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
						if ( field.GetValue( copy ) is Object part && copies.TryGetValue( part, out Object own ) )
							field.SetValue( copy, own );
			clone.transform.parent_transform = null;
			clone.name = original.name + "(Clone)";
			foreach ( Object copy in copies.Values )
				if ( copy is MonoBehaviour behaviour )
				{
					behaviour.started = false;
					behaviour.Send( "Awake" );
					behaviour.Send( "OnEnable" );
				}
			return clone;
		}

		static GameObject Copy( GameObject original, Dictionary<Object, Object> copies )
		{
			GameObject clone = (GameObject)original.MemberwiseClone();
			copies[original] = clone;
			clone.components = new List<Component>();
			foreach ( Component component in original.components )
			{
				Component copy = (Component)component.MemberwiseClone();
				copies[component] = copy;
				clone.components.Add( copy );
			}
			Host.Add( clone );
			Transform transform = (Transform)copies[original.transform];
			transform.children = new List<Transform>();
			foreach ( Transform child in original.transform.children )
			{
				Copy( child.gameObject, copies );
				transform.children.Add( (Transform)copies[child] );
			}
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		bool active = true;

		public GameObject( string name = "GameObject" )
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.Add( this );
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); } }
		/// <summary>
		/// Only sets the flag. Unity also sends OnEnable or OnDisable to the behaviours whose
		/// activity in the hierarchy this changes.
		/// </summary>
		public void SetActive( bool value ) { active = value; }

		/// <summary>Runs the new behaviour's Awake and OnEnable at once.</summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add( component );
			// The first camera added becomes main here, while Unity takes the first enabled camera
			// tagged MainCamera.
			if ( component is Camera camera && Camera.main == null )
				Camera.main = camera;
			if ( component is MonoBehaviour behaviour )
			{
				behaviour.Send( "Awake" );
				behaviour.Send( "OnEnable" );
			}
			return component;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal override bool Alive { get { return !destroyed && gameObject.Alive; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		public static void print( object message ) { Debug.Log( message ); }

		/// <summary>
		/// Returns nothing here, unlike Unity, which returns a Coroutine that can be stopped.
		/// </summary>
		public void StartCoroutine( IEnumerator routine ) { Host.StartCoroutine( this, routine ); }

		/// <summary>Calls the script's own method of that name, as the engine does by its messages.</summary>
		internal void Send( string message )
		{
			for ( Type type = GetType(); type != typeof( MonoBehaviour ); type = type.BaseType )
			{
				MethodInfo method = type.GetMethod( message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null );
				if ( method != null )
				{
					object result = method.Invoke( this, BindingFlags.DoNotWrapExceptions, null, null, null );
					if ( result is IEnumerator routine )
						StartCoroutine( routine );
					return;
				}
			}
		}
	}

	public class Transform : Component
	{
		internal Transform parent_transform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation;

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent
		{
			get { return parent_transform; }
			set
			{
				// Only the world position is kept; Unity keeps the world rotation and scale as
				// well.
				Vector3 world = position;
				parent_transform?.children.Remove( this );
				parent_transform = value;
				value?.children.Add( this );
				position = world;
			}
		}

		public Vector3 position
		{
			get { return parent_transform == null ? localPosition : parent_transform.TransformPoint( localPosition ); }
			set { localPosition = parent_transform == null ? value : parent_transform.InverseTransformPoint( value ); }
		}

		public Quaternion rotation
		{
			get { return parent_transform == null ? localRotation : Quaternion.Euler( parent_transform.rotation.eulerAngles + localRotation.eulerAngles ); }
			set { localRotation = parent_transform == null ? value : Quaternion.Euler( value.eulerAngles - parent_transform.rotation.eulerAngles ); }
		}

		public Vector3 TransformPoint( Vector3 point )
		{
			Vector3 scaled = new Vector3( point.x * localScale.x, point.y * localScale.y, point.z * localScale.z );
			Vector3 local = localPosition + Turn( scaled, localRotation.eulerAngles.z );
			return parent_transform == null ? local : parent_transform.TransformPoint( local );
		}

		public Vector3 InverseTransformPoint( Vector3 point )
		{
			Vector3 local = parent_transform == null ? point : parent_transform.InverseTransformPoint( point );
			Vector3 turned = Turn( local - localPosition, -localRotation.eulerAngles.z );
			return new Vector3( turned.x / localScale.x, turned.y / localScale.y, turned.z / localScale.z );
		}

		static Vector3 Turn( Vector3 v, float degrees )
		{
			double angle = degrees * Math.PI / 180;
			float cos = (float)Math.Cos( angle ), sin = (float)Math.Sin( angle );
			return new Vector3( v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z );
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2( float x, float y ) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(); } }
		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3( float x, float y, float z ) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float k ) { return new Vector3( a.x * k, a.y * k, a.z * k ); }
	}

	/// <summary>Holds the Euler angles alone; only z turns anything here.</summary>
	public struct Quaternion
	{
		/// <summary>
		/// Angles are kept exactly as set, even negative or over 360, whereas Unity's eulerAngles
		/// come back within 0 to 360.
		/// </summary>
		public Vector3 eulerAngles;
		public static Quaternion Euler( Vector3 euler ) { return new Quaternion { eulerAngles = euler }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect( float x, float y, float width, float height ) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int( LayerMask mask ) { return mask.value; }
		public static implicit operator LayerMask( int value ) { return new LayerMask { value = value }; }
	}

	public static class Time
	{
		public static float time, deltaTime, timeScale = 1;
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range( int min, int max ) { return random.Next( min, max ); }
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogWarning( object message ) { Console.WriteLine( "warning: " + message ); }
	}

	/// <summary>Kept in the file at path, written at each change.</summary>
	public static class PlayerPrefs
	{
		static string file;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		public static string path
		{
			get { return file; }
			set
			{
				file = value;
				values = File.Exists( value ) ? File.ReadAllLines( value ).Select( line => line.Split( '\t' ) ).ToDictionary( pair => pair[0], pair => pair[1] ) : new Dictionary<string, string>();
			}
		}

		public static bool HasKey( string key ) { return values.ContainsKey( key ); }
		public static int GetInt( string key ) { return HasKey( key ) ? int.Parse( values[key], CultureInfo.InvariantCulture ) : 0; }
		public static float GetFloat( string key ) { return HasKey( key ) ? float.Parse( values[key], CultureInfo.InvariantCulture ) : 0; }
		public static void SetInt( string key, int value ) { Set( key, value.ToString( CultureInfo.InvariantCulture ) ); }
		public static void SetFloat( string key, float value ) { Set( key, value.ToString( CultureInfo.InvariantCulture ) ); }

		static void Set( string key, string value )
		{
			values[key] = value;
			if ( file != null )
				File.WriteAllLines( file, values.Select( pair => pair.Key + "\t" + pair.Value ) );
		}
	}

	public enum RuntimePlatform { Android, IPhonePlayer, WP8Player }

	/// <summary>
	/// platform is fixed at Android whatever the machine, and OpenURL only prints the address.
	/// Unity reports the platform the game runs on and opens the address.
	/// </summary>
	public static class Application
	{
		/// <summary>The device the game ships for.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void OpenURL( string url ) { Debug.Log( "open " + url ); }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 in writable fields. In Unity these are read-only properties giving
		/// the window's size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	/// <summary>An orthographic camera.</summary>
	public class Camera : Component
	{
		public static Camera main;
		public float orthographicSize = 5;

		float Unit { get { return 2 * orthographicSize / Screen.height; } }

		/// <summary>
		/// The camera's rotation and scale are ignored here; Unity's conversions account for both.
		/// </summary>
		public Vector3 ScreenToWorldPoint( Vector3 point )
		{
			Vector3 eye = transform.position;
			return new Vector3( eye.x + ( point.x - Screen.width / 2f ) * Unit, eye.y + ( point.y - Screen.height / 2f ) * Unit, eye.z + point.z );
		}

		public Vector3 WorldToScreenPoint( Vector3 point )
		{
			Vector3 eye = transform.position;
			return new Vector3( ( point.x - eye.x ) / Unit + Screen.width / 2f, ( point.y - eye.y ) / Unit + Screen.height / 2f, point.z - eye.z );
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>One finger at most, fed by the host.</summary>
	public static class Input
	{
		public static int touchCount { get { return Host.touch == null ? 0 : 1; } }
		/// <summary>
		/// The index is ignored here, and with no touch this throws. Unity throws for any index not
		/// below touchCount.
		/// </summary>
		public static Touch GetTouch( int index ) { return Host.touch.Value; }
	}

	public class Collider2D : Component
	{
		public virtual bool OverlapPoint( Vector2 point ) { return false; }
	}

	/// <summary>Sized in the object's own units, so it scales and turns with it.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2( 1, 1 );

		public override bool OverlapPoint( Vector2 point )
		{
			Vector3 local = transform.InverseTransformPoint( point );
			return Math.Abs( local.x ) <= size.x / 2 && Math.Abs( local.y ) <= size.y / 2;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics2D
	{
		/// <summary>
		/// With a zero direction, a point test: the active collider under the point nearest the
		/// camera (the smallest z), the newest on a tie. The layer mask is not looked at.
		/// </summary>
		public static RaycastHit2D Raycast( Vector2 origin, Vector2 direction, float distance, int layerMask )
		{
			RaycastHit2D hit = new RaycastHit2D { point = origin };
			foreach ( GameObject obj in Host.objects )
			{
				Collider2D collider = obj.GetComponent<Collider2D>();
				if ( obj.activeInHierarchy && collider && collider.OverlapPoint( origin ) && ( hit.collider == null || obj.transform.position.z <= hit.transform.position.z ) )
					hit.collider = collider;
			}
			return hit;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds( float seconds ) { this.seconds = seconds; }
	}

	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class GUIStyle { }
	public class GUISkin : Object { public GUIStyle textArea = new GUIStyle(); }

	public class TextAsset : Object
	{
		public string text;
		public TextAsset( string text ) { this.text = text; }
	}

	public class Renderer : Component
	{
		public int sortingLayerID, sortingOrder;
		public string sortingLayerName;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { }
	public class ParticleEmitter : Component { public bool emit; }
	public class TextMesh : Component { public string text; }
	public class CanvasGroup : Component { public float alpha = 1; }

	/// <summary>Prints what plays and at what volume.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool loop, isPlaying;
		public float volume = 1;
		bool paused;

		public void Play() { isPlaying = true; paused = false; Debug.Log( "play " + clip.name + " at volume " + volume ); }
		public void Pause() { paused |= isPlaying; isPlaying = false; Debug.Log( "pause " + clip.name ); }
		public void UnPause() { if ( paused ) { isPlaying = true; paused = false; Debug.Log( "unpause " + clip.name + " at volume " + volume ); } }
		public void Stop() { isPlaying = paused = false; Debug.Log( "stop " + clip.name ); }

		/// <summary>
		/// Only prints here; Unity plays the clip from a temporary object placed at that position.
		/// </summary>
		public static void PlayClipAtPoint( AudioClip clip, Vector3 position, float volume )
		{
			Debug.Log( "sound " + clip.name + " at volume " + volume );
		}
	}

	/// <summary>Records what each frame's OnGUI drew.</summary>
	public static class GUI
	{
		public static readonly List<string> drawn = new List<string>();

		/// <summary>
		/// Only records the call and returns the text unchanged. Unity draws an editable area and
		/// returns the text as the user edited it.
		/// </summary>
		public static string TextArea( Rect position, string text, GUIStyle style )
		{
			drawn.Add( "TextArea " + position.x + " " + position.y + " " + position.width + " " + position.height + " \"" + text + "\"" );
			return text;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Component { public float fillAmount = 1; }
	public class Text : Component { public string text; }
}
