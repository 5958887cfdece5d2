/*
 * Sets up billing and AdMob adverts and decides when they may appear. Interstitials are limited to
 * one per banner_time seconds. The small banner and interstitials are both skipped once adverts
 * are disabled, and then the purchase button is hidden too.
 */
using UnityEngine;

public class ManagerGoogle : MonoBehaviour {

    #region SINGLETON PATTERN
    public static ManagerGoogle Instance;

    void Awake(){
        Instance = this;
    }
    #endregion


    public GameObject purchase_btn;

    private float last_banner_time;
    private float banner_time = 90;

    public void Init(){
        BillingManager.Instance.MapSKU();
        BillingManager.Instance.Init();

        AdmobManager.Instance.Init(true, false);

        // Starting one interval in the past lets the first interstitial show at once: at Time.time
        // 0, 0 - (-90) = 90, which meets the 90-second limit.
        last_banner_time = -banner_time;

        if(AdmobManager.Instance.isAdvertsDisabled){
            purchase_btn.SetActive(false);
        }
    }

    public void InitFacebook(){

    }

    void FacebookPost(){
        
    }

    #region FACEBOOK BUTTON
    public void FacebookButton(){

    }
    #endregion

    public void LoadInterstitialAd(){
        AdmobManager.Instance.LoadInterstitial(false);
    }

    #region SHOW FULLSCREEN BANNER
    public void ShowFullscreenBanner(){
        if(!IsAdmobDisabled()){
            float t = Time.time;

            // A call made inside the interval is dropped, not queued for later.
            if((t - last_banner_time) >= banner_time){
                last_banner_time = t;
                AdmobManager.Instance.ShowInterstitial();
            }
        }
    }
    #endregion

    #region ADMOB ADVERTISE
    public void HideSmallBanner(){
        AdmobManager.Instance.HideBanner();
    }

    public void ShowSmallBanner(){
        if(!IsAdmobDisabled()){
            AdmobManager.Instance.ShowBanner();
        }
    }
    #endregion

    #region HELPER METHODS
    public void DisableAdmob(){
        AdmobManager.Instance.DisableAllAds();

        purchase_btn.SetActive(false);
    }

    public bool IsAdmobDisabled(){
        return AdmobManager.Instance.isAdvertsDisabled;
    }
    #endregion
}
