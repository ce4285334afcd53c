/*
 * Animates a UI dialog in and out through two Animator bools, FadeIn on this object and ScaleUp on
 * the frame object. ShowDialog activates the object and raises both. CloseDialog lowers them and,
 * after a 0.34-second coroutine wait, hides and destroys the dialog. CloseDialogDontDestroy lowers
 * them and leaves hiding to EndFadeOutAnimation. CloseConfirmDialogYes runs the callback stored by
 * SetConfirmEvent only while ScaleUp is set, so a repeat press during closing is ignored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUIDialog : MonoBehaviour
{
  public GameObject imageDialogFrame = null;
  public Text textMessage = null;
  public GameObject textLevel = null;
  public delegate void confirmAction();
  private confirmAction confirmEvent;
  private bool isDontDestroy;

  public void ShowDialog()
  {
    gameObject.SetActive (true);

    Animator animFade = gameObject.GetComponent<Animator>();
    animFade.SetBool ("FadeIn", true);

    Animator animScale = imageDialogFrame.GetComponent<Animator>();
    animScale.SetBool ("ScaleUp", true);
  }

  public void SetConfirmEvent(confirmAction action)
  {
    confirmEvent = action;
  }

  public void CloseConfirmDialogYes()
  {
    Animator animScale = imageDialogFrame.GetComponent<Animator>();
    if (animScale.GetBool ("ScaleUp"))
    {
      Debug.Log ("CloseConfirmDialogYes");
      CloseDialog();
      confirmEvent();
    }
  }

  public void CloseDialog()
  {
    Animator animScale = imageDialogFrame.GetComponent<Animator>();
    animScale.SetBool ("ScaleUp", false);

    Animator animFade = gameObject.GetComponent<Animator>();
    animFade.SetBool ("FadeIn", false);

    isDontDestroy = false;

    StartCoroutine(DeleteDialog());
  }

  public void CloseDialogDontDestroy()
  {
    Animator animScale = imageDialogFrame.GetComponent<Animator>();
    animScale.SetBool ("ScaleUp", false);

    Animator animFade = gameObject.GetComponent<Animator>();
    animFade.SetBool ("FadeIn", false);

    isDontDestroy = true;
  }

  IEnumerator DeleteDialog()
  {
    yield return new WaitForSeconds(0.34F);

    gameObject.SetActive(false);

    // Destroys the top-level object of this hierarchy as well as this one; when the dialog is
    // itself the root, both calls target the same object.
    Destroy(this.gameObject.transform.root.gameObject);
    Destroy(this.gameObject);
  }

  public void EndFadeOutAnimation()
  {
    if (isDontDestroy)
    {
      gameObject.SetActive(false);
    }
  }

  public void SetMessageText(string msg)
  {
    Debug.Log ("SetMessageText");
    if (textMessage != null) {
      textMessage.text = msg;
    }
  }

  public void SetTextLevel(int level)
  {
    textLevel.SetActive (true);
    Text text = textLevel.GetComponent<Text>();
    // For level 5 the label reads "Lv.5"; the label object is activated first in case it starts
    // hidden.
    text.text = "Lv." + level.ToString();
  }
}
