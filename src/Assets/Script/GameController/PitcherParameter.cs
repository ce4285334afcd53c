/*
 * Holds per-pitcher tuning values, each limited to 0–1 in the Inspector. PitcherController reads
 * them as base and alternate speed, the alternate's chance, a scale on aim scatter and per-type
 * chances for breaking balls.
 */
using UnityEngine;

public class PitcherParameter : MonoBehaviour {

	[Range(0.0f, 1.0f)]
	public float Speed;
	[Range(0.0f, 1.0f)]
	public float RandomSpeed;
	[Range(0.0f, 1.0f)]
	public float RandomSpeedPercent;
	[Range(0.0f, 1.0f)]
	public float Controll;

	[Range(0.0f, 1.0f)]
	public float BreakingBallPercentage;
	[Range(0.0f, 1.0f)]
	public float CircleChange;
	[Range(0.0f, 1.0f)]
	public float Curve;
	[Range(0.0f, 1.0f)]
	public float Slider;
	[Range(0.0f, 1.0f)]
	public float Shuuto;
	[Range(0.0f, 1.0f)]
	public float Sinker;
	[Range(0.0f, 1.0f)]
	public float Fork;
	[Range(0.0f, 1.0f)]
	public float Test;

	void Start () 
	{

	}

	void Update () {
		
	}
}
