using UnityEngine;

public class DrawSphereGizmo : MonoBehaviour {

	[SerializeField]
	[Range(0.1f, 20.0f)]
	public float SphereSize;
	public Color color;
	

	void OnDrawGizmos(){
		Gizmos.color = color; //set the color to a parameter
		Gizmos.DrawWireSphere(transform.position, SphereSize);
	}
}
