using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: builds the scene, then runs one command a line from standard input until it
/// ends (see README). The argument "peppa" turns the peppa lists on.
/// </summary>
public static class Program
{
	public static void Main( string[] args )
	{
		PlayerPrefs.path = "playerprefs.txt";
		Scene.Build( args.Contains( "peppa" ) );
		for ( string line = Console.ReadLine(); line != null; line = Console.ReadLine() )
			Execute( line );
	}

	public static void Execute( string line )
	{
		string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		switch ( words.FirstOrDefault() )
		{
			case "tap": Touch( TouchPhase.Began, words ); Touch( TouchPhase.Ended, words ); break;
			case "down": Touch( TouchPhase.Began, words ); break;
			case "move": Touch( TouchPhase.Moved, words ); break;
			case "up": Touch( TouchPhase.Ended, words ); break;
			case "wait":
				for ( int i = (int)Math.Round( Number( words[1] ) / Host.frame_time ); i > 0; i-- )
					Host.Frame();
				break;
			case "show": Show(); break;
			case "send": Send( words[1], words[2] ); break;
			case null: break;
			default: Console.WriteLine( "unknown command: " + line ); break;
		}
	}

	/// <summary>One frame with the finger at world point X Y.</summary>
	static void Touch( TouchPhase phase, string[] words )
	{
		Host.SetTouch( phase, new Vector2( Number( words[1] ), Number( words[2] ) ) );
		Host.Frame();
	}

	/// <summary>Calls a public method as a UI button or an animation event of the scene would.</summary>
	static void Send( string name, string method )
	{
		GameObject obj = Host.Find( name );
		MonoBehaviour target = obj?.GetComponents<MonoBehaviour>().FirstOrDefault( script => script.GetType().GetMethod( method, Type.EmptyTypes ) != null );
		if ( target == null )
			Console.WriteLine( "no method " + method + " on " + name );
		else
			target.GetType().GetMethod( method, Type.EmptyTypes ).Invoke( target, null );
	}

	/// <summary>One line an active object that has a picture, a text or a fill, then what OnGUI drew.</summary>
	static void Show()
	{
		foreach ( GameObject obj in Host.objects.Where( obj => obj.activeInHierarchy ) )
		{
			string where = obj.name + " " + Format( obj.transform.position.x ) + " " + Format( obj.transform.position.y ) + " ";
			SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
			if ( sprite != null && sprite.sprite != null )
				Console.WriteLine( where + "sprite=" + sprite.sprite.name );
			string text = obj.GetComponent<TextMesh>()?.text ?? obj.GetComponent<Text>()?.text;
			if ( text != null )
				Console.WriteLine( where + "text=\"" + text + "\"" );
			Image image = obj.GetComponent<Image>();
			if ( image != null )
				Console.WriteLine( where + "fill=" + Format( image.fillAmount ) );
		}
		foreach ( string drawn in GUI.drawn )
			Console.WriteLine( drawn );
	}

	static float Number( string word ) { return float.Parse( word, CultureInfo.InvariantCulture ); }
	static string Format( float value ) { return value.ToString( "0.00", CultureInfo.InvariantCulture ); }
}
