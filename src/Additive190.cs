/*
 * Has only an empty constructor and empty Start and Update methods.
 */
using UnityEngine;
using MoonShader;

/// <summary>
/// かばう
/// </summary>
public class Additive190 : Additive
{
	public Additive190()
	{
	}

	void Start() {
	}
	void Update() {
	}
}
