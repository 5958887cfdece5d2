using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test starts the example's scene afresh with a settings file of its own, drives it through
/// the example's commands and reads what the game printed.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		PlayerPrefs.path = Path.GetTempFileName();
		// The audio settings are static: a new process would start from these defaults.
		PlayerPrefs.SetInt( "sounds_enabled", 1 );
		PlayerPrefs.SetInt( "music_enabled", 1 );
		PlayerPrefs.SetFloat( "sounds_volume", 1 );
		PlayerPrefs.SetFloat( "music_volume", 1 );
		AdmobAd.fail_loads = false;
		Console.SetOut( output );
		Scene.Build( false );
	}

	public void Dispose()
	{
		Console.SetOut( console );
		File.Delete( PlayerPrefs.path );
	}

	/// <summary>The game started again with the settings it saved.</summary>
	protected static void Restart( bool peppa = false )
	{
		PlayerPrefs.path = PlayerPrefs.path;
		Scene.Build( peppa );
	}

	protected static void Run( params string[] lines )
	{
		foreach ( string line in lines )
			Program.Execute( line );
	}

	/// <summary>How often the game printed the text.</summary>
	protected int Count( string text ) { return output.ToString().Split( text ).Length - 1; }

	protected static GameObject Find( string name ) { return Host.Find( name ); }

	protected static void Tap( string name ) { Tap( Find( name ) ); }

	protected static void Tap( GameObject obj )
	{
		Vector3 p = obj.transform.position;
		Run( FormattableString.Invariant( $"tap {p.x} {p.y}" ) );
	}

	protected static string Sprite( string name ) { return Find( name ).GetComponent<SpriteRenderer>().sprite.name; }
	protected static string Text( string name ) { return Find( name ).GetComponent<Text>().text; }

	/// <summary>From the splash to a playground ready for taps.</summary>
	protected static void Play( string button )
	{
		Run( "wait 2" );
		Tap( button );
		Run( "wait 5" );
	}

	protected static List<Character> Characters( bool on_plate = false )
	{
		return Host.objects.Select( obj => obj.GetComponent<Character>() )
			.Where( c => c != null && c.gameObject.activeInHierarchy && PlaygroundController.Instance.IsCharacterOnPlate( c ) == on_plate )
			.OrderBy( c => c.transform.position.x ).ToList();
	}

	protected static int LeftTotal() { return Text( "left_text" ).Split( " + " ).Sum( int.Parse ); }

	/// <summary>The left plates of a list of the shipped level files, as the sum text shows them.</summary>
	protected static List<string> LeftTexts( string file, string list )
	{
		JsonData levels = JsonMapper.ToObject( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "src", "levels", file ) ) )[list];
		return Enumerable.Range( 0, levels.Count ).Select( i => string.Join( " + ", Enumerable.Range( 0, levels[i]["left"].Count ).Select( j => levels[i]["left"][j].ToString() ) ) ).ToList();
	}

	/// <summary>The fewest list characters (or a set number) whose weights make the left total.</summary>
	protected static List<Character> Solution( int size = 0 )
	{
		List<Character> list = Characters();
		int total = LeftTotal();
		return Enumerable.Range( 1, ( 1 << list.Count ) - 1 )
			.Select( mask => list.Where( ( c, i ) => ( mask >> i & 1 ) == 1 ).ToList() )
			.Where( set => set.Sum( c => c.Weight ) == total && ( size == 0 || set.Count == size ) )
			.OrderBy( set => set.Count ).First();
	}

	/// <summary>Taps each character and waits until the plates settle and, in maths, a pair leaves.</summary>
	protected static void Put( IEnumerable<Character> characters )
	{
		foreach ( Character character in characters.ToList() )
		{
			Tap( character.gameObject );
			Run( "wait 1.6" );
		}
	}

	/// <summary>Wins an arcade level and starts the next.</summary>
	protected static void WinArcadeLevel()
	{
		Put( Solution() );
		Tap( "well_done" );
		Run( "wait 5" );
	}
}
