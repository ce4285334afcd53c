/*
 * Drives the title scene's three panels (title, enemy select, bat select), shows one at a time,
 * and sets AppManager's static selections before loading the Game scene. Start reopens the select
 * panel matching the phase left in AppManager, otherwise the title. Enemy and bat buttons are
 * rewired each time their panel opens: locked by clear data and owned bats. The gacha helpers hide
 * every panel behind the roulette. The video reward callback adds one ticket.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class TitleController : MonoBehaviour , UGUIAction {

    /// <summary>
    /// Static, so the normal or strong choice survives scene reloads; it only takes the values 0
    /// and 1.
    /// </summary>
    public static int EnemyMode = 0; // 0:通常 1:強化

    public GameObject panelTitle;
    public GameObject panelEnemySelect;
    public GameObject panelBatSelect;
    public GameObject objRoulette;

    public EnemySelectButtonScript[] enemyButtons;
    public string[] enemyNames;
    public Button[] batButtons;

    public Text textCoin;
    public Text textTicket;
    public Text textRemainingPitcher;
    public Text textEnemyMode;
    public Text textBatName;
    public Text textBatLevel;
    public Text textSound;

    private AppManager am;
    private SoundManager sm;

    private void Start() {
        am = AppManager.Instance;
        sm = SoundManager.Instance;

        //動画リワードのコールバック先
        am.ads.SetAdfuriCallbackObject(this.gameObject);
        am.ShowWebViewForTitle();

        SetAllText();
        SetSoundText();

        //ゲームから戻った時は選択画面から
        if (AppManager.currentGamePhase == AppManager.GamePhase.FREEBatSelect) {
            ShowBatSelect();
        } else if (AppManager.currentGamePhase == AppManager.GamePhase.VSEnemySelect) {
            ShowEnemySelect();
        } else {
            ShowTitle();
        }
        sm.PlayBGM(3);
    }

    //コインとチケット
    public void SetAllText() {
        textCoin.text = am.data.coinData.ToString();
        textTicket.text = am.data.tickets.ToString();
    }

    public void SetTextAtTicketExchanged() {
        SetAllText();
    }

    void SetSoundText() {
        textSound.text = (am.data.seOff == 0) ? "ON" : "OFF";
    }

    //パネル切り替え
    void ShowPanel(GameObject panel) {
        // Passing null, as the gacha view does, hides all three panels.
        panelTitle.SetActive(panel == panelTitle);
        panelEnemySelect.SetActive(panel == panelEnemySelect);
        panelBatSelect.SetActive(panel == panelBatSelect);
    }

    void ShowTitle() {
        AppManager.currentGamePhase = AppManager.GamePhase.Title;
        ShowPanel(panelTitle);
    }

    void ShowEnemySelect() {
        AppManager.currentGamePhase = AppManager.GamePhase.VSEnemySelect;
        SetEnemyButtons();
        ShowPanel(panelEnemySelect);
    }

    /// <summary>
    /// The phase is left unchanged here, so the VS flow stays in VSEnemySelect; OnClickBack and
    /// OnClickStart rely on that.
    /// </summary>
    void ShowBatSelect() {
        SetBatButtons();
        ShowPanel(panelBatSelect);
    }

    //ピッチャー選択ボタン（未開放はロック）
    void SetEnemyButtons() {
        List<int> clearData = (EnemyMode == 0) ? am.data.pitcherClearDataNormal : am.data.pitcherClearDataStrong;
        // A remembered pitcher that is not open in the current mode falls back to 0: choosing 5 in
        // normal and then switching to strong, where 5 is uncleared, resets it.
        if (clearData[AppManager.selectedPitcherNum] == 0) {
            AppManager.selectedPitcherNum = 0;
        }
        for (int i = 0; i < enemyButtons.Length; i++) {
            bool isOpen = clearData[i] > 0;
            // Listeners are cleared first so that reopening the panel does not stack handlers.
            enemyButtons[i].myButton.onClick.RemoveAllListeners();
            enemyButtons[i].SetEnemyButtonInfo(i, enemyNames[i], SetSelectedColor);
            enemyButtons[i].lockImage.SetActive(!isOpen);
            enemyButtons[i].myButton.interactable = isOpen;
        }
        // Colours are refreshed only after every button has its info, so the selected pitcher is
        // highlighted.
        SetSelectedColor();

        int remaining = (EnemyMode == 0) ? am.data.GetRemainigPitcherNormal() : am.data.GetRemainigPitcherStrong();
        textRemainingPitcher.text = remaining.ToString();
        textEnemyMode.text = (EnemyMode == 0) ? "NORMAL" : "STRONG";
    }

    void SetSelectedColor() {
        foreach (EnemySelectButtonScript b in enemyButtons) {
            b.SetSelectedColor(AppManager.selectedPitcherNum);
        }
    }

    //バット選択ボタン（持っているバットのみ）
    void SetBatButtons() {
        for (int i = 0; i < batButtons.Length; i++) {
            // Copies the index because the for variable is shared across iterations; capturing i
            // directly would make every button select 9.
            int n = i;
            // A bat at level 0 is not owned, so its button cannot be pressed.
            batButtons[i].interactable = am.data.batData[i] > 0;
            batButtons[i].onClick.RemoveAllListeners();
            batButtons[i].onClick.AddListener(() => SelectBat(n));
        }
        SetBatText();
    }

    void SelectBat(int n) {
        sm.PlaySE(0);
        AppManager.selectedBatNum = n;
        SetBatText();
    }

    void SetBatText() {
        textBatName.text = am.GetBatNames(AppManager.selectedBatNum);
        textBatLevel.text = "Lv." + am.data.batData[AppManager.selectedBatNum];
    }

    //ボタン押したときの処理
    public void OnClickVSMode() {
        sm.PlaySE(0);
        ShowEnemySelect();
    }

    public void OnClickFreeMode() {
        sm.PlaySE(0);
        AppManager.currentGamePhase = AppManager.GamePhase.FREEBatSelect;
        ShowBatSelect();
    }

    public void OnClickEnemyMode() {
        sm.PlaySE(0);
        // 1 - x flips between 0 (normal) and 1 (strong).
        EnemyMode = 1 - EnemyMode;
        SetEnemyButtons();
    }

    public void OnClickNext() {
        sm.PlaySE(0);
        ShowBatSelect();
    }

    public void OnClickBack() {
        sm.PlaySE(1);
        // From bat select in the VS flow, Back returns to enemy select; from enemy select or free
        // bat select, it returns to the title.
        if (panelBatSelect.activeSelf && AppManager.currentGamePhase == AppManager.GamePhase.VSEnemySelect) {
            ShowEnemySelect();
        } else {
            ShowTitle();
        }
    }

    public void OnClickStart() {
        sm.PlaySE(0);
        // VS keeps the chosen pitcher and mode; free play forces pitcher 0 and normal mode.
        if (AppManager.currentGamePhase == AppManager.GamePhase.VSEnemySelect) {
            AppManager.currentGamePhase = AppManager.GamePhase.VSGame;
        } else {
            AppManager.currentGamePhase = AppManager.GamePhase.FREEGame;
            AppManager.selectedPitcherNum = 0;
            EnemyMode = 0;
        }
        GameController.flatRetry = false;
        am.HideWebViewForTitle();
        am.LoadScene("Game");
    }

    public void OnClickGacha() {
        sm.PlaySE(0);
        am.gui.ShowDialogGacha();
    }

    public void OnClickSoundOnOff() {
        // seOff nonzero means sound is currently off, so isOn is the new state, and both SE and
        // BGM follow the stored SE setting.
        bool isOn = am.data.seOff != 0;
        am.data.SetSE(isOn);
        am.data.SetBGM(isOn);
        sm.ChangeSEOnOff(isOn);
        sm.ChangeBGMOnOff(isOn);
        sm.PlaySE(0);
        sm.PlayBGM(3);
        SetSoundText();
    }

    //ガチャ中はルーレットだけ表示
    void ShowGachaUIPanel() {
        ShowPanel(null);
        objRoulette.SetActive(true);
    }

    void EndGachaUIPanel() {
        objRoulette.SetActive(false);
        SetAllText();
        ShowTitle();
        sm.PlayBGM(3);
    }

    /*
     * 動画リワード時のコールバック（チケット1枚）
     */
    private void MovieRewardCallback(ArrayList vars) {
        // The first callback argument is the status as an int, cast to the enum.
        var movieStatus = (AdfurikunMovieRewardUtility.ADF_MovieStatus)(int)vars[0];
        Debug.Log("AdfurikunMovie:" + movieStatus);
        // Only a finished play grants the ticket and reloads the next video.
        if (movieStatus == AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_FINISH) {
            am.data.AddTickets(1);
            SetAllText();
            AdfurikunMovieRewardUtility.instance.reloadMovieReward();
        }
    }
}
