/*
 * Shows a prompt to rate the game until the player picks rate now. That choice is saved in
 * PlayerPrefs under ask_key as 1 or 0, and the first run saves 1.
 */
using UnityEngine;

public class RateMeDialog : MonoBehaviour {

	#region SINGLETON PATTERN
    public static RateMeDialog Instance;

    void Awake(){
        Instance = this;
    }
    #endregion


    public GameObject dialog;

    private bool enable;
    private bool need_ask;
    
    private string ask_key = "need_ask";

    // Use this for initialization
    void Start () {	
		Init();
	}

    public string package_name;

    public void Init () {
        enable = false;

        dialog.SetActive(false);

		if(PlayerPrefs.HasKey(ask_key)){
			need_ask = PlayerPrefs.GetInt(ask_key) == 1;
		}
		else{
			need_ask = true;
			PlayerPrefs.SetInt(ask_key, need_ask ? 1 : 0);
		}
	}
		
	public bool IsEnabled(){
		return enable;
	}

	public void EnableDialog(bool _enable){
		enable = _enable;
        dialog.SetActive(enable);
	}

	/// <summary>
	/// Shows the dialog only while need_ask is set. RateLater just hides it, and GoToRate opens the
	/// store page for package_name without clearing the flag.
	/// </summary>
	public void AskRate(){
		EnableDialog(need_ask);
	}

	public void RateLater(){
		EnableDialog(false);
	}

	public void RateNow(){
        need_ask = false;
        PlayerPrefs.SetInt(ask_key, need_ask ? 1 : 0);

		Application.OpenURL("market://details?id=" + package_name);
		EnableDialog(false);
	}

	public void GoToRate(){
		Application.OpenURL("market://details?id=" + package_name);
		EnableDialog(false);
	}
}
