/*
 * Toggles the scene between two lighting presets: SetNighter sets the sky map's time to 0 or 12,
 * swaps the light material's texture and sets the main light's intensity.
 */
using UnityEngine;

public class LandscapeController : MonoBehaviour
{
	public Material mtlLight;
	public Texture[] textureLight;

	public SkyMapScript skyMap;
	public Light mainLight;
	public GameObject standLight;

	void Start()
	{

	}

	void Update()
	{

	}

	public void SetNighter(bool b)
	{
		if (b)
		{
			skyMap.time = 0;
			mtlLight.SetTexture("_MainTex", textureLight[1]);
			mainLight.intensity = 0.86f;
		}
		else
		{
			skyMap.time = 12;
			mtlLight.SetTexture("_MainTex", textureLight[0]);
			mainLight.intensity = 0.82f;
		}
	}
}
