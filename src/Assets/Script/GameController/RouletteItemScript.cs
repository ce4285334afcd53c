using UnityEngine;

public class RouletteItemScript : MonoBehaviour {

	public Texture2D textureDisplayed;

	public void ChangeMatDisplayed()
	{
		GetComponent<Renderer>().material.SetTexture(0, textureDisplayed);
	}
}
