/*
 * Applies the assigned texture to this object's own material instance once, when the component
 * starts.
 */
using UnityEngine;

public class MaterialSetTexture : MonoBehaviour
{
    public Texture2D texture;
    private Material myMaterial;

    void Start()
    {
        myMaterial = GetComponent<Renderer>().material;
        myMaterial.SetTexture("_MainTex", texture);
    }

    void Update()
    {

    }
}
