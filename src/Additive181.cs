using UnityEngine;
using MoonShader;

/// <summary>
/// 延焼
/// </summary>
public class Additive181 : Additive
{
	public Additive181()
	{
	}
}
