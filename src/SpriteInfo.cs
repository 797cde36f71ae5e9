/*
 * Serializable description of one sprite image: an atlas element by name, or a single texture.
 */
using UnityEngine;

[System.Serializable]
public class SpriteInfo
{
	public string name;
	public string textureGUID;
	public exAtlas atlas;
	public Texture singleTexture;
}
