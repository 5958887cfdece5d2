/*
 * Drives a sprite-based on-screen button. Touch callbacks swap its sprite between pressed and
 * released looks, and a release over its collider runs the action chosen by type. Radio buttons
 * also show an on/off state held in is_enabled, which Init reads from the audio settings and the
 * sound and music toggles flip. The actions switch scenes, set the game mode, pause or resume time
 * and audio, start a purchase or open a store page.
 */
using UnityEngine;

public class ButtonController : InputBase
{
    public enum Button
    {
	    Sounds,
	    Music,
	    
	    PlayArcade,
	    Settings,
	    
	    Pause,
	    Resume,
	    Menu,
        Restart,
	    
	    Purchase,
	    MoreGames,
	    PlayMathematical, 
	    Rate
    }

	public Button type;
    /// <summary>
    /// Index 0 is the released look and 1 the pressed look; radio buttons also use 2 and 3 as the
    /// released and pressed looks when is_enabled is false, so they need four entries.
    /// </summary>
    public Sprite[] sprites;
    public bool radio;
    public AudioClip click_sound;

    private SpriteRenderer button_renderer;
    /// <summary>
    /// Picks which sprite pair a radio button shows; non-radio buttons ignore it.
    /// </summary>
    public bool is_enabled = true;

    /// <summary>
    /// The renderer is cached here because Start's Init calls ButtonUp, which uses it, and Awake
    /// runs before Start.
    /// </summary>
    void Awake()
    {
        button_renderer = gameObject.GetComponent<SpriteRenderer>();
    }

	void Start()
	{
        Init();
	}

    public void Init()
    {
        if (radio)
        {
            if (type == Button.Music)
            {
                SwitchRadio(AudioController.IsMusicEnabled());
            }
            else if (type == Button.Sounds)
            {
                SwitchRadio(AudioController.IsSoundsEnabled());
            }
        }
        ButtonUp();
    }

    public void SetButtonState(bool enable)
    {
        is_enabled = enable;
        ButtonUp();
    }

    private void SwitchRadio(bool enable)
    {
        is_enabled = enable;
    }

	public void SoundsButton()
	{
        AudioController.EnableSounds(!AudioController.IsSoundsEnabled());
        // The setting is read back after the toggle, so the sprite shows the new state: if sounds
        // were on, they turn off and the released off sprite at index 2 is shown.
        SetButtonState(AudioController.IsSoundsEnabled());
	}

	public void MusicButton()
	{
        AudioController.EnableMusic(!AudioController.IsMusicEnabled());
        SetButtonState(AudioController.IsMusicEnabled());
	}

	public void PlayArcadeButton()
    {
        PlaygroundController.Instance.SetGameMode(GameMode.ARCADE);
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);

        ManagerGoogle.Instance.ShowFullscreenBanner();
	}

    public void PlayMathematicalButton()
    {
        PlaygroundController.Instance.SetGameMode(GameMode.MATHEMATICAL);
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);

        ManagerGoogle.Instance.ShowFullscreenBanner();
    }

    public void SettingsButton()
    {
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Settings);
    }

    public void MenuButton()
    {
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Menu);
    }

    public void PauseButton()
    {
        // A time scale of 0 stops time-scaled updates and physics until ResumeButton sets it back
        // to 1.
        Time.timeScale = 0;
        AudioController.Pause(true);
    }

    public void ResumeButton()
    {
        Time.timeScale = 1;
        AudioController.Pause(false);
    }

    public void RestartButton()
    {
        GameManager.Instance.LayoutTransition(GameManager.Scenes.Playground);
    }

    public void PurchaseButton()
    {
        BillingManager.Instance.Purchase("admob");
    }

	public void MoreGamesButton()
	{
		Application.OpenURL("market://search?q=pub:Sample+Studio");
	}

	public void RateButton()
	{
		Application.OpenURL("market://details?id=com.FenveVik.scales");
	}

	public void OnButtonPress()
	{
        if (click_sound != null)
        {
            AudioController.PlaySound(click_sound, default(Vector3));
        }
        else
            print("WARNING: Click sound is not attached to button '" + gameObject.name + "'");

		switch (type)
		{
			case Button.Sounds:
				SoundsButton();
				break;
				
			case Button.Music:
				MusicButton();
				break;
				
			case Button.PlayArcade:
				PlayArcadeButton();
				break;

            case Button.PlayMathematical:
                PlayMathematicalButton();
                break;

			case Button.Settings:
				SettingsButton();
				break;
				
			
			case Button.Menu:
				MenuButton();
				break;
				
			case Button.Pause:
				PauseButton();
				break;

            case Button.Resume:
                ResumeButton();
                break;
			
			case Button.Restart:
                RestartButton();
				break;
				
			case Button.Purchase:
				PurchaseButton();
				break;

			case Button.MoreGames:
				MoreGamesButton();
				break;

			case Button.Rate:
				RateButton();
				break;
		}
	}

    public void ButtonDown()
    {
        if (radio)
            button_renderer.sprite = is_enabled ? sprites[1] : sprites[3];
        else
            button_renderer.sprite = sprites[1];
    }

    public void ButtonUp()
    {
        if (radio)
            button_renderer.sprite = is_enabled ? sprites[0] : sprites[2];
        else
            button_renderer.sprite = sprites[0];
    }

    #region Input
    
    public override bool OnTouchDown(Vector2 point)
    {
        // Claiming focus makes the later move and release events act on this button.
        focus = true;
        InputManager.Instance.SetFocus(GetComponent<InputBase>());
        ButtonDown();

        return true;
    }

    public override bool OnTouchUp(Vector2 point)
    {
        // Without focus the release is ignored, so a touch that already exited triggers nothing.
        if (focus)
        {
            focus = false;
            InputManager.Instance.RemoveFocus(GetComponent<InputBase>());
            ButtonUp();

            // Releasing outside the collider after dragging off the button cancels the press.
            if (gameObject.collider2D.OverlapPoint(point))
            {
                OnButtonPress();
            }
        }

        return true;
    }

    public override bool OnTouchMove(Vector2 point)
    {
        if (focus)
        {
            // The look follows the finger while focus is kept, so dragging back inside and
            // releasing there still fires the action.
            if (gameObject.collider2D.OverlapPoint(point))
            {
                ButtonDown();
            }
            else
            {
                ButtonUp();
            }
        }

        return true;
    }

    public override bool OnTouchExit(Vector2 point)
    {
        // Focus is dropped no matter what, so a following OnTouchUp will not run the action.
        focus = false;
        InputManager.Instance.RemoveFocus(GetComponent<InputBase>());
        ButtonUp();

        return true;
    }

    #endregion
}
