/*
 * Plays the balance game through taps and checks the plates, the rocker, the sum and sign texts
 * and the level flow. Play reaches a ready playground, and Characters lists the pieces in the row
 * or on the plate in order of x. Solution picks a subset whose weights equal the left total, and
 * Put taps those pieces one by one with a wait for the plates to settle. RockerAngle reads the
 * rocker's z rotation, whose sign the tests tie to the heavier side.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlaygroundTests : GameTest
{
	static float RockerAngle() { return Find( "rocker" ).transform.rotation.eulerAngles.z; }

	[Fact]
	public void ACharacterGoesOntoThePlateAndBackToItsPlaceInTheList()
	{
		Play( "PlayArcade" );
		// A character whose weight differs from the left total is picked, so the first tap cannot
		// end the level. The second tap comes before the first move finishes, and only the first
		// character may end up on the plate.
		Character lightest = Characters().First( c => c.Weight != LeftTotal() );
		Character other = Characters().Last();

		Tap( lightest.gameObject );
		Tap( other.gameObject );
		Assert.Equal( new[] { lightest }, Characters( true ) );
		Run( "wait 1.2" );
		Assert.Equal( Find( "right_items" ).transform.position.x, lightest.transform.position.x, 3 );

		Tap( lightest.gameObject );
		Run( "wait 1.2" );
		Assert.Empty( Characters( true ) );
		Assert.Equal( 6, Characters().Count );
		// After going back, the row must still be sorted by weight from left to right, since
		// Characters orders by x.
		Assert.Equal( Characters().Select( c => c.Weight ).OrderBy( w => w ), Characters().Select( c => c.Weight ) );
		Assert.Equal( "", Text( "right_text" ) );
	}

	[Fact]
	public void TheRockerTiltsTowardTheHeavierSide()
	{
		Play( "PlayArcade" );
		// With the right plate empty at start, the left side is heavier, so the sign must be > and
		// the rocker angle positive.
		Assert.Equal( ">", Text( "sign_text" ) );
		Assert.True( RockerAngle() > 0 );
		Assert.Equal( 0, Find( "left_plate" ).transform.rotation.eulerAngles.z, 3 );

		// This is the heaviest row character that does not balance alone; whether it outweighs the
		// left total decides the sign and tilt the test expects.
		Character heaviest = Characters().Last( c => c.Weight != LeftTotal() );
		Put( new[] { heaviest } );

		bool right_heavier = heaviest.Weight > LeftTotal();
		Assert.Equal( right_heavier ? "<" : ">", Text( "sign_text" ) );
		Assert.Equal( right_heavier, RockerAngle() < 0 );
		Assert.Equal( heaviest.Weight.ToString(), Text( "right_text" ) );
		Assert.Equal( 0, Find( "right_plate" ).transform.rotation.eulerAngles.z, 3 );
		Assert.Contains( "sound scales", output.ToString() );
		Assert.False( Find( "well_done" ).activeInHierarchy );
		Assert.True( PlaygroundController.Instance.IsGameReady );
	}

	[Fact]
	public void BalancedPlatesWinAnArcadeLevelAndATapStartsTheNext()
	{
		Play( "PlayArcade" );
		string first = Text( "left_text" );
		// A balanced placement must empty the row and keep the game not ready until well_done is
		// tapped and the next level starts.
		Put( Solution() );

		Assert.Equal( "=", Text( "sign_text" ) );
		Assert.Equal( 0, RockerAngle(), 3 );
		Assert.True( Find( "well_done" ).activeInHierarchy );
		Assert.True( Find( "stars_particles" ).GetComponent<ParticleEmitter>().emit );
		Assert.Contains( "sound winner", output.ToString() );
		Assert.Empty( Characters() );
		Assert.False( PlaygroundController.Instance.IsGameReady );

		Tap( "well_done" );
		Run( "wait 5" );
		Assert.False( Find( "well_done" ).activeInHierarchy );
		Assert.True( PlaygroundController.Instance.IsGameReady );
		Assert.Equal( 6, Characters().Count );
		Assert.NotEqual( first, Text( "left_text" ) );
	}

	[Fact]
	public void InMathsEachBalancingPairLightsAStarAndTheThirdWins()
	{
		Play( "PlayMathematical" );
		// In mathematical mode each balancing pair lights the next star and leaves the plate, so
		// six characters drop to four. Three pairs light all three stars and show well_done.
		Put( Solution( 2 ) );
		Assert.Contains( "sound well_done_", output.ToString() );
		Assert.Equal( new[] { true, false, false }, PlaygroundController.Instance.stars.Select( s => s.activeSelf ) );
		Assert.Empty( Characters( true ) );
		Assert.Equal( 4, Characters().Count );
		Assert.True( PlaygroundController.Instance.IsGameReady );

		Put( Solution( 2 ) );
		Put( Solution( 2 ) );
		Assert.All( PlaygroundController.Instance.stars, s => Assert.True( s.activeSelf ) );
		Assert.True( Find( "well_done" ).activeInHierarchy );

		Tap( "well_done" );
		Run( "wait 5" );
		Assert.All( PlaygroundController.Instance.stars, s => Assert.False( s.activeSelf ) );
		Assert.Equal( 6, Characters().Count );
	}

	[Fact]
	public void AThirdCharacterOnAMathsPlateSendsTheOldestBack()
	{
		Play( "PlayMathematical" );
		int total = LeftTotal();
		Character first = Characters()[0];
		// The picks make sure neither first plus second nor second plus third equals the total, so
		// no pair leaves. The third tap must then send first, the oldest, back to the row.
		Character second = Characters().First( c => c != first && c.Weight + first.Weight != total );
		Character third = Characters().First( c => c != first && c != second && c.Weight + second.Weight != total );
		Put( new[] { first, second, third } );

		Assert.Equal( new[] { second, third }.OrderBy( c => c.transform.position.x ), Characters( true ) );
		Assert.Contains( first, Characters() );
	}

	[Fact]
	public void AfterFiveWonLevelsTheLevelsComeFromMedium()
	{
		Play( "PlayArcade" );
		// The first five levels must come from the easy list; the level after the fifth win must
		// come from the medium list.
		for ( int i = 0; i < 5; i++ )
		{
			Assert.Contains( Text( "left_text" ), LeftTexts( "arcade.json", "easy" ) );
			WinArcadeLevel();
		}
		Assert.Contains( Text( "left_text" ), LeftTexts( "arcade.json", "medium" ) );
	}

	[Fact]
	public void CloudsDriftAndWrapRoundTheScreen()
	{
		Play( "PlayArcade" );
		Transform[] clouds = PlaygroundController.Instance.clouds;
		float middle = clouds[1].position.x;
		// Cloud 0 starts just past the right edge, and cloud 2, given speed -0.4, just past the
		// left edge. After one second each is expected just past the opposite edge. The middle
		// cloud is expected 0.3 to the left.
		clouds[0].position = new Vector3( GetScreen.right + 1.9f, 4, 0 );
		clouds[1].position = new Vector3( middle, 4, 0 );
		clouds[2].position = new Vector3( GetScreen.left - 1.9f, 4, 0 );
		PlaygroundController.Instance.cloud_speed[2] = -0.4f;
		Run( "wait 1" );

		Assert.InRange( clouds[0].position.x, GetScreen.left - 2, GetScreen.left - 1.5f );
		Assert.Equal( middle - 0.3f, clouds[1].position.x, 3 );
		Assert.InRange( clouds[2].position.x, GetScreen.right + 1.5f, GetScreen.right + 2 );
	}
}
