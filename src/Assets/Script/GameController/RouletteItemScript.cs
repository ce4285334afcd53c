/*
 * Replaces this object's material main texture with textureDisplayed.
 */
using UnityEngine;

public class RouletteItemScript : MonoBehaviour {

	public Texture2D textureDisplayed;

	public void ChangeMatDisplayed()
	{
		GetComponent<Renderer>().material.SetTexture("_MainTex", textureDisplayed);
	}
}
