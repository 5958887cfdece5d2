/*
 * Keeps a single persistent manager that loads, shows and hides AdMob banner and interstitial ads
 * and tracks each ad's state in flags. Init reads a saved disabled switch and, unless ads are off,
 * sets the unit IDs for the running platform and starts loading both ads. A show call made before
 * an ad arrives sets a show-if-ready flag, and the receive callbacks from AdmobAdAgent honour it.
 * Load failures retry while ads stay enabled, a dismissed interstitial triggers the next load, and
 * ad clicks are logged to Google Analytics.
 */
using UnityEngine;

public class AdmobManager : MonoBehaviour
{
    public static AdmobManager Instance = null;

    public bool isInterstitialReady
    {
        get { return _isInterstitialReady; }
        private set { _isInterstitialReady = value; }
    }
    public bool isInterstitialLoading
    {
        get { return _isInterstitialLoading; }
        private set { _isInterstitialLoading = value; }
    }
    public bool isInterstitialVisible
    {
        get { return _isInterstitialVisible; }
        private set { _isInterstitialVisible = value; }
    }
    public bool showIfInterstitialReady
    {
        get { return _showIfInterstitialReady; }
        private set { _showIfInterstitialReady = value; }
    }

    public bool isBannerReady
    {
        get { return _isBannerReady; }
        private set { _isBannerReady = value; }
    }
    public bool isBannerLoading
    {
        get { return _isBannerLoading; }
        private set { _isBannerLoading = value; }
    }
    public bool isBannerVisible
    {
        get { return _isBannerVisible; }
        private set { _isBannerVisible = value; }
    }
    public bool showIfBannerReady
    {
        get { return _showIfBannerReady; }
        private set { _showIfBannerReady = value; }
    }

    /// <summary>
    /// Backed by an int rather than a bool so the value can be written to PlayerPrefs with SetInt
    /// as it is; 1 means disabled, anything else enabled.
    /// </summary>
    public bool isAdvertsDisabled
    {
        get { return _isAdvertsDisabled == 1; }
        private set { _isAdvertsDisabled = value ? 1 : 0; }
    }

    public AdmobAd.BannerAdType BannerAdType;
    public AdmobAd.AdLayout BannerAdPosition;

    public string BannerIdAndroid = "<ADMOB_ANDROID_BANNER_UNIT_ID>";
    public string InterstitialIdAndroid = "<ADMOB_ANDROID_INTERSTITIAL_UNIT_ID>";
    public string BannerIdIOS = string.Empty;
    public string InterstitialIdIOS = string.Empty;
    public string BannerIdWP = string.Empty;
    public string InterstitialIdWP = string.Empty;

    public bool debug = false;

    private bool _isInterstitialReady = false;
    private bool _isInterstitialLoading = false;
    private bool _isInterstitialVisible = false;
    private bool _showIfInterstitialReady = false;

    private bool _isBannerReady = false;
    private bool _isBannerLoading = false;
    private bool _isBannerVisible = false;
    private bool _showIfBannerReady = false;

    private int _isAdvertsDisabled;

    static private bool _instanceFound = false;


    #region MonoBehaviour


    /// <summary>
    /// Unity's object-to-bool test is false for an unset or destroyed Instance, so the first
    /// manager keeps itself across scene loads and any later one destroys its own game object.
    /// </summary>
    private void Awake()
    {
        if (Instance)
        {
            Destroy( gameObject );
            Debug.LogWarning( "You have duplicate AdMob Managers in your scene!" );
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad( this );
        }

        AdmobAdAgent.RetainGameObject( ref _instanceFound, gameObject );

        AdmobAd.Instance();
    }

    /// <summary>
    /// The agent's events are static, so handlers added here stay attached until OnDisable removes
    /// them; both methods must name the same ten handlers.
    /// </summary>
    private void OnEnable()
    {
        AdmobAdAgent.OnReceiveAd += OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;
        AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
        AdmobAdAgent.OnAdShown += OnAdShown;
        AdmobAdAgent.OnAdHidden += OnAdHidden;
        AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
    }

    private void OnDisable()
    {
        AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
        AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;
        AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
        AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
        AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
        AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
        AdmobAdAgent.OnAdShown -= OnAdShown;
        AdmobAdAgent.OnAdHidden -= OnAdHidden;
        AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
        AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
    }


    #endregion


    /// <summary>
    /// A missing AdmobDisabled key is created as 0, so ads start enabled on a first run while a
    /// choice saved by DisableAllAds is honoured on later runs.
    /// </summary>
    public void Init( bool showBanner = false, bool showInterstitial = false )
    {
        if ( PlayerPrefs.HasKey( "AdmobDisabled" ) )
            _isAdvertsDisabled = PlayerPrefs.GetInt( "AdmobDisabled" );
        else
        {
            _isAdvertsDisabled = 0;
            PlayerPrefs.SetInt( "AdmobDisabled", _isAdvertsDisabled );
        }

        // While disabled nothing is initialised or loaded; EnableAllAds does not call Init, so
        // loading waits for the next Init call.
        if ( !isAdvertsDisabled )
        {
            InitAdMob();
            LoadBanner( showBanner );
            LoadInterstitial( showInterstitial );
        }
    }

    public void InitAdMob()
    {
        // Any platform other than iOS and Windows Phone 8, the editor included, falls through to
        // the Android IDs.
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
            AdmobAd.Instance().Init( BannerIdIOS, InterstitialIdIOS );
        else if ( Application.platform == RuntimePlatform.WP8Player )
            AdmobAd.Instance().Init( BannerIdWP, InterstitialIdWP );
        else
            AdmobAd.Instance().Init( BannerIdAndroid, InterstitialIdAndroid );
    }


    #region Interstitial


    /// <summary>
    /// The guard makes repeated calls harmless: only one request is in flight at a time, and a
    /// ready ad is kept rather than replaced. The show request is still honoured either way.
    /// </summary>
    public void LoadInterstitial( bool showInterstitial = false )
    {
        if ( !isInterstitialLoading && !isInterstitialReady )
        {
            AdmobAd.Instance().LoadInterstitialAd( true );
            isInterstitialLoading = true;
        }

        if ( showInterstitial )
            ShowInterstitial();
    }

    /// <summary>
    /// Without a ready ad the show is deferred: OnReceiveAdInterstitial sees the flag and shows the
    /// ad as soon as it loads.
    /// </summary>
    public void ShowInterstitial()
    {
        if ( isInterstitialReady )
            AdmobAd.Instance().ShowInterstitialAd();
        else
            showIfInterstitialReady = true;
    }


    #endregion


    #region Banner


    public void LoadBanner( bool showBanner = false )
    {
        if ( !isBannerLoading && !isBannerReady )
        {
            if ( Application.platform == RuntimePlatform.Android )
                AdmobAd.Instance().LoadBannerAd( BannerAdType, BannerAdPosition );
            else if ( Application.platform == RuntimePlatform.IPhonePlayer )
            {
                Vector2 sizeInPixels = AdmobAd.Instance().GetAdSizeInPixels( BannerAdType );
                // The first argument comes from half the screen height less half the banner
                // height, the second from a quarter of the width less a quarter of the banner
                // width; a 1080 by 1920 screen with a 640 by 100 banner gives 1920*0.5-50 = 910
                // and 1080*0.25-160 = 110.
                AdmobAd.Instance().LoadBannerAd( BannerAdType, (int)( Screen.height * 0.5f - ( sizeInPixels.y * 0.5f ) ), (int)( Screen.width * 0.25f - ( sizeInPixels.x * 0.25f ) ) );
            }
            else if ( Application.platform == RuntimePlatform.WP8Player )
                AdmobAd.Instance().LoadBannerAd( BannerAdType, BannerAdPosition );
            // Set whichever branch ran, so further calls send nothing until OnReceiveAd or
            // OnFailedToReceiveAd clears it.
            isBannerLoading = true;
        }

        if ( showBanner )
            ShowBanner();
    }

    public void ShowBanner()
    {
        if ( isBannerReady )
            AdmobAd.Instance().ShowBannerAd();
        else
            showIfBannerReady = true;
    }

    /// <summary>
    /// Clearing showIfBannerReady cancels a deferred show, so a banner that finishes loading after
    /// this call stays hidden.
    /// </summary>
    public void HideBanner()
    {
        isBannerVisible = false;
        showIfBannerReady = false;
        AdmobAd.Instance().HideBannerAd();
    }

    public void RefreshBanner()
    {
        AdmobAd.Instance().RefreshBannerAd();
    }

    public void DestroyBanner()
    {
        // Only the ready flag is reset: the loading flag was cleared when the banner arrived, so a
        // later LoadBanner loads a new one.
        isBannerReady = false;
        AdmobAd.Instance().DestroyBannerAd();
    }


    #endregion


    /// <summary>
    /// The saved value makes the next Init skip loading, and the failure handlers stop retrying
    /// once the flag is set.
    /// </summary>
    public void DisableAllAds()
    {
        AdmobAd.Instance().DisableAd();

        isAdvertsDisabled = true;

        PlayerPrefs.SetInt( "AdmobDisabled", _isAdvertsDisabled );
    }

    /// <summary>
    /// Only calls EnableAd and clears and saves the switch; no banner or interstitial is requested
    /// here.
    /// </summary>
    public void EnableAllAds()
    {
        AdmobAd.Instance().EnableAd();

        isAdvertsDisabled = false;

        PlayerPrefs.SetInt( "AdmobDisabled", _isAdvertsDisabled );
    }

#region Delegates

    private void OnReceiveAd()
    {
        if ( debug )
            print( GetType().ToString() + " - OnReceiveAd() Fired." );

        isBannerReady = true;
        isBannerLoading = false;

        // ShowBanner runs before the flag is cleared; because the ready flag is already set, it
        // shows the ad rather than deferring again.
        if ( showIfBannerReady )
        {
            ShowBanner();
            showIfBannerReady = false;
        }
    }

    private void OnFailedToReceiveAd( string error )
    {
        if ( debug )
            print( GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + error );

        // Loading must be cleared before the retry, or LoadBanner's guard would skip the new
        // request. Passing showIfBannerReady keeps a pending show pending.
        isBannerLoading = false;

        if ( !isAdvertsDisabled )
            LoadBanner( showIfBannerReady );
    }

    private void OnAdShown()
    {
        if ( debug )
            print( GetType().ToString() + " - OnAdShown() Fired." );

        isBannerVisible = true;
    }

    private void OnAdHidden()
    {
        if ( debug )
            print( GetType().ToString() + " - OnAdHidden() Fired." );

        isBannerVisible = false;
    }

    private void OnLeaveApplication()
    {
        if ( debug )
            print( GetType().ToString() + " - OnLeaveApplication() Fired." );

        //Call Google Analytics
        GoogleAnalytics.Instance.LogEvent( "AdMob Clicks", "Banner clicked", string.Empty, 0 );
    }

    private void OnReceiveAdInterstitial()
    {
        if ( debug )
            print( GetType().ToString() + " - OnReceiveAdInterstitial() Fired." );

        isInterstitialReady = true;
        isInterstitialLoading = false;

        if ( showIfInterstitialReady )
        {
            ShowInterstitial();
            showIfInterstitialReady = false;
        }
    }

    private void OnFailedToReceiveAdInterstitial( string error )
    {
        if ( debug )
            print( GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + error );

        isInterstitialLoading = false;
        // Retries only while ads are enabled, as the banner path does.
        if ( !isAdvertsDisabled )
            LoadInterstitial( showIfInterstitialReady );
    }

    private void OnPresentScreenInterstitial()
    {
        if ( debug )
            print( GetType().ToString() + " - OnPresentScreenInterstitial() Fired." );

        // A shown interstitial is used up, so ready is cleared here; that lets the
        // LoadInterstitial call in OnDismissScreenInterstitial request a fresh one.
        isInterstitialReady = false;
        isInterstitialVisible = true;
    }

    private void OnDismissScreenInterstitial()
    {
        if ( debug )
            print( GetType().ToString() + " - OnDismissScreenInterstitial() Fired." );

        isInterstitialVisible = false;
        // Preloads the next interstitial without showing it.
        LoadInterstitial();
    }

    private void OnLeaveApplicationInterstitial()
    {
        if ( debug )
            print( GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired." );

        //Call Google Analytics
        GoogleAnalytics.Instance.LogEvent( "AdMob Clicks", "Interstitial clicked", string.Empty, 0 );
    }


#endregion
}
