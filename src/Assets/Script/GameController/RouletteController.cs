/*
 * Places one instance of each prefab evenly on a circle around this object and spins them.
 * RouletteStart speeds the wheel toward rouletteMaxSpeed, and RouletteStop picks the item to land,
 * after which the wheel eases toward speed 50 until that item sits at the chosen stop point.
 * Update moves the items and LateUpdate eases the speed, both following the move and stop flags
 * that the public calls set.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;


public class RouletteController : MonoBehaviour {

	public enum RouletteState
	{
		XY = 0,
		XZ = 1,
	}

	public enum RouletteStopPoint
	{
		Top = 0,
		Bottom = 1,
		Left = 2,
		Right = 3,
	}

	[HideInInspector]
	public int rouletteItemCount = 0;

	public RouletteState myState = RouletteState.XY;
	public RouletteStopPoint myStopPoint = RouletteStopPoint.Top;
	public float rouletteMaxSpeed;
	public float rouletteRound;

	public GameObject[] prefabRouletteItem;
	private GameObject[] rouletteItems;
	private Material[] itemDefaultMtl;

    /// <summary>
    /// Holds the base angle of each item in degrees, set once when the items are built.
    /// </summary>
    private float[] angles;

    private bool flagRouletteMove;
	private bool flagRouletteStop = true;

	private float stopAngle;

	private float rouletteAngle;
	private float rouletteSpeed;

	/// <summary>
	/// An offset in degrees added to every item angle, so that the chosen item stops at this point.
	/// </summary>
	private int stopPoint;

	[SerializeField]
	public UnityEvent RouletteStopEvent;
	[SerializeField]
	public UnityEvent RouletteStartEvent;

    void Awake() {
        rouletteItems = new GameObject[prefabRouletteItem.Length];
        angles = new float[prefabRouletteItem.Length];

        MakeRouletteItems();

        if (myStopPoint == RouletteStopPoint.Top) {
            stopPoint = 90;
        }
        if (myStopPoint == RouletteStopPoint.Bottom) {
            stopPoint = -90;
        }
        if (myStopPoint == RouletteStopPoint.Right) {
            stopPoint = 0;
        }
        if (myStopPoint == RouletteStopPoint.Left) {
            stopPoint = 180;
        }
    }

    // Update is called once per frame
    void Update() {

        if (flagRouletteMove) {
			CalculateRouletteItemPosition();
		} else {
			float dis = stopAngle - rouletteAngle;
			if (!flagRouletteStop)
				CalculateRouletteItemPositionSlow();
		}
	}

	/// <summary>
	/// Eases speed toward rouletteMaxSpeed while moving, and toward 50 while slowing to a stop, by
	/// a fixed fraction each frame.
	/// </summary>
	void LateUpdate()
	{
		if (flagRouletteMove)
			rouletteSpeed = Mathf.Lerp(rouletteSpeed, rouletteMaxSpeed, 0.03f);
		else if (!flagRouletteStop)
			rouletteSpeed = Mathf.Lerp(rouletteSpeed, 50, 0.05f);
	}

	private bool GetMyStateIsXY()
	{
		return myState == RouletteState.XY;
	}

    /// <summary>
    /// Places a point at distance rouletteRound from this object, on the XY or XZ plane according
    /// to myState; angle 0 lies on +x.
    /// </summary>
    Vector3 GetPosition(float angle) {
		bool stateIsXY = GetMyStateIsXY();
		if (stateIsXY)
		{
			float nx = transform.position.x + rouletteRound * Mathf.Cos(Mathf.Deg2Rad * angle);
			float ny = transform.position.y + rouletteRound * Mathf.Sin(Mathf.Deg2Rad * angle);
			float nz = transform.localPosition.z;

			Vector3 nVec = new Vector3(nx, ny, nz);
            return nVec;
		}
		else
		{
			float nx = transform.position.x + rouletteRound * Mathf.Cos(Mathf.Deg2Rad * angle);
			float ny = transform.position.y;
			float nz = transform.position.z + rouletteRound * Mathf.Sin(Mathf.Deg2Rad * angle);

			Vector3 nVec = new Vector3(nx, ny, nz);
            return nVec;
        }
    }

	void UpdateAngle(ref float angle)
	{
		// Advances 3 degrees per second per unit of speed and wraps at 360, so rouletteAngle stays
		// below 360 while spinning.
		angle += 3 * Time.deltaTime * rouletteSpeed;
		if (angle >= 360) angle -= 360;
	}

	void UpdateAngleStop(ref float angle)
	{
		angle += 3 * Time.deltaTime * rouletteSpeed;
		// The angle is not wrapped here: it climbs until it passes stopAngle, then snaps to it and
		// fires the stop event.
		if (angle > stopAngle)
		{
			flagRouletteStop = true;
			Debug.Log("Roulette Is Stop !!");
			RouletteStopEvent.Invoke();

			angle = stopAngle;
		}
	}

    /// <summary>
    /// Destroys existing children, then instantiates one item per prefab. count is a float, so 360
    /// / count keeps fractions; for example, 4 prefabs sit at 0, 90, 180 and 270.
    /// </summary>
    void MakeRouletteItems() {

		List<GameObject> temp = new List<GameObject>();
		for	(int i = 0; i < transform.childCount; i++)
		{
			temp.Add(transform.GetChild(i).gameObject);
		}
		foreach (GameObject item in temp)
		{
			Destroy(item);
		}

		float count = prefabRouletteItem.Length;
		rouletteItemCount = (int)count;

		float radian = 360 / count;
        float angle = 0;
        for (int i = 0; i < count; i++) {
            GameObject go = Instantiate(prefabRouletteItem[i]) as GameObject;
			rouletteItems[i] = go;
			go.transform.SetParent(transform, false);

            Vector3 nVec = GetPosition(angle);
			go.transform.position = nVec;

			angles[i] = angle;
            angle += radian;
        }
    }

    void CalculateRouletteItemPosition() {

		UpdateAngle(ref rouletteAngle);

		for (int i = 0; i < rouletteItems.Length; i++) {
            float angle = angles[i] + rouletteAngle + stopPoint;
            rouletteItems[i].transform.position = GetPosition(angle);
        }
    }

	void CalculateRouletteItemPositionSlow()
	{
		UpdateAngleStop(ref rouletteAngle);

		for (int i = 0; i < rouletteItems.Length; i++) {
			float angle = angles[i] + rouletteAngle + stopPoint;
			rouletteItems[i].transform.position = GetPosition(angle);
        }
	}

    //Public Func

    public void RouletteStart() {

		if (!flagRouletteMove)
		{
			Debug.Log("Roulette Start !!");
			RouletteStartEvent.Invoke();

			flagRouletteMove = true;
			flagRouletteStop = false;
		}
    }

	/// <summary>
	/// Acts only while spinning. rouletteAngle is below 360, so stopAngle of 720 - angles[n] lies
	/// ahead of it; at the stop, item n sits at 720 + stopPoint, which is the stop point itself.
	/// For example, an item at 90 stops once rouletteAngle reaches 630.
	/// </summary>
	public void RouletteStop(int stopItemNum)
	{
		if (flagRouletteMove)
		{
			flagRouletteMove = false;

			stopAngle = 360 - angles[stopItemNum];
			if (Random.value < 0.5f)
				stopAngle += 360;
			else
				stopAngle += 360;
		}
	}

	/// <summary>
	/// Returns the internal array itself, which Awake fills.
	/// </summary>
	public GameObject[] GetRouletteItems()
	{
		return rouletteItems;
	}
}
