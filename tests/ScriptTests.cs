/*
 * Three test classes: input through down, move and up commands, level loading from the shipped
 * JSON files, and the static AudioController. The input tests check that a pressed button follows
 * the finger, fires only when released over it, and ignores taps while the listener is locked. The
 * audio tests create bare AudioSource objects and compare their volume and play state with the
 * channel switches and pause calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class InputTests : GameTest
{
	[Fact]
	public void APressedButtonFollowsTheFingerAndPressesOnRelease()
	{
		// The press starts on PlayArcade at -3, 0. Moving to 0, 0 shows the up sprite and gives an
		// x delta of 3. Moving back over the button shows down again, and releasing there opens
		// the playground.
		Run( "wait 2", "down -3 0" );
		Assert.Equal( "PlayArcade_down", Sprite( "PlayArcade" ) );
		Run( "move 0 0" );
		Assert.Equal( "PlayArcade_up", Sprite( "PlayArcade" ) );
		Assert.Equal( 3, InputManager.Instance.GetDeltaPosition().x, 3 );
		Run( "move -3.2 0.1" );
		Assert.Equal( "PlayArcade_down", Sprite( "PlayArcade" ) );
		Run( "up -3.2 0.1" );
		Assert.True( Find( "PlaygroundLayout" ).activeInHierarchy );
	}

	[Fact]
	public void DraggingOffCancelsThePressAndALockedListenerHearsNothing()
	{
		// Releasing away from the button leaves its up sprite and keeps the menu, so dragging off
		// cancelled the press.
		Run( "wait 2", "down -3 0", "move 0 -1.5", "up 0 -1.5" );
		Assert.Equal( "PlayArcade_up", Sprite( "PlayArcade" ) );
		Assert.True( Find( "MenuLayout" ).activeInHierarchy );

		// While the listener is locked the tap changes nothing; after unlocking the same tap opens
		// the playground.
		InputManager.Instance.LockListener( true );
		Tap( "PlayArcade" );
		Assert.True( Find( "MenuLayout" ).activeInHierarchy );
		InputManager.Instance.LockListener( false );
		Tap( "PlayArcade" );
		Assert.True( Find( "PlaygroundLayout" ).activeInHierarchy );
	}
}

public class LevelsTests : GameTest
{
	[Fact]
	public void TheShippedFilesLoadAndNoLevelComesTwiceInARow()
	{
		Levels.Instance.Init();
		// Each tuple ties a mode and difficulty to the file and list its levels must come from.
		foreach ( var ( mode, difficult, file, list ) in new[] { ( GameMode.ARCADE, LevelDifficult.HARD, "arcade.json", "hard" ), ( GameMode.MATHEMATICAL, LevelDifficult.EASY, "mathematical.json", "levels" ) } )
		{
			List<int> previous = null;
			for ( int i = 0; i < 30; i++ )
			{
				Level level = Levels.Instance.GetLevel( mode, difficult );
				Assert.Contains( string.Join( " + ", level.left ), LeftTexts( file, list ) );
				// NotSame compares references, so two draws in a row must not return the same left
				// list object.
				Assert.NotSame( previous, level.left );
				previous = level.left;
			}
		}
	}

	[Fact]
	public void AWeightThatIsNotAnIntegerThrows()
	{
		// Weights of 2.5 and 1.5 must make Init throw FormatException rather than load.
		Levels.Instance.json_mathematical = new TextAsset( "{ \"levels\": [ { \"left\": [2.5], \"right\": [1, 1.5] } ] }" );
		Assert.Throws<FormatException>( () => Levels.Instance.Init() );
	}
}

public class AudioTests : GameTest
{
	static AudioSource Source() { return new GameObject( "source" ).AddComponent<AudioSource>(); }

	[Fact]
	public void SourcesPlayAtTheVolumeTimesTheirChannelsSwitch()
	{
		// The music source takes the 0.6 music volume, while the stream started with sounds off
		// gets volume 0.
		AudioSource music = Source(), stream = Source();
		AudioController.SetMusicVolume( 0.6f );
		AudioController.PlayMusic( music, new AudioClip { name = "song" } );
		AudioController.EnableSounds( false );
		AudioController.PlayStream( stream, new AudioClip { name = "wind" }, true );
		Assert.Equal( 0.6f, music.volume );
		Assert.Equal( 0, stream.volume );

		// Switching music off and on sets an already playing source's volume to 0 and then back to
		// 0.6.
		AudioController.EnableMusic( false );
		Assert.Equal( 0, music.volume );
		AudioController.EnableMusic( true );
		Assert.Equal( 0.6f, music.volume );
		// With sounds off, PlaySound must print no sound line.
		AudioController.PlaySound( new AudioClip { name = "beep" } );
		Assert.DoesNotContain( "sound beep", output.ToString() );
	}

	[Fact]
	public void PauseAndResumeReachThePausedRegisteredSources()
	{
		AudioSource music = Source(), stream = Source();
		AudioController.PlayMusic( music, new AudioClip { name = "song" } );
		AudioController.PlayStream( stream, new AudioClip { name = "wind" } );
		AudioController.Pause( true );
		Assert.False( music.isPlaying || stream.isPlaying );

		AudioController.EnableSounds( false );
		AudioController.Pause( false );
		Assert.True( music.isPlaying );
		Assert.Equal( 0, stream.volume );
		// The one-shot stream plays to its end; a later pause and resume leave it stopped.
		stream.isPlaying = false;
		AudioController.Pause( true );
		AudioController.Pause( false );
		Assert.False( stream.isPlaying );
		// A stopped music source must stay stopped on a later resume.
		AudioController.StopMusic( music );
		AudioController.Pause( false );
		Assert.False( music.isPlaying );
	}

	[Fact]
	public void SettingsSurviveInit()
	{
		AudioController.EnableMusic( false );
		AudioController.SetSoundsVolume( 0.3f );
		// Restart reloads the saved settings. Music stays off, sounds stay on, and a new stream
		// takes the saved 0.3 volume.
		Restart();

		Assert.False( AudioController.IsMusicEnabled() );
		Assert.True( AudioController.IsSoundsEnabled() );
		AudioSource stream = Source();
		AudioController.PlayStream( stream, new AudioClip { name = "wind" } );
		Assert.Equal( 0.3f, stream.volume );
	}
}
