/*
 * Flashes this renderer's material between two textures as a short blink. Start must fetch the
 * material before PlayAnim starts the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuestActionScript : MonoBehaviour {

	public Texture2D[] myTexture;
	private Material myMaterial;

	void Start()
	{
		myMaterial = GetComponent<Renderer>().material;
	}

	void Update () {
		
	}

	IEnumerator StartAnimation()
	{
		int ct = 0;
		// Runs twelve cycles of 0.4 seconds, 4.8 seconds in all, and ends on myTexture[0].
		while(ct < 12)
		{
			myMaterial.SetTexture("_MainTex", myTexture[1]);
			yield return new WaitForSeconds(0.2f);
			myMaterial.SetTexture("_MainTex", myTexture[0]);
			yield return new WaitForSeconds(0.2f);
			ct++;
		}
	}

	public void PlayAnim()
	{
		StartCoroutine(StartAnimation());
	}
}
