using UnityEngine;

public class MaterialSetTexture : MonoBehaviour
{
    public Texture2D texture;
    private Material myMaterial;

    void Start()
    {
        myMaterial = GetComponent<Renderer>().material;
        myMaterial.SetTexture(0, texture);
    }

    void Update()
    {

    }
}
