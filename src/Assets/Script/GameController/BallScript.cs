/*
 * Moves the pitched ball and decides its outcome. The first collision with an object tagged "Bat"
 * sets the ball's velocity from where it met the hit point and from the selected bat's level, then
 * calls GameController.Bathit. Once hit, a HomeRun or Foul trigger reports to GameController, and
 * the ball ends lifeTimeAfterHit seconds after the hit. An unhit ball ends once it falls
 * missDistance behind the hit point. EndBall sets flagEnd, which stops all further updates and
 * triggers.
 */
using UnityEngine;

public class BallScript : MonoBehaviour {

	public enum ThrowBallType
	{
		Straight,
		CircleChange,
		Curve,
		Slider,
		Shuuto,
		Sinker,
		Fork,
		Test
	}

	public ThrowBallType myBallType;
	public Rigidbody myRigidbody;

	public float hitRange = 0.5f; // 芯からこの距離で打球が最弱
	public float minHitSpeed = 15f;
	public float maxHitSpeed = 40f;
	public float lifeTimeAfterHit = 4f;
	public float missDistance = 3f; // バッターをこの距離過ぎたら見逃し

	private GameController gameController;
	private SoundManager sm;
	private bool flagHit;
	private bool flagEnd;
	private float hitTime;

	public void Init(PitcherParameter parameter)
	{
		myRigidbody = GetComponent<Rigidbody>();
		myRigidbody.isKinematic = true;
		gameController = GameObject.FindWithTag("GameController").GetComponent<GameController>();
		sm = SoundManager.Instance;
	}

	void Update()
	{
		if (flagEnd)
			return;

		if (flagHit)
		{
			if (Time.time - hitTime > lifeTimeAfterHit)
				EndBall(true);
		}
		else if (transform.position.z < gameController.hitPointTransform.position.z - missDistance)
		{
			sm.PlaySE((int)SoundManager.SEID.CatcherMitt);
			EndBall(false);
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		// Only the first bat contact counts, because flagHit stays set after it.
		if (flagHit || !collision.gameObject.CompareTag("Bat"))
			return;

		flagHit = true;
		hitTime = Time.time;

		// 芯に近いほど強く、バットのレベルが高いほど速く飛ぶ
		Vector3 offset = transform.position - gameController.hitPointTransform.position;
		offset.z = 0;
		// The depth difference is zeroed first; an offset of 0.1 with hitRange 0.5 gives power 1 -
		// 0.2 = 0.8, and any offset of 0.5 or more gives 0.
		float power = Mathf.Clamp01(1f - offset.magnitude / hitRange);
		int level = AppManager.Instance.data.batData[AppManager.selectedBatNum];
		// With power 0.8, Lerp(15, 40) gives 35; a bat at level 99 multiplies this by 1.5 to 52.5,
		// and level 0 leaves it at 35.
		float speed = Mathf.Lerp(minHitSpeed, maxHitSpeed, power) * (1f + 0.5f * level / 99f);

		// 芯の下を打てばフライ、上を打てばゴロ、左右で引っ張りと流し
		Vector3 direction = new Vector3(-offset.x / hitRange, 0.6f - offset.y / hitRange, 1f);
		// A centred hit goes along (0, 0.6, 1); hitting 0.2 below the hit point raises y to 1.0
		// for a higher flight.
		myRigidbody.velocity = direction.normalized * speed;

		gameController.Bathit();
		// Picks one of three hit sounds: power 0.8 gives BallHitS + 2 (2.392 truncated), and power
		// 0.3 gives BallHitS + 0.
		sm.PlaySE((int)SoundManager.SEID.BallHitS + (int)(power * 2.99f));
	}

	void OnTriggerEnter(Collider other)
	{
		if (!flagHit || flagEnd)
			return;

		if (other.CompareTag("HomeRun"))
		{
			Vector3 distance = transform.position - gameController.hitPointTransform.position;
			// Only horizontal distance counts, because height is zeroed.
			distance.y = 0;
			gameController.HomeRun(distance.magnitude);
			gameController.ShowHomeRunText();
			gameController.StadiumColliderFalse();
			sm.PlaySE((int)SoundManager.SEID.HomeRunCheer);
		}
		else if (other.CompareTag("Foul"))
		{
			gameController.Foulball();
			gameController.StadiumColliderFalse();
		}
	}

	void EndBall(bool hit)
	{
		flagEnd = true;
		Destroy(gameObject);
		gameController.BallDestroyed(hit);
	}
}
