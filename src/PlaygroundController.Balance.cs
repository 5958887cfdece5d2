using UnityEngine;
using DG.Tweening;

public partial class PlaygroundController
{
	/// <summary>
	/// Degrees the rocker turns for each unit of difference over max_weight: a difference of 5
	/// tilts it by 4.
	/// </summary>
	float max_angle = 20;
	
	/// <summary>
	/// Weighs the right plate, shows both sides and tilts the rocker toward the heavier one. Balanced
	/// plates with characters on the right win the level in arcade and light a star in maths.
	/// </summary>
	void BalancePlates()
	{
		int right_weight = 0;
		string right_string = "";
		for ( int i = 0; i < plate_2.Count; i++ )
		{
			right_weight += plate_2[i].Weight;
			right_string = i == 0 ? plate_2[i].Weight.ToString() : right_string + " + " + plate_2[i].Weight.ToString();
		}
		float t = 0.5f;
		right_balance_bar.DOFillAmount( (float)right_weight/(float)max_weight, t );
		right_text.text = right_string;
		sign_text.text = left_plate_weight > right_weight ? ">" : ( left_plate_weight < right_weight ? "<" : "=" );
		
		// A positive angle turns counter-clockwise and lowers the left plate; the plates stay upright.
		animating = true;
		AudioController.PlaySound(scales_sound, Vector3.zero);
		rocker.DORotate( new Vector3( 0, 0, max_angle * ( left_plate_weight - right_weight ) / max_weight ), t ).OnComplete(() => { animating = false; });
		rocker_left_plate.DORotate( Vector3.zero, t );
		rocker_right_plate.DORotate( Vector3.zero, t );
		
		if ( plate_2.Count == 0 || !CheckBalance() )
			return;
		
		if ( mode == GameMode.ARCADE )
		{
			FinishLevel();
			return;
		}
		
		GameObject star = stars[current_stars++];
		star.SetActive( true );
		star.GetComponent<SpriteRenderer>().DOFade( 1, t );
		AudioController.PlaySound(well_done_sounds[UnityEngine.Random.Range( 0, well_done_sounds.Length )], Vector3.zero);
		is_game_ready = false;
		if ( current_stars == stars.Length )
			FinishLevel();
		else
			ReleaseCharactersOnPlate();
	}
}
