/*
 * Drives the menu, settings, pause, purchase and store buttons by tapping their on-screen
 * positions. Each test then checks the layouts, sprite names, time scale, audio state and printed
 * lines. Most tests first wait out the splash or use Play to reach a ready playground. Restart
 * then shows which choices were saved in the settings file and come back on a new start.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ButtonTests : GameTest
{
	[Fact]
	public void SettingsOpensTheSettingsAndMenuComesBack()
	{
		Run( "wait 2" );
		Tap( "Settings" );
		Run( "wait 0.1" );
		Assert.True( Find( "SettingsLayout" ).activeInHierarchy );
		Assert.False( Find( "MenuLayout" ).activeInHierarchy );
		// The Sounds button shows its on sprite because the base test's constructor enables sounds
		// in the settings file.
		Assert.Equal( "Sounds_on_up", Sprite( "Sounds" ) );

		Tap( "Menu" );
		Assert.True( Find( "MenuLayout" ).activeInHierarchy );
		Assert.False( Find( "rate_dialog" ).activeInHierarchy );
	}

	[Fact]
	public void SoundsAndMusicToggleTheirChannelAndSurviveARestart()
	{
		Play( "PlayArcade" );
		AudioSource music = PlaygroundController.Instance.source;
		Tap( "Menu" );
		Tap( "Settings" );
		Run( "wait 0.1" );
		Tap( "Sounds" );
		Tap( "Music" );

		Assert.Equal( "Sounds_off_up", Sprite( "Sounds" ) );
		Assert.Equal( "Music_off_up", Sprite( "Music" ) );
		// The music source was taken while the playground was running, so its zero volume shows
		// the Music switch reached a source that was already playing.
		Assert.Equal( 0, music.volume );
		// Output is cleared so the check covers only the Menu tap, which must print no click sound
		// while sounds are off.
		output.GetStringBuilder().Clear();
		Tap( "Menu" );
		Assert.DoesNotContain( "sound click", output.ToString() );

		Restart();
		Run( "wait 2" );
		Tap( "Settings" );
		Run( "wait 0.1" );
		// After Restart both switches come from the settings file. Music was saved off, so a
		// single tap turns it back on and shows the on sprite.
		Assert.Equal( "Sounds_off_up", Sprite( "Sounds" ) );
		Tap( "Music" );
		Assert.Equal( "Music_on_up", Sprite( "Music" ) );
		Assert.True( AudioController.IsMusicEnabled() );
	}

	[Fact]
	public void PauseFreezesTheGameAndItsSoundsAndResumeThawsThem()
	{
		Play( "PlayArcade" );
		AudioSource music = PlaygroundController.Instance.source;
		Tap( "Pause" );
		// The cloud position and the character are read after pausing, and the character is tapped
		// while paused. After two seconds the cloud must not have moved, and the character must
		// still be at the 2.5 height the test expects.
		float cloud = PlaygroundController.Instance.clouds[0].position.x;
		Character character = Characters()[0];
		Tap( character.gameObject );
		Run( "wait 2" );

		Assert.Equal( 0, Time.timeScale );
		Assert.False( music.isPlaying );
		Assert.Equal( cloud, PlaygroundController.Instance.clouds[0].position.x );
		Assert.Equal( 2.5f, character.transform.position.y, 3 );

		Tap( "Resume" );
		Run( "wait 2" );
		Assert.Equal( 1, Time.timeScale );
		Assert.True( music.isPlaying );
		Assert.NotEqual( cloud, PlaygroundController.Instance.clouds[0].position.x );
		// A height below zero shows the tapped character moved once time ran again.
		Assert.True( character.transform.position.y < 0 );

		Tap( "Pause" );
		// Leaving for the menu from the pause screen must set the time scale back to 1.
		Tap( "Menu" );
		Assert.Equal( 1, Time.timeScale );
	}

	[Fact]
	public void RestartStartsThePlaygroundAfreshInTheSameMode()
	{
		Play( "PlayMathematical" );
		// One balancing pair and one extra character are placed first, so the restart has a lit
		// star and a plate to clear.
		Put( Solution( 2 ) );
		Put( Characters().Take( 1 ) );
		Tap( "Pause" );
		Tap( "Restart" );
		Run( "wait 5" );

		Assert.Equal( 1, Time.timeScale );
		Assert.Empty( Characters( true ) );
		Assert.Equal( 6, Characters().Count );
		Assert.All( PlaygroundController.Instance.stars, s => Assert.False( s.activeSelf ) );
		Assert.Contains( Text( "left_text" ), LeftTexts( "mathematical.json", "levels" ) );
		Assert.True( Characters()[0].text.gameObject.activeInHierarchy );
		Assert.True( PlaygroundController.Instance.IsGameReady );
	}

	[Fact]
	public void RemoveAdsStaysUnpaidUntilAPurchaseIsPaid()
	{
		Run( "wait 2" );
		Tap( "Purchase" );
		// Tapping Purchase only asks billing; ads stay on and the button stays shown until
		// MarkPaid reports the payment.
		Assert.Contains( "billing: admob not bought, unpaid", output.ToString() );
		Assert.False( AdmobManager.Instance.isAdvertsDisabled );
		Assert.True( Find( "Purchase" ).activeSelf );

		BillingManager.Instance.MarkPaid( "admob" );
		Assert.True( AdmobManager.Instance.isAdvertsDisabled );
		Assert.False( Find( "Purchase" ).activeSelf );

		// The paid state must survive Restart. With the output cleared, reaching the playground
		// must print no ad line at all.
		Restart();
		output.GetStringBuilder().Clear();
		Play( "PlayArcade" );
		Assert.False( Find( "Purchase" ).activeSelf );
		Assert.DoesNotContain( "ad: ", output.ToString() );
	}

	[Fact]
	public void MoreGamesAndRateOpenTheStore()
	{
		Run( "wait 2" );
		Tap( "MoreGames" );
		Assert.Contains( "open market://search?q=pub:", output.ToString() );
		Tap( "Rate" );
		Assert.Contains( "open market://details?id=", output.ToString() );
	}

	[Fact]
	public void TheRateDialogAsksUntilRateNow()
	{
		// RateLater only closes the dialog, and GoToRate and RateNow both open the store page.
		// After RateNow, a new start keeps the dialog closed on AskRate.
		Run( "wait 2", "send RateMeDialog AskRate" );
		Assert.True( Find( "rate_dialog" ).activeInHierarchy );
		Run( "send RateMeDialog RateLater" );
		Assert.False( Find( "rate_dialog" ).activeInHierarchy );

		Restart();
		Run( "send RateMeDialog AskRate", "send RateMeDialog GoToRate" );
		Assert.Contains( "open market://details?id=com.example.scales", output.ToString() );
		Assert.False( Find( "rate_dialog" ).activeInHierarchy );
		Run( "send RateMeDialog AskRate", "send RateMeDialog RateNow" );
		Assert.Equal( 2, Count( "open market://details?id=com.example.scales" ) );

		Restart();
		Run( "send RateMeDialog AskRate" );
		Assert.False( Find( "rate_dialog" ).activeInHierarchy );
	}

	[Fact]
	public void TheDuckPlaysItsSound()
	{
		Run( "send Duck PlaySound" );
		Assert.Contains( "sound quack at volume 1", output.ToString() );
	}

	[Fact]
	public void TheDemoDrawsItsBoxCentredAtTheTop()
	{
		Run( "wait 0.1" );
		// GUI.drawn holds every recorded draw, so the array must match exactly one text area with
		// these coordinates and size.
		Assert.Equal( new[] { "TextArea 540 50 200 30 \"Click Here\"" }, GUI.drawn );
	}
}
