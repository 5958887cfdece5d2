/*
 * Drives the game through scripted waits and taps, then checks the scene and the logged output.
 * The tests cover splash-to-menu timing, how arcade and mathematical levels are laid out, how
 * often the fullscreen ad appears, what returning to the menu clears, and the alternate sprite
 * set.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void SplashStartsTheManagersAndTheMenuFollowsAfterTwoSeconds()
	{
		// At 1.9 s the splash is still showing, yet billing and the banner have already started.
		// The later 0.1 s wait crosses the two-second mark.
		Run( "wait 1.9" );
		Assert.True( Find( "SplashLayout" ).activeInHierarchy );
		Assert.False( Find( "MenuLayout" ).activeInHierarchy );
		Assert.Contains( "billing: init", output.ToString() );
		Assert.True( AdmobManager.Instance.isBannerVisible );

		Run( "wait 0.1" );
		Assert.False( Find( "SplashLayout" ).activeInHierarchy );
		Assert.True( Find( "MenuLayout" ).activeInHierarchy );
		Assert.Equal( "PlayArcade_up", Sprite( "PlayArcade" ) );
	}

	[Fact]
	public void PlayArcadeOpensALevelWithTheListSortedByWeight()
	{
		Play( "PlayArcade" );

		Assert.True( PlaygroundController.Instance.IsGameReady );
		Assert.Contains( Text( "left_text" ), LeftTexts( "arcade.json", "easy" ) );
		// The bar fill is the left total divided by 25, compared to three decimals; a total of 10
		// gives 0.4.
		Assert.Equal( (float)LeftTotal() / 25, Find( "left_bar" ).GetComponent<UnityEngine.UI.Image>().fillAmount, 3 );
		var list = Characters();
		Assert.Equal( 6, list.Count );
		// Comparing against an ascending sorted copy proves the list is in order of weight.
		Assert.Equal( list.Select( c => c.Weight ).OrderBy( w => w ), list.Select( c => c.Weight ) );
		Assert.All( list, c => Assert.False( c.text.gameObject.activeSelf ) );
		Assert.NotEmpty( Solution() );
		Assert.False( Find( "stars" ).activeInHierarchy );
		Assert.Equal( 1, Count( "ad: interstitial shown" ) );
	}

	[Fact]
	public void PlayMathsOpensALevelWhoseSixCharactersShowTheirWeights()
	{
		Play( "PlayMathematical" );

		Assert.True( PlaygroundController.Instance.IsGameReady );
		Assert.Contains( Text( "left_text" ), LeftTexts( "mathematical.json", "levels" ) );
		var list = Characters();
		Assert.Equal( 6, list.Count );
		Assert.All( list, c => Assert.Equal( c.Weight.ToString(), c.text.text ) );
		Assert.All( list, c => Assert.True( c.text.gameObject.activeInHierarchy ) );
		// For each character, some character (possibly itself) has the left total minus its
		// weight; with a total of 10, weights 3 and 7 pair up.
		Assert.All( list, c => Assert.Contains( list, other => other.Weight == LeftTotal() - c.Weight ) );
		Assert.True( Find( "stars" ).activeInHierarchy );
	}

	[Fact]
	public void AFullscreenAdShowsAtMostOnceInNinetySeconds()
	{
		Play( "PlayArcade" );
		Tap( "Menu" );
		Run( "wait 1" );
		Tap( "PlayArcade" );
		// The second arcade start comes about 1 s after the first ad, so the count stays at 1.
		Assert.Equal( 1, Count( "ad: interstitial shown" ) );

		// By the next start about 92 s have passed since the first ad, so a second one is shown.
		Run( "wait 90" );
		Tap( "Menu" );
		Run( "wait 1" );
		Tap( "PlayMathematical" );
		Assert.Equal( 2, Count( "ad: interstitial shown" ) );
	}

	[Fact]
	public void MenuReleasesThePlaygroundAndAsksForARating()
	{
		Play( "PlayArcade" );
		Tap( "Menu" );
		Run( "wait 1" );

		Assert.True( Find( "MenuLayout" ).activeInHierarchy );
		Assert.False( Find( "PlaygroundLayout" ).activeInHierarchy );
		Assert.Null( Find( "character(Clone)" ) );
		Assert.Null( Find( "item(Clone)" ) );
		Assert.True( Find( "rate_dialog" ).activeInHierarchy );
	}

	[Fact]
	public void ThePeppaSettingBringsThePeppaLists()
	{
		// The assertions below expect every sprite to carry the peppa_ prefix after restarting
		// with true.
		Restart( true );
		Play( "PlayArcade" );

		Assert.All( Characters(), c => Assert.StartsWith( "peppa_", c.render.sprite.name ) );
		Assert.StartsWith( "peppa_toy_", Sprite( "item(Clone)" ) );
	}
}
