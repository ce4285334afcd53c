/*
 * Runs a store dialog that trades coins for tickets or offers a reward movie, wrapping a GUIDialog
 * that is hidden rather than destroyed on close. ShowDialog enables each purchase button only when
 * the AppManager coin balance covers its price, 8000 coins for one ticket or 20000 for three. It
 * shows the reward button only when a movie is ready. A purchase adds tickets, deducts coins,
 * closes the dialog and has the title controller update its text.
 */
using UnityEngine;

public class TicketStoreDialog : MonoBehaviour
{
  public TitleController titleCtrl = null;
  public GUIDialog dialog = null;
  public UnityEngine.UI.Button btnOneTicket;
  public UnityEngine.UI.Button btnThreeTickets;
  public UnityEngine.UI.Button btnReward;

  private const int OneTciketCoins = 8000;
  private const int ThreeTicketsCoins = 20000;

  void Start()
  {
    btnReward.gameObject.SetActive(false);
  }

  // Update is called once per frame
  void Update ()
  {
	}

  public void ShowDialog()
  {
    dialog.ShowDialog ();

    btnOneTicket.interactable = OneTciketCoins <= AppManager.Instance.data.coinData;
    btnThreeTickets.interactable = ThreeTicketsCoins <= AppManager.Instance.data.coinData;

    btnReward.gameObject.SetActive(AppManager.Instance.ads.IsAdfuriMovieRewardReady());
  }

  public void HideDialog()
  {
    SoundManager.Instance.PlaySE(1);
    dialog.CloseDialogDontDestroy ();
  }

  public void PushedOneTicketButton()
  {
    SoundManager.Instance.PlaySE(0);

    AppManager.Instance.data.AddTickets(1);
    AppManager.Instance.data.UseCoin(OneTciketCoins);

    dialog.CloseDialogDontDestroy ();

    titleCtrl.SetTextAtTicketExchanged();
  }

  public void PushedThreeTicketsButton()
  {
    SoundManager.Instance.PlaySE(0);

    AppManager.Instance.data.AddTickets(3);
    AppManager.Instance.data.UseCoin(ThreeTicketsCoins);

    dialog.CloseDialogDontDestroy ();

    titleCtrl.SetTextAtTicketExchanged();
  }

  public void PushedMovieRewardButton()
  {
    // Readiness is checked again at press time, since the button's visibility was set only when
    // the dialog opened.
    if(!AppManager.Instance.ads.IsAdfuriMovieRewardReady())
    {
      return;
    }
    SoundManager.Instance.PlaySE(0);
    AppManager.Instance.ads.PlayAdfuriMovieReward();
    dialog.CloseDialogDontDestroy ();
  }
}
