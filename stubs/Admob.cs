// Stand-in for the AdMob ad plug-in (AdmobAd, AdmobAdAgent): no ad network. A load is answered on
// a later frame with its receive event, or with its failure event while a test sets fail_loads; a
// show prints what is shown and raises its event, and a shown interstitial closes a frame later.
// Click stands for a user's tap on an ad.
using System;
using UnityEngine;

public class AdmobAd
{
	public enum BannerAdType { Universal_Banner_320x50 }
	public enum AdLayout { Bottom_Centered }

	public static bool fail_loads = false;
	static AdmobAd instance;

	public static AdmobAd Instance()
	{
		if ( instance == null )
			instance = new AdmobAd();
		return instance;
	}

	public void Init( string banner_id, string interstitial_id ) { Debug.Log( "ad: init " + banner_id + " " + interstitial_id ); }

	public void LoadBannerAd( BannerAdType type, AdLayout layout ) { Load( false ); }
	public void LoadBannerAd( BannerAdType type, int top, int left ) { Load( false ); }
	public void LoadInterstitialAd( bool hidden ) { Load( true ); }

	static void Load( bool interstitial )
	{
		Debug.Log( "ad: load " + ( interstitial ? "interstitial" : "banner" ) );
		Host.Later( () => {
			if ( fail_loads )
				( interstitial ? AdmobAdAgent.OnFailedToReceiveAdInterstitial : AdmobAdAgent.OnFailedToReceiveAd )?.Invoke( "no fill" );
			else
				( interstitial ? AdmobAdAgent.OnReceiveAdInterstitial : AdmobAdAgent.OnReceiveAd )?.Invoke();
		} );
	}

	public void ShowBannerAd() { Debug.Log( "ad: banner shown" ); AdmobAdAgent.OnAdShown?.Invoke(); }
	public void HideBannerAd() { Debug.Log( "ad: banner hidden" ); AdmobAdAgent.OnAdHidden?.Invoke(); }
	public void RefreshBannerAd() { Debug.Log( "ad: banner refreshed" ); }
	public void DestroyBannerAd() { Debug.Log( "ad: banner destroyed" ); }
	public void DisableAd() { Debug.Log( "ad: ads off" ); }
	public void EnableAd() { Debug.Log( "ad: ads on" ); }
	public Vector2 GetAdSizeInPixels( BannerAdType type ) { return new Vector2( 320, 50 ); }

	public void ShowInterstitialAd()
	{
		Debug.Log( "ad: interstitial shown" );
		AdmobAdAgent.OnPresentScreenInterstitial?.Invoke();
		Host.Later( () => AdmobAdAgent.OnDismissScreenInterstitial?.Invoke() );
	}

	public void Click( bool interstitial )
	{
		( interstitial ? AdmobAdAgent.OnLeaveApplicationInterstitial : AdmobAdAgent.OnLeaveApplication )?.Invoke();
	}
}

public static class AdmobAdAgent
{
	public static Action OnReceiveAd, OnReceiveAdInterstitial, OnPresentScreenInterstitial, OnDismissScreenInterstitial;
	public static Action OnAdShown, OnAdHidden, OnLeaveApplication, OnLeaveApplicationInterstitial;
	public static Action<string> OnFailedToReceiveAd, OnFailedToReceiveAdInterstitial;

	public static void RetainGameObject( ref bool found, GameObject obj ) { found = true; }
}
