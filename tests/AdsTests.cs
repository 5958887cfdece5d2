/*
 * Checks the ad manager's banner and interstitial handling. Each test reaches the AdmobManager
 * singleton through Ads and steers it directly or through ManagerGoogle. It lets the game run
 * briefly and then reads the manager's flags or counts the lines the game printed.
 * AdmobAd.fail_loads makes loads fail until a test clears it. Restart rebuilds the scene from the
 * saved settings.
 */
using UnityEngine;
using Xunit;

public class AdsTests : GameTest
{
	static AdmobManager Ads { get { return AdmobManager.Instance; } }

	[Fact]
	public void ManagerGoogleLoadInterstitialAdLoadsAnInterstitial()
	{
		// Ads are turned off before the restart, and the test expects no banner to be loading or
		// ready after an interstitial is loaded.
		Ads.DisableAllAds();
		Restart();
		ManagerGoogle.Instance.LoadInterstitialAd();
		Run( "wait 0.1" );

		Assert.True( Ads.isInterstitialReady );
		Assert.False( Ads.isBannerLoading || Ads.isBannerReady );
	}

	[Fact]
	public void ABannerLoadsAgainAfterDestroy()
	{
		Run( "wait 0.1" );
		Ads.DestroyBanner();
		Assert.False( Ads.isBannerReady );
		Ads.LoadBanner( true );
		Run( "wait 0.1" );

		// Two load lines are expected: one from the scene's start and one from LoadBanner after
		// the destroy. The count of banner shown lines must also be two.
		Assert.Equal( 2, Count( "ad: load banner" ) );
		Assert.True( Ads.isBannerReady );
		Assert.Equal( 2, Count( "ad: banner shown" ) );
	}

	[Fact]
	public void AFailedInterstitialIsNotAskedForAgainOnceAdsAreOff()
	{
		AdmobAd.fail_loads = true;
		Ads.ShowInterstitial();
		Run( "wait 0.1" );
		Ads.DisableAllAds();
		Run( "wait 0.1" );
		AdmobAd.fail_loads = false;
		// Clearing the captured output means the checks see only what was printed after ads were
		// off and loads could succeed again, so any later request would appear as a new load line.
		output.GetStringBuilder().Clear();
		Run( "wait 0.1" );

		Assert.DoesNotContain( "ad: load", output.ToString() );
		Assert.DoesNotContain( "ad: interstitial shown", output.ToString() );
		Assert.False( Ads.isInterstitialLoading || Ads.isBannerLoading );
	}

	[Fact]
	public void AShowAskedBeforeTheAdArrivesHappensWhenItArrives()
	{
		Ads.ShowInterstitial();
		Assert.DoesNotContain( "ad: interstitial shown", output.ToString() );
		Assert.False( Ads.isBannerVisible );

		// One frame is enough for the queued show to happen once the ad has arrived. On the next
		// frame the interstitial is no longer visible, and exactly two interstitial load lines are
		// expected by then.
		Host.Frame();
		Assert.Contains( "ad: interstitial shown", output.ToString() );
		Assert.True( Ads.isInterstitialVisible );
		Assert.True( Ads.isBannerVisible );
		Host.Frame();
		Assert.False( Ads.isInterstitialVisible );
		Assert.Equal( 2, Count( "ad: load interstitial" ) );
	}

	[Fact]
	public void AHiddenBannerStaysHiddenWhenItArrives()
	{
		// The hide is asked for before the banner arrives; once loaded, the banner is ready but
		// stays hidden until ShowSmallBanner.
		ManagerGoogle.Instance.HideSmallBanner();
		Run( "wait 0.1" );
		Assert.True( Ads.isBannerReady );
		Assert.False( Ads.isBannerVisible );

		ManagerGoogle.Instance.ShowSmallBanner();
		Assert.True( Ads.isBannerVisible );
		Ads.RefreshBanner();
		Assert.Contains( "ad: banner refreshed", output.ToString() );
	}

	[Fact]
	public void AdsOffAndOnAreRememberedAcrossInit()
	{
		// The disabled state must come back after Restart. The output is cleared after the
		// restart, so only the new start's lines count: no load line, and no banner shown even
		// when asked.
		ManagerGoogle.Instance.DisableAdmob();
		Restart();
		output.GetStringBuilder().Clear();
		Run( "wait 0.1" );
		Assert.True( Ads.isAdvertsDisabled );
		Assert.False( Find( "Purchase" ).activeSelf );
		Assert.DoesNotContain( "ad: load", output.ToString() );
		ManagerGoogle.Instance.ShowSmallBanner();
		Assert.DoesNotContain( "ad: banner shown", output.ToString() );

		Ads.EnableAllAds();
		Restart();
		Run( "wait 0.1" );
		Assert.False( Ads.isAdvertsDisabled );
		Assert.True( Ads.isBannerVisible );
	}

	[Fact]
	public void AFailedBannerLoadIsRetriedUntilItArrives()
	{
		AdmobAd.fail_loads = true;
		Run( "wait 0.1" );
		Assert.False( Ads.isBannerReady );
		AdmobAd.fail_loads = false;
		Run( "wait 0.1" );

		// More than two load lines means the failed load was retried rather than tried once and
		// then loaded once.
		Assert.True( Count( "ad: load banner" ) > 2 );
		Assert.True( Ads.isBannerVisible );
	}

	[Fact]
	public void AdClicksAreLoggedToAnalytics()
	{
		AdmobAd.Instance().Click( false );
		AdmobAd.Instance().Click( true );
		// The two spaces between slashes are an empty field in the printed analytics line.
		Assert.Contains( "analytics: AdMob Clicks / Banner clicked /  / 0", output.ToString() );
		Assert.Contains( "analytics: AdMob Clicks / Interstitial clicked /  / 0", output.ToString() );
	}
}
