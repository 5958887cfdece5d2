/*
 * Builds in code the game's whole scene: the camera, the managers, four layouts with their
 * buttons, the playground's parts, inactive prefabs and the weight lists, all wired into the
 * scripts' public fields. Make creates each object under an optional parent at a local position,
 * with an optional named sprite, and Layout and Button build on it. Adding a behaviour runs its
 * Awake at once, so fields set after AddComponent are still unset during Awake. Build ends by
 * handing GameManager its controllers in the order of its Scenes and running one frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene that the Unity editor would hold, then runs its first frame. Art and sounds are
/// blank placeholders with names; the sprite of a character or an item is named for its weight,
/// e.g. "pig_6".
/// </summary>
public static class Scene
{
	public static void Build( bool peppa )
	{
		Host.Reset();
		// Made first so that it becomes Camera.main, through which touches are placed and the
		// screen edges found. Its z of -10 keeps it in front of everything built below.
		Make( "Main Camera", null, 0, 0, null, -10 ).AddComponent<Camera>();
		GameManager game = Make( "GameManager" ).AddComponent<GameManager>();
		// GameManager's Awake has already run by this point, so Awake still sees false.
		game.peppa_time = peppa;
		Make( "InputManager" ).AddComponent<InputManager>().touchInputMask = -1;
		Levels levels = Make( "Levels" ).AddComponent<Levels>();
		levels.json_arcade = LevelFile( "arcade.json" );
		levels.json_mathematical = LevelFile( "mathematical.json" );
		Make( "AdmobManager" ).AddComponent<AdmobManager>();
		ManagerGoogle google = Make( "ManagerGoogle" ).AddComponent<ManagerGoogle>();
		RateMeDialog rate = Make( "RateMeDialog" ).AddComponent<RateMeDialog>();
		// A local z of -2 puts the dialog ahead of every other sprite here, all of which sit at
		// world z 0 or more.
		rate.dialog = Make( "rate_dialog", rate.transform, 0, 0, "rate_dialog", -2 );
		rate.package_name = "com.example.scales";
		Make( "Demo" ).AddComponent<DemoScript>().guiSkin = new GUISkin();

		// Not made through Layout, so it stays active. Splash is GameManager's starting scene, and
		// its first LayoutTransition hides it and shows it again within the same call.
		GameObject splash = Make( "SplashLayout", null, 0, 0, "splash" );
		Make( "Duck", splash.transform, 3, -2, "duck" ).AddComponent<Duck>().sound = Clip( "quack" );

		GameObject menu = Layout( "MenuLayout", "menu_background" );
		Button( menu, "PlayArcade", -3, 0, ButtonController.Button.PlayArcade );
		Button( menu, "PlayMathematical", 3, 0, ButtonController.Button.PlayMathematical );
		Button( menu, "Settings", -6, -3.5f, ButtonController.Button.Settings );
		google.purchase_btn = Button( menu, "Purchase", -2, -3.5f, ButtonController.Button.Purchase ).gameObject;
		Button( menu, "MoreGames", 2, -3.5f, ButtonController.Button.MoreGames );
		Button( menu, "Rate", 6, -3.5f, ButtonController.Button.Rate );

		GameObject settings = Layout( "SettingsLayout", "settings_background" );
		Button( settings, "Sounds", -2, 0, ButtonController.Button.Sounds, true );
		Button( settings, "Music", 2, 0, ButtonController.Button.Music, true );
		Button( settings, "Menu", 0, -3, ButtonController.Button.Menu );

		GameObject playground = Layout( "PlaygroundLayout", "sky" );
		PlaygroundController play = Make( "PlaygroundController" ).AddComponent<PlaygroundController>();
		play.self = playground;
		play.character_group = Make( "characters", playground.transform ).transform;
		play.rocker = Make( "rocker", playground.transform, 0, -2, "rocker" ).transform;
		play.rocker_left_plate = Make( "left_plate", play.rocker, -3.5f, 0, "plate" ).transform;
		play.rocker_right_plate = Make( "right_plate", play.rocker, 3.5f, 0, "plate" ).transform;
		play.left_plate_group = Make( "left_items", play.rocker_left_plate, 0, 0.6f ).transform;
		play.right_plate_group = Make( "right_items", play.rocker_right_plate, 0, 0.6f ).transform;
		play.left_balance_bar = Make( "left_bar", playground.transform, -7.5f, -1 ).AddComponent<Image>();
		play.right_balance_bar = Make( "right_bar", playground.transform, 7.5f, -1 ).AddComponent<Image>();
		play.well_done = Make( "well_done", playground.transform, 0, 0, "well_done", -1 );
		// The box is 6 by 3 units, centred on the sign. The sign's world z is 0 (local -1 under
		// the playground's 1), while the playground's buttons sit at world z 1, so a touch where
		// they overlap hits the sign.
		play.well_done.AddComponent<BoxCollider2D>().size = new Vector2( 6, 3 );
		play.well_done.AddComponent<WinnerTouch>();
		play.stars_particles = Make( "stars_particles", playground.transform );
		play.stars_particles.AddComponent<ParticleRenderer>();
		play.stars_particles.AddComponent<ParticleEmitter>();
		GameObject texts = Make( "texts", playground.transform, 0, -4.2f );
		play.text_group = texts.AddComponent<CanvasGroup>();
		play.left_text = Make( "left_text", texts.transform, -3.5f, 0 ).AddComponent<Text>();
		play.sign_text = Make( "sign_text", texts.transform ).AddComponent<Text>();
		play.right_text = Make( "right_text", texts.transform, 3.5f, 0 ).AddComponent<Text>();
		play.stars_group = Make( "stars", playground.transform, 0, 1 );
		// Three stars at local x -1, 0 and 1. BalancePlates lights them in this order, and the
		// level finishes when all three are lit.
		play.stars = new[] { -1, 0, 1 }.Select( x => Make( "star", play.stars_group.transform, x, 0, "star" ) ).ToArray();
		// Clouds at x -5, 0 and 5, with y = 4 - x / 10, which gives 4.5, 4 and 3.5.
		play.clouds = new[] { -5, 0, 5 }.Select( x => Make( "cloud", playground.transform, x, 4 - x / 10f, "cloud" ).transform ).ToArray();
		play.cloud_speed = new[] { 0.5f, -0.3f, 0.4f };
		play.source = play.gameObject.AddComponent<AudioSource>();
		play.music = Clip( "music" );
		play.scales_sound = Clip( "scales" );
		play.spawn_sound = Clip( "spawn" );
		play.move_item = Clip( "move_item" );
		play.winner_sound = Clip( "winner" );
		play.list_move_up_sound = Clip( "list_up" );
		play.list_move_down_sound = Clip( "list_down" );
		play.well_done_sounds = new[] { Clip( "well_done_1" ), Clip( "well_done_2" ) };
		Button( playground, "Menu", -8, 4.3f, ButtonController.Button.Menu );
		Button( playground, "Restart", -6.5f, 4.3f, ButtonController.Button.Restart );
		Button( playground, "Resume", 6.5f, 4.3f, ButtonController.Button.Resume );
		Button( playground, "Pause", 8, 4.3f, ButtonController.Button.Pause );

		// Prefabs are assets, outside the scene's active objects.
		GameObject prefabs = Make( "Prefabs" );
		// Inactive, so none of its children are active in the hierarchy: the host runs no Start or
		// Update for them, and Show and touches skip them. Their clones have no parent after
		// Instantiate, so the clones are active.
		prefabs.SetActive( false );
		GameObject character = Make( "character", prefabs.transform );
		Character script = character.AddComponent<Character>();
		script.render = character.AddComponent<SpriteRenderer>();
		GameObject weight = Make( "weight", character.transform, 0, -0.7f );
		script.text = weight.AddComponent<TextMesh>();
		script.text_render = weight.AddComponent<MeshRenderer>();
		play.character_prefab = character;
		play.item_prefab = Make( "item", prefabs.transform );
		play.item_prefab.AddComponent<SpriteRenderer>();

		// Ten names for weights 1 to 10: mouse becomes mouse_1 and bear becomes bear_10.
		play.arcade_characters_weight = Weights( "mouse cat rabbit dog goat pig sheep cow horse bear" );
		play.arcade_items_weights = Weights( "cherry apple pear orange melon pumpkin bucket box bag barrel" );
		play.mathematical_characters_weight = Weights( "ant bee frog duck hen fox owl wolf deer lion" );
		play.mathematical_items_weights = Weights( "block" );
		play.arcade_peppa_characters_weight = Weights( "peppa" );
		play.arcade_peppa_items_weights = Weights( "peppa_toy" );
		play.mathematical_peppa_characters_weight = Weights( "peppa_friend" );
		play.mathematical_peppa_items_weights = Weights( "peppa_block" );

		// GameManager indexes this array by (int)Scenes, so the order must stay Splash, Menu,
		// Settings, Playground. The menu and settings layouts need only a plain BaseController.
		game.controllers = new[] { Controller<SplashController>( "SplashController", splash ), Controller<BaseController>( "MenuController", menu ), Controller<BaseController>( "SettingsController", settings ), play };
		// This first frame runs Start on every active behaviour, and GameManager's Start inits
		// input and Google, then shows the splash. Behaviours on the hidden layouts start only on
		// a frame after their layout is shown.
		Host.Frame();
	}

	static GameObject Make( string name, Transform parent = null, float x = 0, float y = 0, string sprite = null, float z = 0 )
	{
		GameObject obj = new GameObject( name );
		// The parent is set first because the setter keeps the world position. Coordinates set
		// before it would end up as world ones; set after it, they stay local to the parent.
		obj.transform.parent = parent;
		obj.transform.localPosition = new Vector3( x, y, z );
		if ( sprite != null )
			obj.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
		return obj;
	}

	/// <summary>A layout root, hidden until GameManager shows it.</summary>
	static GameObject Layout( string name, string background )
	{
		GameObject layout = Make( name, null, 0, 0, background, 1 );
		layout.SetActive( false );
		return layout;
	}

	static T Controller<T>( string name, GameObject layout ) where T : BaseController, new()
	{
		T controller = Make( name ).AddComponent<T>();
		controller.self = layout;
		return controller;
	}

	/// <summary>Pictures: up and down, and for a radio button the same when on and when off.</summary>
	static ButtonController Button( GameObject layout, string name, float x, float y, ButtonController.Button type, bool radio = false )
	{
		// The starting picture is the up one, e.g. Sounds_on_up for the Sounds radio button or
		// Menu_up for Menu.
		GameObject obj = Make( name, layout.transform, x, y, name + ( radio ? "_on_up" : "_up" ) );
		// A tap within 0.7 units across and 0.5 up or down of the button's centre hits it.
		obj.AddComponent<BoxCollider2D>().size = new Vector2( 1.4f, 1 );
		ButtonController button = obj.AddComponent<ButtonController>();
		button.type = type;
		button.radio = radio;
		button.click_sound = Clip( "click" );
		// This order is the order of button.sprites. For Music the names are Music_on_up,
		// Music_on_down, Music_off_up, Music_off_down.
		string[] states = radio ? new[] { "on_up", "on_down", "off_up", "off_down" } : new[] { "up", "down" };
		button.sprites = states.Select( state => new Sprite { name = name + "_" + state } ).ToArray();
		return button;
	}

	static AudioClip Clip( string name ) { return new AudioClip { name = name }; }

	static TextAsset LevelFile( string name )
	{
		// Reads the file from src/levels under the program's directory. A missing file throws here
		// and stops the build.
		return new TextAsset( File.ReadAllText( Path.Combine( AppContext.BaseDirectory, "src", "levels", name ) ) );
	}

	/// <summary>Weights 1 to 10, one name each; a single name serves them all.</summary>
	static List<Weights> Weights( string names )
	{
		string[] words = names.Split( ' ' );
		// The index (w - 1) % count cycles through the names. With ten names, weight 3 takes the
		// third, e.g. rabbit_3; with one name, every weight takes it, from peppa_1 to peppa_10.
		return Enumerable.Range( 1, 10 ).Select( w => new Weights { character = new Sprite { name = words[( w - 1 ) % words.Length] + "_" + w }, weight = w } ).ToList();
	}
}
