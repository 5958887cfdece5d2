/*
 * Level lists the weights for a round's two sides; Weights pairs a sprite with its weight and is
 * serializable for the inspector lists. TRANSITION_TYPE names four transition kinds.
 */
using System.Collections.Generic;
using UnityEngine;

public struct Level
{
	/// <summary>
	/// Weights spawned in order on the left plate.
	/// </summary>
	public List<int> left;
	/// <summary>
	/// Weights GenerateList draws first, before its random fillers.
	/// </summary>
	public List<int> right;
}

public enum TRANSITION_TYPE
{
	POSITION,
	ROTATION,
	COLOR,
	SCALE
}

[System.Serializable]
public struct Weights
{
	public Sprite character;
	public int weight;
}
