/*
 * Holds one hero illustration on a UITexture. Load resolves the hero's avaid through GameData and
 * passes it to LoadIllu, which reads the static texture caches shared by every instance. A zero
 * heroInfoNo4Texture skips loading.
 */
using UnityEngine;
using System.Collections.Generic;


public class HeroTexture : MonoBehaviour
{
    public int heroInfoNo4Texture;
    public UITexture texture;

    [HideInInspector]
    public HeroInfo heroData;

    public static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
    public static Dictionary<string, Texture2D> alpha_textures = new Dictionary<string, Texture2D>();

    public void Load()
    {
        if (heroInfoNo4Texture != 0)
        {
            LoadIllu(GameData.Instance.mHeros.GetHero(heroInfoNo4Texture).avaid);
        }
    }

    public void LoadIllu(string avaid)
    {
        // avaid must already be a key in textures; the dictionary indexer throws
        // KeyNotFoundException otherwise.
        texture.mainTexture = textures[avaid];
 
        if(alpha_textures.ContainsKey(avaid)) // 실루엣에서는 라이브러리에 없으니 스킵
        {
            texture.material.SetTexture("_AlphaTex", alpha_textures[avaid]);
        }
    }
}
