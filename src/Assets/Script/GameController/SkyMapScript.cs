/*
 * Each frame shows the night sky when time is before 6 or from 18 on, and day otherwise.
 */
using UnityEngine;

public class SkyMapScript : MonoBehaviour {

	public float time;
	public Material skyMaterial;
	public Texture[] skyTextures; // 0:昼 1:夜

	void Update()
	{
		bool isNight = time < 6 || time >= 18;
		skyMaterial.SetTexture("_MainTex", skyTextures[isNight ? 1 : 0]);
	}
}
