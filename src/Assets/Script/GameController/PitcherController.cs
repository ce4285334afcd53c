/*
 * Throws pitches. ThrowBall triggers the throw animation and starts a coroutine that spawns a ball
 * held in the socket, picks its pitch type and waits until AnimThrow sets the release flag. The
 * coroutine then unparents the ball and pushes it toward the strike target with speed, scatter and
 * type-based offsets. PitcherParameter supplies the chances and scales, and the object named
 * Pitcher_9S overrides several of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PitcherController : MonoBehaviour {

	public PitcherParameter myParameter;
	public GameObject prefabBall;
	public Animator myAnimator;
	public Transform ballSocket;
	public Transform strikeTarget;

	private Transform mytransform;

	private bool flagThrowAnim;
	private bool flagLastEnemy;

	private int[] arraySlowBall;
	private int pitchingCount;

	void Start () 
	{
		mytransform = transform;
		// Only the object named exactly Pitcher_9S gets the varied animator speed and its own
		// pitch rules below.
		flagLastEnemy = gameObject.name.Equals("Pitcher_9S");

		arraySlowBall = new int[10];

		// Marks slots with 1, starting at index 0, 1 or 2 and then skipping 1 or 2 ahead each
		// time; for example ran 1 followed by +2 marks indices 1 and 3.
		int ran = Random.Range(0, 3);
		for	(int i = 0; i < arraySlowBall.Length; i++)
		{
			if (i == ran)
			{
				arraySlowBall[i] = 1;
				ran += Random.Range(1, 3);
			}
		}
	}

	void Update () {
		
	}

	/// <summary>
	/// Sets the release flag that ThrowEvent polls; the coroutine clears it after the throw.
	/// </summary>
	public void AnimThrow()
	{
		Debug.Log("AnimThrow !!");
		flagThrowAnim = true;
	}

	public void ThrowBall()
	{
		if (flagLastEnemy)
		{
			if (Random.value < 0.6)
				myAnimator.speed = 0.8f;
			else
				myAnimator.speed = 1.25f;
		}
		
		myAnimator.SetTrigger("ThrowTrigger");

		pitchingCount++;
		
		StartCoroutine(ThrowEvent());
	}

	IEnumerator ThrowEvent()
	{
		GameObject go = Instantiate(prefabBall) as GameObject;
		BallScript goScript = go.GetComponent<BallScript>();
		goScript.Init(myParameter);

		Rigidbody myRigid = goScript.myRigidbody;
		go.transform.position = ballSocket.position;
		go.transform.SetParent(ballSocket);
		
		SelectBallType(goScript);
		Debug.Log("Ball Type : " + goScript.myBallType);

		// The ball rides the socket until AnimThrow is called.
		while (!flagThrowAnim)
		{
			yield return new WaitForEndOfFrame();
		}

		if (flagLastEnemy)
		{
			myAnimator.speed = 1f;
		}

		myRigid.isKinematic = false;
		go.transform.parent = null;
		
		Vector3 nVec = Vector3.Normalize(strikeTarget.position - go.transform.position);
		float randomSpeed = myParameter.RandomSpeed;
		bool flagSp = (Random.value < myParameter.RandomSpeedPercent) ? true : false;
		
		// With chance RandomSpeedPercent, the RandomSpeed value replaces Speed.
		float speed = (flagSp) ? myParameter.RandomSpeed : myParameter.Speed;
		if (speed < 0)
			speed = 0;
		
		// Pitcher_9S throws a straight ball at normal speed, or otherwise a fork at speed 0.21
		// (75% of the time) or a shuuto at 0.70.
		if (flagLastEnemy)
		{
			if (!flagSp)
			{
				goScript.myBallType = BallScript.ThrowBallType.Straight;
			}

			if (flagSp)
			{
				bool b = (Random.value < 0.75) ? true : false;
				goScript.myBallType = (b) ? BallScript.ThrowBallType.Fork : BallScript.ThrowBallType.Shuuto;
				if (b)
				{
					speed = 0.21f;
				}
				if (!b)
				{
					speed = 0.70f;
				}
			}
		}

		// The force scale grows with speed: 0 gives 150, 0.5 gives 275 and 1 gives 400.
		nVec *= 150 + 250*speed;

		float randomX = 0;
		// This uses the integer overload, so randomX is a whole number from -5 to 9.
		randomX = Random.Range(-5, 10);

		float randomY = 0;
		// This uses the float overload, and the upper bound shrinks for slow pitches; for example,
		// speed 0.5 gives a range of -2 to 8.5.
		randomY = Random.Range(-2, 10 - 3*(1-speed));

		if (flagLastEnemy)
		{
			float num = 0.9f;
			if (!flagSp)
				num = 2.0f;

			float rx = 3 + Random.value * 2;
			float ry = 3 + Random.value * 3;
			// Half the time this picks a high offset scaled by num, and otherwise a low one
			// between -5 and -2.
			randomY = (Random.value < 0.5) ? ry * 1.5f * num : -ry + 1;
		}

		nVec.x += randomX * myParameter.Controll;
		nVec.y += randomY * myParameter.Controll;
		// Adds lift that grows as speed drops: speed 0.8 adds 23 and speed 0.2 adds 47.
		nVec.y += 23 + 40*(0.8f-speed);
		if (goScript.myBallType == BallScript.ThrowBallType.Fork)
		{
			nVec.y -= 10;
		}
		if (goScript.myBallType == BallScript.ThrowBallType.Slider)
		{
			nVec.y -= 10;
		}
		if (goScript.myBallType == BallScript.ThrowBallType.Curve)
		{
			nVec.y -= 2;
			nVec.x -= 6;
		}
		if (goScript.myBallType == BallScript.ThrowBallType.Shuuto)
		{
			nVec.y -= 10;
		}
		if (goScript.myBallType == BallScript.ThrowBallType.Sinker)
		{
			nVec.y -= 2;
			nVec.x += 6;
		}
		
		myRigid.AddForce(nVec);
		myRigid.AddRelativeTorque(new Vector3(100, 0.1f, 0.1f));
		
		flagThrowAnim = false;
		
		go.transform.LookAt(strikeTarget.position);
		
		GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().SetBallPointActive(true);
	}

	private void SelectBallType(BallScript bs)
	{
		BallScript.ThrowBallType nBallType = BallScript.ThrowBallType.Straight;

		// One roll decides whether any breaking ball is thrown. Each type then gets its own fresh
		// roll in a fixed order and the first success wins, so later types come up less often than
		// their values alone suggest. If every roll fails, the ball stays Straight.
		if (Random.value <= myParameter.BreakingBallPercentage)
		{
			if (Random.value < myParameter.CircleChange)
			{
				bs.myBallType = BallScript.ThrowBallType.CircleChange;
				return;
			}
			if (Random.value < myParameter.Curve)
			{
				bs.myBallType = BallScript.ThrowBallType.Curve;
				return;
			}
			if (Random.value < myParameter.Slider)
			{
				bs.myBallType = BallScript.ThrowBallType.Slider;
				return;
			}
			if (Random.value < myParameter.Shuuto)
			{
				bs.myBallType = BallScript.ThrowBallType.Shuuto;
				return;
			}
			if (Random.value < myParameter.Sinker)
			{
				bs.myBallType = BallScript.ThrowBallType.Sinker;
				return;
			}
			if (Random.value < myParameter.Fork)
			{
				bs.myBallType = BallScript.ThrowBallType.Fork;
				return;
			}
			if (Random.value < myParameter.Test)
			{
				bs.myBallType = BallScript.ThrowBallType.Test;
				return;
			}
		}

		bs.myBallType = nBallType;
		return;
	}
}
