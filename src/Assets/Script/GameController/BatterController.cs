/*
 * Shows one bat model at a time and starts the swing animation with a sound chosen by the selected
 * bat.
 */
using UnityEngine;

public class BatterController : MonoBehaviour {

	public GameObject[] bats;
	public Transform batTransform;
	public Transform Player;
	public Animator myAnimator;

	public void SetBat(int n)
	{
		for (int i = 0; i < bats.Length; i++)
		{
			bats[i].SetActive(i == n);
		}
	}

	public Transform GetBatTransform()
	{
		return batTransform;
	}

	public void SwingBat()
	{
		myAnimator.SetTrigger("SwingTrigger");
		// Bats 0-2 use SwingS, 3-5 the next SE and 6-8 the one after.
		SoundManager.Instance.PlaySE((int)SoundManager.SEID.SwingS + AppManager.selectedBatNum / 3);
	}
}
