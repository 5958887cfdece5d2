/*
 * Runs a balance-scale level: Init resets all state, then GenerateLeftPlate spawns the left
 * plate's items one per tween, each tween's completion spawning the next. After the last item it
 * fills the left bar, builds the character list with GenerateList and slides it down, which sets
 * is_game_ready. Moving characters between list and right plate repositions both rows and
 * rebalances the scale. The winner screen, once dismissed through NextLevel, runs ResetPlates and
 * GenerateLeftPlate again. plate_1, plate_2, characters_list and left_plate_weight are shared
 * across all of these, and Init must run first because it creates the lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public delegate void Callback();

public enum GameMode
{
	ARCADE,
	MATHEMATICAL
};

public enum LevelDifficult
{
	EASY,
	MEDIUM,
	HARD
};

public partial class PlaygroundController : BaseController
{
	/// <summary>
	/// Set in Awake; WinnerTouch reaches NextLevel through it.
	/// </summary>
	public static PlaygroundController Instance;
	
	public bool IsGameFinished 	{ get { return is_game_finished; } }
	public bool IsListMoving 	{ get { return is_list_moving; } }
	public bool IsGameReady 	{ get { return is_game_ready; } }
	public bool IsAnimating 	{ get { return animating; } }
	public bool NeedWeight 		{ get { return mode == GameMode.MATHEMATICAL; } }
	
	/// <summary>
	/// Sum of the left items' weights, built up in GenerateLeftPlate and compared against the right
	/// plate in CheckBalance.
	/// </summary>
	private int left_plate_weight = 0;
	/// <summary>
	/// plate_1 holds the left plate's objects; plate_2 holds the right plate's characters in
	/// placement order, so index 0 is the oldest and the first evicted.
	/// </summary>
	private List<GameObject> plate_1;
	private List<Character> plate_2;
	private List<Character> characters_list;
	/// <summary>
	/// Divisor for the left bar fill: a left weight of 8 fills 8/25 = 0.32 of the bar.
	/// </summary>
	private int max_weight = 25;
	
	/// <summary>
	/// Makes EnableList ignore calls while a slide runs.
	/// </summary>
	private bool is_list_moving = false;
	private bool is_game_finished = false;
	private bool is_game_ready = false;
	/// <summary>
	/// True while reposition tweens run; cleared by the callback of the last index.
	/// </summary>
	private bool animating = false;
	
	private Level current_level;
	private int current_level_number = 0;
	private LevelDifficult current_difficult = LevelDifficult.EASY;
	
	//displays
	public Transform character_group;
	public Transform left_plate_group;
	public Transform right_plate_group;
	public Image left_balance_bar;
	public Image right_balance_bar;
	public Transform rocker;
	public Transform rocker_left_plate;
	public Transform rocker_right_plate;
	public GameObject well_done;
	public GameObject stars_particles;
	float list_dx = 1.2f;
	float plate_dx = 0.6f;
	/// <summary>
	/// Right plate capacity per mode; adding past it sends the oldest character back to the list.
	/// </summary>
	int arcade_plate_max_items = 4;
	int mathematical_plate_max_items = 2;
	/// <summary>
	/// Characters generated per level; each draw removes its entry from a copy, so the mode's
	/// character list needs at least this many entries.
	/// </summary>
	int max_item_in_list = 6;
	Vector3 list_item_scale = new Vector3(0.7f, 0.7f, 0.7f);
	Vector3 plate_item_scale = new Vector3(0.9f, 0.9f, 0.9f);
	/// <summary>
	/// Blocks NextLevel while the well-done tween is scaling in or out.
	/// </summary>
	bool winner_animating = false;
	/// <summary>
	/// Running text such as "3 + 5", shown in left_text once the left plate is complete.
	/// </summary>
	string left_string;
	int current_stars = 0;
	public Text left_text;
	public Text right_text;
	public Text sign_text;
	public CanvasGroup text_group;
	public GameObject stars_group;
	public GameObject[] stars;
	
	//prefabs
	public GameObject character_prefab;
	public GameObject item_prefab;
	
	//list of characters
	public List<Weights> arcade_characters_weight;
	public List<Weights> arcade_items_weights;
	public List<Weights> mathematical_characters_weight;
	public List<Weights> mathematical_items_weights;
	bool is_peppa_time = false;
	public List<Weights> arcade_peppa_characters_weight;
	public List<Weights> arcade_peppa_items_weights;
	public List<Weights> mathematical_peppa_characters_weight;
	public List<Weights> mathematical_peppa_items_weights;
	/// <summary>
	/// Each property returns the alternate list when the flag read in Init is set, so the choice
	/// holds until Init runs again.
	/// </summary>
	public List<Weights> ArcadeCharacterList 	{ get { return is_peppa_time ? arcade_peppa_characters_weight : arcade_characters_weight; } }
	public List<Weights> ArcadeItemsList 		{ get { return is_peppa_time ? arcade_peppa_items_weights : arcade_items_weights; } }
	public List<Weights> MathematicalCharacterList 	{ get { return is_peppa_time ? mathematical_peppa_characters_weight : mathematical_characters_weight; } }
	public List<Weights> MathematicalItemsList 		{ get { return is_peppa_time ? mathematical_peppa_items_weights : mathematical_items_weights; } }
	
	//sound
	public AudioSource source;
	public AudioClip music;
	public AudioClip scales_sound;
	public AudioClip spawn_sound;
	public AudioClip move_item;
	public AudioClip winner_sound;
	public AudioClip list_move_up_sound;
	public AudioClip list_move_down_sound;
	public AudioClip[] well_done_sounds;
	
	//clouds
	public Transform[] clouds;
	/// <summary>
	/// Parallel to clouds and needs at least as many entries; a positive speed moves right.
	/// </summary>
	public float[] cloud_speed;
	
	/// <summary>
	/// Compared with current_level_number after each ResetPlates: levels 5 to 9 are MEDIUM and 10
	/// onward are HARD.
	/// </summary>
	int levels_count_for_medium = 5;
	int levels_count_for_hard = 10;
	
	GameMode mode = GameMode.MATHEMATICAL;
	
	/// <summary>
	/// Margin past the screen edge that a cloud must clear before it wraps.
	/// </summary>
	float cloud_size = 2;
	
	void Awake()
	{
		Instance = this;
	}
	
	/// <summary>
	/// Init and every generation step read the mode, so it must be set before Init to apply to the
	/// first level.
	/// </summary>
	public void SetGameMode( GameMode _mode)
	{
		mode = _mode;
	}
	
	/// <summary>
	/// Empties both plates at once while their objects shrink and are destroyed later, then
	/// advances the level. Difficulty only rises here; only Init sets it back to EASY.
	/// </summary>
	public void ResetPlates()
	{
		float t = 0.5f;
		//animate items, destroy obj when animation completed
		for ( int i = plate_2.Count - 1; i >= 0; i-- )
		{
			GameObject obj = plate_2[i].gameObject;
			obj.transform.DOScale( Vector3.zero, t ).SetEase( Ease.InQuad ).OnComplete( () => { Destroy( obj ); } );
			plate_2.RemoveAt(i);
		}
		
		for ( int i = plate_1.Count - 1; i >= 0; i-- )
		{
			GameObject obj = plate_1[i];
			obj.transform.DOScale( Vector3.zero, t ).SetEase( Ease.InQuad ).OnComplete( () => { Destroy( obj ); } );
			plate_1.RemoveAt(i);
		}
		
		plate_2.Clear();
		plate_1.Clear();
		this.left_plate_weight = 0;
		current_stars = 0;
		
		is_game_finished = false;
		is_game_ready = false;
		current_level_number ++;
		if ( current_level_number >= levels_count_for_hard )
			current_difficult = LevelDifficult.HARD;
		else if ( current_level_number >= levels_count_for_medium )
			current_difficult = LevelDifficult.MEDIUM;
	}
	
	public override void Init()
	{
		// Read once per Init; it picks which weight lists the list properties return.
		is_peppa_time = GameManager.Instance.IsPeppaTime();
		
		// Fresh lists are created here, so any other method that touches them needs Init to have
		// run.
		characters_list = new List<Character>();
		plate_1 = new List<GameObject>();
		plate_2 = new List<Character>();
		
		left_balance_bar.fillAmount = 0;
		right_balance_bar.fillAmount = 0;
		
		//reposition for case restart
		character_group.position = new Vector3(0, 4.5f, 0);
		
		left_plate_weight = 0;
		is_game_finished = false;
		is_game_ready = false;
		is_list_moving = false;
		animating = false;
		
		current_level_number = 0;
		current_difficult = LevelDifficult.EASY;
		
		well_done.SetActive( false );
		stars_particles.SetActive( false );
		winner_animating = false;
		text_group.alpha = 0;
		
		// A new game starts with the scale level.
		rocker.transform.rotation = Quaternion.Euler(Vector3.zero);
		rocker_left_plate.transform.rotation = Quaternion.Euler(Vector3.zero);
		rocker_right_plate.transform.rotation = Quaternion.Euler(Vector3.zero);
		
		stars_group.SetActive( mode == GameMode.MATHEMATICAL );
		// Zero-duration fades, each star deactivated when its fade completes.
		DisableStars(true);
		current_stars = 0;
		
		//UI in front
		ParticleRenderer particle_renderer = stars_particles.GetComponent<ParticleRenderer>();
		particle_renderer.sortingLayerName = "Interface";
		particle_renderer.sortingOrder = 1;
		
		// Must run before GenerateLeftPlate, which asks Levels for the first level.
		Levels.Instance.Init();
		GenerateLeftPlate();
		
		AudioController.PlayMusic(source, music, true);
	}
	
	/// <summary>
	/// Destroys list and plate objects at once, without shrink tweens.
	/// </summary>
	public override void Release()
	{
		ReleaseList();
		
		for ( int i = 0; i < plate_1.Count; i++ )
		{
			Destroy( plate_1[i] );
		}
		
		for ( int i = 0; i < plate_2.Count; i++ )
		{
			Destroy( plate_2[i].gameObject );
		}
		
		plate_1.Clear();
		plate_2.Clear();
	}
	
	/// <summary>
	/// Keeps only entries whose weight matches exactly and picks one at random: from weights
	/// [1,2,2,3], weight 2 gives one of the two 2s. With no match, indexing the empty copy throws.
	/// </summary>
	Weights GetItemWithWeight( int weight, List<Weights> list )
	{
		List<Weights> list_copy = new List<Weights>();
		for ( int i = 0; i < list.Count; i++ )
		{
			if ( list[i].weight == weight )
				list_copy.Add( list[i] );
		}
		return list_copy[UnityEngine.Random.Range( 0, list_copy.Count )];
	}
	
	/// <summary>
	/// Spawns one left item per call and chains the next from its tween callback. Only the call
	/// with index 0 fetches a new level; later calls reuse current_level.
	/// </summary>
	public void GenerateLeftPlate(int current_item = 0)
	{
		if ( current_item == 0 )
			current_level = Levels.Instance.GetLevel(mode, current_difficult);
		int max_items = current_level.left.Count;
		List<Weights> list = mode == GameMode.ARCADE ? ArcadeItemsList : MathematicalItemsList;
		Weights item = GetItemWithWeight( current_level.left[current_item], list );
		GameObject obj = Instantiate(item_prefab) as GameObject;
		plate_1.Add(obj);
		
		obj.GetComponent<SpriteRenderer>().sprite = item.character;
		obj.transform.localScale = Vector3.zero;
		AudioController.PlaySound(spawn_sound, Vector3.zero);
		// Runs a second later; by then the lines below this call have already added this item's
		// weight and text, so the final branch sees complete totals.
		obj.transform.DOScale( Vector3.one, 1f ).SetEase( Ease.OutBounce ).OnComplete(() => {
			if ( current_item + 1 < max_items )
			{
				GenerateLeftPlate( current_item + 1 );
			}
			else
			{
				// For left [3,5]: weight 8, bar 0.32, text "3 + 5".
				float delta = (float)left_plate_weight/(float)max_weight;
				left_balance_bar.DOFillAmount( delta, 0.5f );
				text_group.DOFade( 1, 0.5f );
				left_text.text = left_string;
				this.BalancePlates();
				this.GenerateList();
				this.EnableList(true, false, () => { this.is_game_ready = true; } );
			}
		});
		
		obj.transform.parent = left_plate_group;
		// Uses the level's item count, not plate_2's, as the row size: with 2 items, index 0 lands
		// at x -0.3 and index 1 at x 0.3.
		obj.transform.localPosition = GetPlatePositionByIndex( current_item, max_items );
		left_plate_weight += item.weight;
		left_string = current_item == 0 ? item.weight.ToString() : left_string + " + " + item.weight.ToString();
	}
	
	/// <summary>
	/// Fisher-Yates in place: slot i-1 swaps with a random index in [0, i), so every order is
	/// equally likely; the same list is returned.
	/// </summary>
	private List<Character> Shuffle (List<Character> list)  
	{  
		for (int i = list.Count; i > 0; i--)
		{
			int swap = UnityEngine.Random.Range(0,i);
			Character tmp = list[i-1];
			list[i-1] = list[swap];
			list[swap] = tmp;
		}  
		return list;  
	} 
	
	/// <summary>
	/// Copies the source list so picks can be removed without changing the serialized data. The
	/// first right.Count slots use the level's required weights and the rest are random fillers;
	/// removing each pick keeps entries from repeating.
	/// </summary>
	public void GenerateList()
	{
		List<Weights> _list = mode == GameMode.ARCADE ? ArcadeCharacterList : MathematicalCharacterList;
		List<Weights> list = new List<Weights>();
		for ( int i = 0; i < _list.Count; i++ )
		{
			list.Add( _list[i] );
		}
		
		for ( int i = 0; i < max_item_in_list; i++ )
		{
			Weights item;
			if ( i < current_level.right.Count )
				item = GetItemWithWeight( current_level.right[i], list );
			else
				item = list[UnityEngine.Random.Range( 0, list.Count )];
			
			GameObject obj = Instantiate( character_prefab ) as GameObject;
			Character character = obj.GetComponent<Character>();
			character.Init( item.character, item.weight );
			InsertToListByWeight(character);
			character.transform.parent = character_group;
			character.transform.localScale = list_item_scale;
			// Weights is a struct, so this removes the first entry whose sprite and weight are
			// equal.
			list.Remove( item );
		}
		
		// Arcade keeps the list sorted by weight; mathematical mode shuffles it so the required
		// weights are not grouped.
		if ( mode == GameMode.MATHEMATICAL )
			characters_list = Shuffle( characters_list );
		
		for ( int i = 0; i < max_item_in_list; i++ )
		{
			characters_list[i].transform.localPosition = GetListPositionByIndex( i, max_item_in_list );
		}
		
	}
	
	public void ReleaseList()
	{
		for ( int i = 0; i < characters_list.Count; i++ )
		{
			Destroy(characters_list[i].gameObject);
		}
		
		characters_list.Clear();
	}
	
	/// <summary>
	/// Moves the list by 2 units relative to its current y, down to enable and up to disable: from
	/// Init's 4.5 it drops to 2.5. A call made during a slide is dropped along with its callback.
	/// With immediately set, the tween lasts zero seconds but still completes and runs the
	/// callback.
	/// </summary>
	public void EnableList( bool enable, bool immediately = false, Callback callback = null )
	{
		if ( is_list_moving ) return;
		
		float t = immediately ? 0 : 0.5f;
		is_list_moving = true;
		AudioController.PlaySound(enable ? list_move_down_sound : list_move_up_sound, Vector3.zero);
		character_group.DOMoveY( character_group.position.y + (enable ? -2 : 2), t ).OnComplete(()=>{
			is_list_moving = false; 
			if (callback != null)
				callback();
		});
	}
	
	/// <summary>
	/// A size of 0 means the current list count.
	/// </summary>
	public float GetListWidth( int size = 0 )
	{
		if ( size == 0 ) size = characters_list.Count;
		return (float) size * list_dx;
	}
	
	/// <summary>
	/// Centers slots on x = 0: six items, 1.2 apart, span 7.2, so index 0 sits at -3.0 and index 5
	/// at 3.0.
	/// </summary>
	public Vector3 GetListPositionByIndex( int index, int size = 0 )
	{
		if ( size == 0 ) size = characters_list.Count;
		return new Vector3( -GetListWidth(size) / 2 + index * list_dx + list_dx / 2 , 0, 0 );
	}
	
	/// <summary>
	/// Same centering with plate_dx. Earlier indices get a larger z (size 4: index 0 at 0.03, index
	/// 3 at 0), so overlapping items keep a fixed depth order.
	/// </summary>
	public Vector3 GetPlatePositionByIndex( int index, int size = 0 )
	{
		if ( size == 0 ) size = plate_2.Count;
		return new Vector3( - size * plate_dx / 2 + index * plate_dx + plate_dx / 2 , 0, (float) (size - 1 - index) * 0.01f );
	}
	
	/// <summary>
	/// Slides every list item to its slot and shows its weight on arrival. All tweens share one
	/// duration, so the last index's callback clearing animating marks the end of the move.
	/// </summary>
	public void RepositionListItems()
	{
		int size = characters_list.Count;
		float t = 0.5f;
		for ( int i = 0; i < size; i++ )
		{
			// The for variable is shared by all closures, so without this copy every callback
			// would see i == size.
			int k = i;
			animating = true;
			Character item = characters_list[i];
			item.DoLocalMove( GetListPositionByIndex(i), t, () => { 
				if ( k == size - 1 )
				{
					animating = false;
				}
				item.EnableWeight(true);
			});
			item.transform.DOScale( list_item_scale, t );
		}
	}
	
	/// <summary>
	/// Hides plate weights and slides items into place; with balance set, the last index's callback
	/// rebalances the scale after the items arrive. An empty plate starts no tweens, so no
	/// rebalance comes from here.
	/// </summary>
	public void RepositionPlateItems( bool balance = true )
	{
		int size = plate_2.Count;
		float t = 0.5f;
		for ( int i = 0; i < size; i++ )
		{
			int k = i;
			animating = true;
			Character item = plate_2[i];
			item.EnableWeight(false);
			item.DoLocalMove( GetPlatePositionByIndex(i), t, () => { 
				if ( balance )
				{
					if ( k == size - 1 )
					{
						animating = false;
						this.BalancePlates();
					}
				}
			});
			item.transform.DOScale( plate_item_scale, t );
		}
	}
	
	/// <summary>
	/// Arcade mode scans from the end for the last weight not above the new one and inserts after
	/// it, keeping ascending order with equal weights in arrival order: inserting 4 into [2,4,4,7]
	/// gives [2,4,4,4,7]. A lighter weight than all ends at index 0.
	/// </summary>
	public void InsertToListByWeight( Character character )
	{
		if (mode == GameMode.MATHEMATICAL)
		{
			characters_list.Add(character);
		}
		else
		{
			int size = characters_list.Count;
			//sort by weight
			int n = 0;
			for ( int i = size-1; i >= 0; i-- )
			{
				if ( character.Weight >= characters_list[i].Weight )
				{
					n = i+1;
					break;
				}
			}
			characters_list.Insert(n, character);
		}
	}
	
	public bool IsCharacterOnPlate( Character _character )
	{
		return plate_2.Contains(_character);
	}
	
	/// <summary>
	/// Taps are ignored while the well-done tween runs, so one dismissal starts only one reset.
	/// </summary>
	public void NextLevel()
	{
		if ( !winner_animating )
			EnableWinner(false);
	}
	
	/// <summary>
	/// star is a per-iteration local, so each callback deactivates its own star.
	/// </summary>
	void DisableStars( bool immediately = false )
	{
		float t = immediately ? 0 : 0.5f;
		for ( int i = 0; i < stars.Length; i++ )
		{
			GameObject star = stars[i];
			star.GetComponent<SpriteRenderer>().DOFade( 0, t ).OnComplete(()=> { star.SetActive(false);});
		}
	}
	
	/// <summary>
	/// Showing plays the bounce-in; hiding shrinks the banner, then resets the plates and starts
	/// the next level. winner_animating stays true until that generation has begun.
	/// </summary>
	void EnableWinner( bool enable )
	{
		if ( enable )
		{
			well_done.SetActive( true );
			stars_particles.SetActive( true );
			stars_particles.particleEmitter.emit = true;
			winner_animating = true;
			well_done.transform.localScale = Vector3.zero;
			AudioController.PlaySound(winner_sound, Vector3.zero);
			well_done.transform.DOScale( Vector3.one, 0.5f ).SetEase(Ease.OutBounce).OnComplete(()=>{ winner_animating = false;});
		}
		else
		{
			winner_animating = true;
			well_done.transform.DOScale( Vector3.zero, 0.5f ).SetEase(Ease.OutCubic).OnComplete(()=>{ 
				well_done.SetActive( false );
				stars_particles.particleEmitter.emit = false;
				ResetPlates();
				GenerateLeftPlate();
				winner_animating = false;
				if ( mode == GameMode.MATHEMATICAL )
					DisableStars();
			});
		}
	}
	
	/// <summary>
	/// plate_2 is emptied at once, so BalancePlates, run from the index 0 callback, sees an empty
	/// right plate. Every callback sets is_game_ready; with no characters, none run and the flag is
	/// left unchanged.
	/// </summary>
	void ReleaseCharactersOnPlate()
	{
		float t = 0.5f;
		//animate items, destroy obj when animation completed
		for ( int i = plate_2.Count - 1; i >= 0; i-- )
		{
			int k = i;
			GameObject obj = plate_2[i].gameObject;
			obj.transform.DOScale( Vector3.zero, t ).SetEase( Ease.InQuad ).OnComplete( () => { Destroy( obj );
				if ( k == 0 )
				{
					BalancePlates();
				}
				is_game_ready = true;
			} );
			plate_2.RemoveAt(i);
		}
	}
	
	/// <summary>
	/// Clears is_game_ready before the list slides up; the list is destroyed only when the slide
	/// completes.
	/// </summary>
	void FinishLevel()
	{
		EnableWinner(true);
		is_game_finished = true;
		is_game_ready = false;
		Callback callback = delegate{ ReleaseList(); };
		EnableList( false, false, callback );
	}
	
	/// <summary>
	/// Exact comparison: left 8 against right [3,5] is true, against [3,4] false; an empty right
	/// plate sums to 0.
	/// </summary>
	bool CheckBalance()
	{
		int weight = 0;
		foreach(Character character in plate_2)
		{
			weight += character.Weight;
		}
		return weight == left_plate_weight;
	}
	
	/// <summary>
	/// Evicts at most one character, so it holds the cap only when called after each single
	/// addition: in arcade the fifth character sends plate_2[0] back to the list.
	/// </summary>
	void CheckPlateItemsCount()
	{
		if ( ( mode == GameMode.ARCADE && plate_2.Count > arcade_plate_max_items ) ||
				( mode == GameMode.MATHEMATICAL && plate_2.Count > mathematical_plate_max_items ) )
		{
			Character item = plate_2[0];
			plate_2.RemoveAt(0);
			item.transform.parent = character_group;
			InsertToListByWeight(item);
		}
	}
	
	/// <summary>
	/// The character leaves the list before the capacity check, so an evicted character goes back
	/// into the list and both rows slide to their new slots together.
	/// </summary>
	public void PutCharacterOnPlate( Character character )
	{
		AudioController.PlaySound(move_item, Vector3.zero);
		character.transform.parent = right_plate_group;
		plate_2.Add(character);
		characters_list.Remove(character);
		
		CheckPlateItemsCount();
		
		RepositionListItems();
		RepositionPlateItems();
	}
	
	public void RemoveCharacterFromPlate(Character character)
	{
		AudioController.PlaySound(move_item, Vector3.zero);
		character.transform.parent = character_group;
		plate_2.Remove(character);
		InsertToListByWeight(character);
		
		RepositionListItems();
		// Passes false so the scale need not wait for tweens, or for an empty plate that starts
		// none, and rebalances immediately instead.
		RepositionPlateItems(false);
		BalancePlates();
	}
	
	/// <summary>
	/// Called each frame; a cloud wraps once it fully clears an edge: with speed 1, right edge 5
	/// and size 2, it jumps to left - 2 when x passes 7.
	/// </summary>
	public override void Process()
	{
		for ( int i = 0; i < clouds.Length; i++ )
		{
			Vector3 pos = clouds[i].position;
			pos.x += cloud_speed[i] * Time.deltaTime;
			if ( cloud_speed[i] > 0 && pos.x - cloud_size > GetScreen.right )
				pos.x = GetScreen.left - cloud_size;
			if ( cloud_speed[i] < 0 && pos.x + cloud_size < GetScreen.left )
				pos.x = GetScreen.right + cloud_size;
			clouds[i].position = pos;
		}
	}
}
