/*
 * Runs one batting-game scene, in either the VS mode, which has a home-run target and ten pitches,
 * or the FREE mode, which ends on misses, along with its score, coin, ad and end-screen handling.
 * Start configures the mode, captures the batter's reset positions and launches SpawnPitcher,
 * which activates a pitcher model and hands off to TestPitching to throw after a random delay.
 * Each frame, PCButton turns a mouse press, drag and release into bat placement and a swing. Other
 * scene components report outcomes through Bathit, HomeRun, Foulball and BallDestroyed.
 * BallDestroyed then chooses the next pitch, a pitcher change, the continue panel or
 * DelayGameEndUI, using the shared counters pitchingCount, homerunCount, homerunDistance and
 * missCount.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;

public class GameController : MonoBehaviour , UGUIAction {

    /// <summary>
    /// Static, so it survives the scene reload started by OnClickRetry, which sets it to true;
    /// Start then skips the VS start panel. No line in this class sets it back to false.
    /// </summary>
    public static bool flatRetry = false;
    public PlayerGamePhase currentPhase;

    public BatterController batterController;
    public PitcherController pitcherController;
    public Transform hitPointTransform;
    public Transform ballPointTransform;

    public CameraController myCamera;
    public GameObject stadiumObj;
    /// <summary>
    /// Both pitcher arrays are indexed by the same pitcher number. EnemyMode 0 activates the entry
    /// from this array and EnemyMode 1 the entry from the strong array; SpawnPitcher bounds both by
    /// this array's length.
    /// </summary>
    public GameObject[] arrayPitchersNormal; //ピッチャーモデル(通常)
    public GameObject[] arrayPitchersStrong; //ピッチャーモデル(強化)

    public CanvasGroup fadeCanvas;
    public GameObject panelGameUI;
    public GameObject panelPauseUI;
    public GameObject panelGameEndUI;

    /// <summary>
    /// Text fields held as arrays carry the same value into several places, and SetAllText rewrites
    /// every element.
    /// </summary>
    public Text[] textPitchingCount;
    public Text[] textHomeRunCount;
    public Text[] textHRBestDistance;
    public Text textHRDistance;
    public Text textCoin;
    public Text textResult;
    public Text textResultDefeat;
    public Text textGameStart;

    public Animator animatorHomeRunText;
    public Animator animatorGameStratPanel;
    public Animator animatorGameSetPanel;
    public Animator animatorHomeRunDistanceText;
    public Animator animatorFoulBallText;
    /// <summary>
    /// DelayGameEndUI fades these groups in one after another. The group at index 4 is only faded
    /// when a gift reward was hit.
    /// </summary>
    public CanvasGroup[] groupGameEndUI;

    public LandscapeController landscapeController;

    public GuestActionScript myGuest;

    /// <summary>
    /// The length of this array is also the FREE-mode miss limit checked in BallDestroyed, and
    /// SetMissCount colours it.
    /// </summary>
    public Image[] imageMissCount;
    public GameObject[] headerUI;
    public ParticleSystem spawnParticle;

    public GameObject panelReward;
    public GameObject buttonReward;
    public GameObject textRewardCoin;
    public GameObject buttonLB;

    public GameObject newRecObj;

    /// <summary>
    /// Camera index 0 is the default view restored by ResetCamera; SetCameraRandom picks any one of
    /// them after a hit.
    /// </summary>
    public GameObject[] arrayCamera;

    /// <summary>
    /// Counts pitches thrown; TestPitching increments it after each throw, and the screen shows 10
    /// minus this value.
    /// </summary>
    [HideInInspector]
    public int pitchingCount;
    [HideInInspector]
    public int homerunCount;
    /// <summary>
    /// Best home-run distance of the game in metres, already including HomeRun's +15 offset; it is
    /// converted to feet only for display and score.
    /// </summary>
    [HideInInspector]
    public float homerunDistance;

    public GameObject objWasabiBonus;
    public Text textWasabiBonusRate; //x1.2

    public GameObject panelContinue; // お父さんモード用

    public Text textTicketNow;
    public Text textTicketAfter;

    private AppManager am; //AppManager
    private SoundManager sm;
    /// <summary>
    /// Set by DelayGameEndUI; once true, SwingBat ignores swing requests.
    /// </summary>
    private bool flagGameEnd;
    /// <summary>
    /// Re-enabled before every pitch in TestPitching and disabled by StadiumColliderFalse.
    /// </summary>
    private MeshCollider[] stadiumColliders; //球場のフェンスとか
    //打ったかどうか
    private bool flagBathit;

    /// <summary>
    /// Decided once in Start and used again at the end of DelayGameEndUI.
    /// </summary>
    private bool flagInterstitial; //インタースティシャル広告表示するかどうか

    private int missCount;
    /// <summary>
    /// Offset added to AppManager.selectedPitcherNum in FREE mode; BallDestroyed advances it every
    /// fifth pitch and wraps it from 8 back to 0.
    /// </summary>
    private int freePitcher;
    /// <summary>
    /// Gates SpawnPitcher's wait loop. It becomes true in FREE mode at Start, on the first mouse
    /// press, or by SpawnPitcher's frame-count timeout.
    /// </summary>
    private bool flagGameReady;

    private bool flagFreeModeNewRecord;

    private bool isUsedContinue; //コンティニューしたかどうか

    //したのが上か
    private bool b1;
    //したのが左か
    private bool b2;
    //したのが右か
    private bool b3;

    //勝利条件
    private int[] winHomeRunNum = {
        3,
        3,
        3,
        3,
        4,
        4,
        5,
        5,
        5
    };

    /// <summary>
    /// Screen position captured on mouse press; while it is still Vector3.zero, SetBatterXY does
    /// nothing.
    /// </summary>
    Vector3 mouthPonintStartVector3 = Vector3.zero;

    /// <summary>
    /// Bat, player and hit-point positions at the moment the current drag began; SetBatterXY
    /// offsets from these.
    /// </summary>
    Vector3 batDefaultPos = Vector3.zero;
    Vector3 playerDefaultPos = Vector3.zero;
    Vector3 hitPointDefaultPos = Vector3.zero;

    /// <summary>
    /// Captured once in Start. They are both the centre of SetBatterXY's clamp box and the
    /// positions ResetBatPoint restores.
    /// </summary>
    Vector3 batResetPos = Vector3.zero;
    Vector3 playerResetPos = Vector3.zero;
    Vector3 hitPointResetPos = Vector3.zero;

    /// <summary>
    /// For example, 100 m becomes (int)(100 * 3.28084) = 328 ft.
    /// </summary>
    private const float M2FEET = 3.28084f; // メートルを飛距離のftに変換するための定数

    // Use this for initialization
    private void Start() {
        am = AppManager.Instance; //シーン開始時にappManager.Instanceを取得する
        // The callback, CallbackWebConfigLoaded, shows the game ad once the web config has loaded.
        am.LoadWebConfig(new Action(this.CallbackWebConfigLoaded));

        //	ゲーム回数カウント
        am.data.CountUpPlayCount();

        //	インタースティシャル判定
        flagInterstitial = am.ads.IsHitInterstitial();
        // The interstitial is requested here so it can be ready when DelayGameEndUI shows it at
        // game end.
        if (flagInterstitial) {
            am.ads.RequestInterstitial();
        }

        sm = SoundManager.Instance;

        //球場コライダーを取得（打球が落ちた時に入るトリガー）
        stadiumColliders = this.stadiumObj.GetComponentsInChildren<MeshCollider>();

        // チケット
        textTicketNow.text = am.data.tickets.ToString();
        // Shows the ticket count now and that count minus one, i.e. before and after spending one
        // ticket on a continue.
        textTicketAfter.text = (am.data.tickets - 1).ToString();

        //お父さんモードパネルを非表示に
        panelContinue.SetActive(false);

        //ピッチャーのスポーンを始めるためのコルーチンを開始
        StartCoroutine(SpawnPitcher());

        //最初の始点は投手の位置
        this.myCamera.flagCameraMove = true;

        // The bat is set before the reset positions are captured further down, so GetBatTransform
        // already refers to the selected bat.
        this.batterController.SetBat(AppManager.selectedBatNum);

        //テキストをデータから適用
        this.SetAllText();

        //ストロングモードの場合、勝利条件（ホームラン数）を1本多くする
        if (TitleController.EnemyMode == 1) {
            // Raises every threshold by one in strong mode; for example, a pitcher needing 4 home
            // runs needs 5. The array is an instance field, so a reloaded scene starts again from
            // the base values.
            for (int i = 0; i < winHomeRunNum.Length; i++) {
                winHomeRunNum[i] = winHomeRunNum[i] + 1;
            }
        }

        // VSモード用の初期化処理
        if (AppManager.currentGamePhase == AppManager.GamePhase.VSGame) {
            // headerUI[0] is the VS header and headerUI[1] the FREE header.
            headerUI[0].SetActive(true);
            headerUI[1].SetActive(false);

            //リトライしてない時用の試合はじめパネル
            if (!flatRetry) {
                //アタック時
                //テキスト設定
                string text = string.Empty;
                //言語判別
                if (Application.systemLanguage == SystemLanguage.Japanese) {
                    //日本語
                    text = "ホームラン" + winHomeRunNum[AppManager.selectedPitcherNum] + "本以上で勝利！";
                    // The Japanese and English messages get different font sizes, 75 and 60.
                    textGameStart.fontSize = 75;
                } else {
                    //英語
                    text = "Victory Condition: " + winHomeRunNum[AppManager.selectedPitcherNum] + " home runs";
                    textGameStart.fontSize = 60;
                }
                textGameStart.text = text;
                // The start panel stays open until SpawnPitcher closes it once flagGameReady is
                // set.
                animatorGameStratPanel.SetBool("flagOpen", true);
            }
            buttonLB.SetActive(false);
            sm.PlayBGM(0);
        }// FREE ゲーム用の初期化処理
        else {
            // FREE mode forces EnemyMode 0, so SpawnPitcher uses the normal models and the night
            // lighting stays off.
            TitleController.EnemyMode = 0;
            headerUI[1].SetActive(true);
            headerUI[0].SetActive(false);
            buttonLB.SetActive(false);
            // FREE mode skips waiting for a click, so SpawnPitcher starts pitching right after the
            // spawn.
            flagGameReady = true;
            sm.PlayBGM(1);
        }

        //ボールポインター（ピンクぽつってやつ）を非表示に
        SetBallPointActive(false);

        //夜のナイター用の照明を非表示に
        landscapeController.SetNighter(false);

        // リセット座標用
        Transform batTransform = batterController.GetBatTransform();
        Transform playerTranform = batterController.Player;
        batResetPos = batTransform.position;
        playerResetPos = playerTranform.position;
        // These reset positions are taken before any drag, so they describe the initial batting
        // stance.
        hitPointResetPos = hitPointTransform.position;

        // 背景によってテキストの色を変更
        if (AppManager.currentGamePhase == AppManager.GamePhase.VSGame) {
            // Repeats the header choice made above, giving the same result for both modes.
            headerUI[0].SetActive(true);
            headerUI[1].SetActive(false);
        } else {
            headerUI[1].SetActive(true);
            headerUI[0].SetActive(false);
        }
        // ナイター用の照明をONに
        landscapeController.SetNighter(TitleController.EnemyMode == 1);

        // ゲームエンド画面ロード
        if (AppManager.currentGamePhase == AppManager.GamePhase.FREEGame) {
            am.InitWebViewForGameEnd();
        }

        // ゲームエンドの画面非表示
        am.HideWebViewForGameEnd();
    }

    /// <summary>
    /// 毎フレームごとの判定
    /// </summary>
    private void Update() {

        // Input is read first, so the ball pointer is then placed for the same frame.
        PCButton();

        //ボールポインターの位置をボールの位置に代入
        SetBallPointPosition();
    }

    //ゲームが終了する時に呼ばれる
    private void OnDestroy() {
    }

    private void CallbackWebConfigLoaded() {
        Debug.Log("CallbackWebConfigLoaded (GameController)");
        if (AppManager.currentGamePhase == AppManager.GamePhase.FREEGame ||
            AppManager.currentGamePhase == AppManager.GamePhase.VSGame) {
            // Game ads are shown only when the phase is one of the two game phases.
            am.ads.ShowAdsGame();
        }
    }

    //ボタン（？）
    private void PCButton() {

        //打った時はリターン
        if (flagBathit) return;

        //GUIを押したときはリターン
        if (IsPointerOverGameObject()) return;

        //Aを押した時にタイムスケールを戻す
        if (Input.GetKeyDown(KeyCode.A)) {
            // Puts time back to normal speed; OnClickPause sets it to 0.
            Time.timeScale = 1f;
        }

        //左クリック中
        if (Input.GetMouseButtonDown(0)) {
            //リトライしてない時
            if (!flagGameReady) {
                // In VS mode the first press is what releases SpawnPitcher's wait loop.
                flagGameReady = true;
            }
            // GetMouseButton is also true in the frame of the press, so SetBatterXY runs right
            // after InitPos with a zero offset.
            InitPos();
        }

        //ドラッグ中
        if (Input.GetMouseButton(0)) {
            SetBatterXY();
        }

        //バットを振る
        if (Input.GetMouseButtonUp(0)) {
            // Releasing the mouse swings; SwingBat ignores the request once the game has ended.
            SwingBat();
        }

        //投球
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift)) {
            // Shift throws a pitch at once, apart from the timing in TestPitching.
            ThrowBall();
        }
    }

    IEnumerator DelayUnityEvent(Action action, float delaytime) {
        // WaitForSeconds uses scaled time, so a pause with timeScale 0 holds back the delayed
        // action.
        yield return new WaitForSeconds(delaytime);
        action();
    }

    //触った時の判定
    public bool IsPointerOverGameObject() {
        // Returns true when the mouse or any current touch is over a UI element; with no
        // EventSystem it returns false.
        EventSystem eventSystem = EventSystem.current;

        if (eventSystem != null) {
            // マウスが上に乗っている
            if (eventSystem.IsPointerOverGameObject()) {
                return true;
            }

            // タッチ操作で触れている指が上に乗っている
            foreach (Touch touch in Input.touches) {
                if (eventSystem.IsPointerOverGameObject(touch.fingerId)) {
                    return true;
                }
            }
        }
        return false;
    }

    public void SetCameraRandom() {
        // The integer Random.Range excludes its maximum, so with 3 cameras num is 0, 1 or 2 and
        // exactly one is left active.
        int num = UnityEngine.Random.Range(0, this.arrayCamera.Length);
        for (int i = 0; i < arrayCamera.Length; i++) {
            bool thisFlag = (i == num) ? true : false;
            arrayCamera[i].SetActive(thisFlag);
        }
    }

    public void ResetCamera() {
        // Activates only camera 0, the default view.
        int num = 0;
        for (int i = 0; i < arrayCamera.Length; i++) {
            bool thisFlag = (i == num) ? true : false;
            arrayCamera[i].SetActive(thisFlag);
        }
    }

    //ボールポインターの位置をボールの位置に代入
    public void SetBallPointPosition() {
        // While the pointer is hidden there is nothing to position, and the tag search is skipped.
        if (!this.ballPointTransform.gameObject.activeSelf) {
            return;
        }
        GameObject ballObj = GameObject.FindWithTag("Ball");
        if (ballObj == null) {
            return;
        }
        // The pointer stops following once the ball's z is more than 3 units below the hit point's
        // z; for example, with hit z = 10, a ball at z = 6.5 is ignored and at z = 8 it is
        // tracked.
        if (ballObj.transform.position.z < hitPointTransform.position.z - 3.0f) return;
        Vector3 pos = ballObj.transform.position;
        // The pointer sits 0.15 below the ball and is flattened onto the hit point's z plane, so
        // it shows where the ball will cross.
        pos.y -= 0.15f;
        pos.z = hitPointTransform.position.z;
        this.ballPointTransform.position = pos;
    }
    public void SetBallPointActive(bool b) {
        this.ballPointTransform.gameObject.SetActive(b);
    }
    public void SetHitPointActive(bool b) {
        this.hitPointTransform.gameObject.SetActive(b);
    }
    public void ShowHomeRunText() {
        // The animator flag lets only the first call per ball count a home run;
        // ResetHomeRunTextAnim clears it in BallDestroyed. The guest animation plays on every
        // call.
        if (!animatorHomeRunText.GetBool("flagOpen")) {
            animatorHomeRunText.SetBool("flagOpen", true);
            this.homerunCount++;
            this.SetAllText();
        }
        myGuest.PlayAnim();
    }
    //ミス数アイコンの描画色の初期化
    public void SetMissCount() {
        for (int i = 0; i < this.imageMissCount.Length; i++) {
            // Misses taken show solid red and the rest faded white; with missCount 2 and 3 images
            // the result is red, red, faded.
            imageMissCount[i].color = (i < this.missCount) ? new Color(1f, 0f, 0f, 1f) : new Color(1f, 1f, 1f, 0.5f);
        }
    }
    //テキスト再描画
    public void SetAllText() {
        foreach (Text t in this.textHomeRunCount) {
            t.text = this.homerunCount.ToString();
        }
        foreach (Text t in this.textPitchingCount) {
            // Remaining pitches are 10 minus pitchingCount, matching the VS end test pitchingCount
            // >= 10.
            int current = 10 - this.pitchingCount;
            string str = current.ToString();
            t.text = str;
        }
        foreach (Text t in this.textHRBestDistance) {
            // The feet value is truncated; a best of 115 m shows as 377 ft.
            t.text = ((int)(this.homerunDistance * M2FEET)) + " ft";
        }
    }

    //ピッチャー出現前のスポーン
    IEnumerator SpawnPitcher() {

        sm.PlaySE(13);

        //エフェクト再生
        spawnParticle.Play();

        // The model swap waits 1 second, so the pitcher appears after the spawn effect has
        // started.
        yield return new WaitForSeconds(1.0f);

        //使用ピッチャーの決定
        int pitcherNum = AppManager.selectedPitcherNum + freePitcher;

        // Only the chosen index is activated, in the variant for the current EnemyMode; every
        // other index has both variants turned off.
        for (var i = 0; i < arrayPitchersNormal.Length; i++) {
            if (i == pitcherNum) {
                if (TitleController.EnemyMode == 0) {
                    this.arrayPitchersNormal[i].SetActive(true);
                    this.arrayPitchersStrong[i].SetActive(false);
                }
                if (TitleController.EnemyMode == 1) {
                    this.arrayPitchersNormal[i].SetActive(false);
                    this.arrayPitchersStrong[i].SetActive(true);
                }
            } else {
                if (TitleController.EnemyMode == 0) {
                    this.arrayPitchersNormal[i].SetActive(false);
                    this.arrayPitchersStrong[i].SetActive(false);
                }
                if (TitleController.EnemyMode == 1) {
                    this.arrayPitchersNormal[i].SetActive(false);
                    this.arrayPitchersStrong[i].SetActive(false);
                }
            }
        }

        // ヘルプ
        if (am.data.helpOn == 0) {
            // On the first play it shows the help dialog and records that it was shown. It waits
            // 0.2 s for the dialog to appear, polls each frame until the object with that name is
            // gone, then waits 1 s more.
            am.gui.ShowDialogHelp();
            am.data.SetHelpOn();

            yield return new WaitForSeconds(0.2f);
            while (GameObject.Find("CanvasDialogHelp(Clone)") != null) {
                yield return new WaitForEndOfFrame();
            }
            yield return new WaitForSeconds(1f);
        }

        // ストロングモード？
        if (TitleController.EnemyMode == 0) {
            // The controller used by ThrowBall is taken from whichever model was just activated.
            pitcherController = arrayPitchersNormal[pitcherNum].GetComponent<PitcherController>();
        }
        if (TitleController.EnemyMode == 1) {
            pitcherController = arrayPitchersStrong[pitcherNum].GetComponent<PitcherController>();
        }

        int ct = 0;

        while (!flagGameReady) {
            // In VS mode, if no click arrives, this forces the start after about 500 frames.
            if (ct > 500) {
                flagGameReady = true;
            }
            ct++;
            yield return new WaitForEndOfFrame();
        }

        // The start panel is closed only once play is ready, then the first pitch is scheduled.
        animatorGameStratPanel.SetBool("flagOpen", false);
        StartCoroutine(TestPitching());
    }
    //投球コルーチン
    IEnumerator TestPitching() {

        //フェンスのコライダーを有効に
        foreach (MeshCollider m in stadiumColliders) {
            // Fence colliders are turned back on for each pitch, because StadiumColliderFalse may
            // have disabled them during the last ball.
            m.enabled = true;
        }

        //カメラを制御に
        this.myCamera.flagCameraMove = true;

        //ランダム秒間待機する
        float f = UnityEngine.Random.Range(0f, 1.1f);
        // Waits between 2.0 and 3.1 seconds of scaled time before throwing.
        yield return new WaitForSeconds(2.0f + f);

        //投球
        ThrowBall();

        //テキストを再描画
        SetAllText();

        //投球回数を加算
        pitchingCount++;
    }
    //ドラッグした時のマウスポイント初期化
    void InitPos() {
        // Storing the press point and the current positions makes the drag relative, so the bat
        // does not jump to the pointer.
        mouthPonintStartVector3 = Input.mousePosition;

        // リセット座標用
        Transform batTransform = batterController.GetBatTransform();
        Transform playerTranform = batterController.Player;
        batDefaultPos = batTransform.position;
        playerDefaultPos = playerTranform.position;
        hitPointDefaultPos = hitPointTransform.position;
    }
    //リトライするときの処理
    IEnumerator ResetBatPoint() {
        // After 0.5 s it restores the camera and the Start positions, hides the ball pointer and
        // shows the hit point again for the next pitch.
        yield return new WaitForSeconds(0.5f);
        this.ResetCamera();
        Transform batTransform = batterController.GetBatTransform();
        Transform playerTranform = batterController.Player;
        batTransform.position = this.batResetPos;
        playerTranform.position = this.playerResetPos;
        hitPointTransform.position = hitPointResetPos;
        this.SetBallPointActive(false);
        this.SetHitPointActive(true);
    }
    //バットをドラッグした時の位置をキーボード入力座標に反映させる
    void SetBatterXY() {

        if (mouthPonintStartVector3 == Vector3.zero) {
            return;
        }

        // distance is the depth used for ScreenToWorldPoint. Horizontal movement is clamped to
        // ±1.6 and vertical movement to -0.6..+1.2 around the reset positions.
        float distance = 5.0f;
        float MAX = 1.6f;
        float MIN = -1.6f;

        //ボールが来ているとき用?
        float hMax = 1.2f;
        float hMin = -0.6f;

        Transform batTransform = batterController.GetBatTransform();
        Transform playerTranform = batterController.Player;

        mouthPonintStartVector3.z = distance;

        Vector3 screenPoint = Input.mousePosition;
        screenPoint.z = distance;

        //ドラッグした位置から差を算出
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(mouthPonintStartVector3) - Camera.main.ScreenToWorldPoint(screenPoint);

        //バットの位置を現在位置として再定義
        Vector3 batPos = batDefaultPos;
        batPos.y = batDefaultPos.y - worldPoint.y;
        batPos.x = batDefaultPos.x - worldPoint.x;

        //リミット処理
        if (batPos.x < batResetPos.x + MIN) batPos.x = batResetPos.x + MIN;
        if (batPos.y < batResetPos.y + hMin) batPos.y = batResetPos.y + hMin;
        if (batPos.x > batResetPos.x + MAX) batPos.x = batResetPos.x + MAX;
        if (batPos.y > batResetPos.y + hMax) batPos.y = batResetPos.y + hMax;

        Vector3 hitPos = hitPointDefaultPos;
        hitPos.y = hitPos.y - worldPoint.y;
        hitPos.x = hitPos.x - worldPoint.x;

        //リミット処理
        if (hitPos.x < hitPointResetPos.x + MIN) hitPos.x = hitPointResetPos.x + MIN;
        if (hitPos.y < hitPointResetPos.y + hMin) hitPos.y = hitPointResetPos.y + hMin;
        if (hitPos.x > hitPointResetPos.x + MAX) hitPos.x = hitPointResetPos.x + MAX;
        if (hitPos.y > hitPointResetPos.y + hMax) hitPos.y = hitPointResetPos.y + hMax;
        hitPointTransform.position = hitPos;

        //バッターの位置を現在位置として再定義
        Vector3 playerPos = playerDefaultPos;
        // The player's x is added rather than subtracted, so the player moves opposite to the bat;
        // the same 0.5 drag moves the player by -0.5.
        playerPos.x = playerDefaultPos.x + worldPoint.x;

        //リミット処理
        if (playerPos.x < playerResetPos.x + MIN) playerPos.x = playerResetPos.x + MIN;
        if (playerPos.x > playerResetPos.x + MAX) playerPos.x = playerResetPos.x + MAX;

        batTransform.position = batPos;
        playerTranform.position = playerPos;
    }

    //打った時にフラグをtrueに
    public void Bathit() {
        // Starts the hit state: input is blocked, both pointers are hidden, and a random camera is
        // chosen until BallDestroyed resets it.
        this.flagBathit = true;
        this.SetHitPointActive(false);
        this.SetBallPointActive(false);

        //忘れないように
        this.SetAllText();
        this.SetCameraRandom();
    }

    //球場のコライダーを無効にする
    public void StadiumColliderFalse() {
        // Disables the fence colliders until TestPitching re-enables them on the next pitch.
        foreach (MeshCollider m in stadiumColliders) {
            m.enabled = false;
        }
    }

    //ホームラン演出
    public void HomeRun(float distance) {
        // Adds 15 m before display and record. A distance of 100 becomes 115 m, shown as (int)(115
        // * 3.28084) = 377 ft.
        float capulatedDistance = (distance + 15f);
        textHRDistance.text = ((int)(capulatedDistance * M2FEET)) + " ft";

        if (!animatorHomeRunDistanceText.GetBool("flagOpen")) {
            animatorHomeRunDistanceText.SetBool("flagOpen", true);
        }

        // Keeps only the longest distance; it feeds the best-distance text, the coin formulas and
        // the FREE score.
        this.homerunDistance = (this.homerunDistance < capulatedDistance) ? capulatedDistance : this.homerunDistance;
        //遅延呼出
        StartCoroutine(this.DelayUnityEvent(() => SetAllText(), 2f));
    }
    //ファウルボールが落ちた処理
    public void Foulball() {
        // Reacts only on the first foul per ball, and its sound plays only in Japanese.
        if (!animatorFoulBallText.GetBool("flagOpen")) {
            animatorFoulBallText.SetBool("flagOpen", true);

            if (Application.systemLanguage == SystemLanguage.Japanese) {
                //日本語
                sm.PlaySE(16);
            }
        }
    }
    //すべてのホームラン画像のアニメーション状態を初期化する
    void ResetHomeRunTextAnim() {
        // Clears all three result animations so the next ball's HomeRun and Foulball can fire
        // again.
        if (animatorHomeRunText.GetBool("flagOpen")) {
            animatorHomeRunText.SetBool("flagOpen", false);
        }
        if (animatorHomeRunDistanceText.GetBool("flagOpen")) {
            animatorHomeRunDistanceText.SetBool("flagOpen", false);
        }
        if (animatorFoulBallText.GetBool("flagOpen")) {
            animatorFoulBallText.SetBool("flagOpen", false);
        }
    }

    //打たないで落ちたか
    public void BallDestroyed(bool result) {
        // Runs a full garbage collection after every ball.
        GC.Collect();
        this.SetAllText();
        this.ResetCamera();

        // result false means the ball ended without being hit; that counts as a miss.
        if (!result) {
            this.missCount++;
            this.SetMissCount();
            Debug.Log("Miss !!");
        }

        ResetHomeRunTextAnim();
        // Clearing the hit flag lets PCButton accept input again.
        this.flagBathit = false;

        // Game End ?
        if (AppManager.currentGamePhase == AppManager.GamePhase.VSGame &&
            pitchingCount >= 10) {
            // In VS mode the game ends on any ball once ten pitches have been thrown.
            Debug.Log("Game End !!");
            StartCoroutine(this.DelayGameEndUI());
            StartCoroutine(this.ResetBatPoint());
            return;
        }

        // In FREE mode the game ends when misses reach the number of miss icons.
        if (AppManager.currentGamePhase == AppManager.GamePhase.FREEGame) {

            // ミス上限 GAME END
            if (this.missCount >= this.imageMissCount.Length) {

                // お父さんモード ?
                if ( 0 < am.data.tickets && !isUsedContinue) { //お父さんモード、一回コンティニューしたら出さない
                    // The continue panel appears only with a ticket in hand and no continue used
                    // yet, when more than 5 home runs fall within 6 below the best up to the best.
                    // With a best of 12, scores 6 through 12 qualify. The method then returns
                    // without resetting, waiting for OnClickContinueYes or OnClickContinueNo.
                    if (5 < this.homerunCount && (am.data.freeBestScore - 6) <= homerunCount && homerunCount <= am.data.freeBestScore) {
                        // パネルを表示する
                        panelContinue.SetActive(true);

                        // V2 パネル内クリエイトして動的に処理する for AndroidM 2017/11/09
                        var animator = panelContinue.GetComponent<Animator>();
                        // Playing the idle state first makes the Show trigger start from a known
                        // state.
                        animator.Play("Idol");
                        animator.SetTrigger("Show");

                        return;
                    }
                }

                Debug.Log("Game End !!");
                StartCoroutine(this.DelayGameEndUI());
                StartCoroutine(this.ResetBatPoint());
                return;
            } else if (this.pitchingCount % 5 == 0) {
                // On every fifth pitch the pitcher offset advances through 0..8. SpawnPitcher
                // itself starts TestPitching, so no pitch is scheduled here.
                this.freePitcher++;
                if (freePitcher > 8)
                    freePitcher = 0;
                StartCoroutine(this.SpawnPitcher());
                StartCoroutine(this.ResetBatPoint());
                return;
            }
        }

        // The normal case: reset the batter, then schedule the next pitch.
        StartCoroutine(this.ResetBatPoint());
        StartCoroutine(this.TestPitching());
    }

    private void ContinueGame() {
        Debug.Log("ContinueGame !!");
        // Spends a ticket and marks the continue as used, so BallDestroyed will not offer it
        // again.
        am.data.UseTickets();
        isUsedContinue = true;

        //  再チャレンジパネルを非表示にする
        panelContinue.SetActive(false);

        //打てずに落ちるカウントリセット
        missCount = 0;
        // Clearing missCount and redrawing gives the player the full miss allowance back.
        SetMissCount();

        // 投球回数を戻し投球を再開する ※ 何でかピッチャー交代するときあんねん！
        pitchingCount--;

        //　バッタ、ピッチャー位置をもどす
        StartCoroutine(this.ResetBatPoint());
        // pitchingCount was lowered by one just before, and TestPitching raises it again, so the
        // ball that triggered the panel is not counted twice.
        StartCoroutine(this.TestPitching());
    }
    private void ContinueCanceledGameEnd() {
        Debug.Log("ContinueCanceledGameEnd !!");

        //  再チャレンジパネルを非表示にする
        panelContinue.SetActive(false);
        // コンティニュー見送りでゲーム終了
        StartCoroutine(this.DelayGameEndUI());
        //　バッタ、ピッチャー位置をもどす
        StartCoroutine(this.ResetBatPoint());
    }

    // Gift! コインをユーザーにあげる
    public void RewardSuccese() {
        // Shows the reward coin text without changing the coin balance.
        textRewardCoin.SetActive(true);
    }

    public void SetGameEndUI() {
        //ゲームモードによって結果表示を
        bool isAttack = AppManager.currentGamePhase == AppManager.GamePhase.VSGame;
        if (isAttack) {
            // VS win means reaching the pitcher's threshold, which Start raised by one in strong
            // mode.
            bool win = homerunCount >= winHomeRunNum[AppManager.selectedPitcherNum];
            if (win) {
                textResult.gameObject.SetActive(true);
                textResultDefeat.gameObject.SetActive(false);
                if (TitleController.EnemyMode == 0) {
                    am.data.SetPitcherDataNormalClear(AppManager.selectedPitcherNum);
                }
                if (TitleController.EnemyMode == 1) {
                    am.data.SetPitcherDataStrongClear(AppManager.selectedPitcherNum);
                }
            } else {
                textResult.gameObject.SetActive(false);
                textResultDefeat.gameObject.SetActive(true);
            }

            //アタックモード専用スコア算出
            float mag = (float)AppManager.selectedPitcherNum / 10 * (1 + TitleController.EnemyMode);
            int earnCoin = (int)(homerunCount * homerunDistance * (1f + mag));
            if (earnCoin == 0) {
                // When earnCoin is zero, a consolation of 10 to 49 coins is paid, since the
                // integer range excludes 50.
                earnCoin = UnityEngine.Random.Range(10, 50);
            }
            //わさび丼コイン倍率ボーナス
            int coinResult = (int)((float)earnCoin * am.fRateWasabiBonus);
            Debug.Log("WasabiBonusRate:" + am.fRateWasabiBonus + " before coins:" + earnCoin + " after coins:" + coinResult);
            textCoin.text = coinResult.ToString();

            //コイン加算
            am.data.AddCoin(coinResult);
        } else {
            //フリーモードベストスコア?
            flagFreeModeNewRecord = (am.data.freeBestScore < homerunCount);

            //フリーモード専用スコア算出
            am.data.latestScore = this.homerunCount * 1000 + (int)(this.homerunDistance * M2FEET);
            // The score is home runs times 1000 plus the best distance in feet; 8 home runs with a
            // best of 130 m gives 8000 + 426 = 8426.
            am.SendRankingScoreGameEnd(am.data.latestScore);

            // The new-record flag is computed above this line, so it compares against
            // freeBestScore as it stood before this game's score is sent.
            am.data.SendFreeScoreData(homerunCount); //無料モードのスコアを加算

            // FREE coins are home runs times best distance in metres, with no pitcher multiplier.
            int earnCoin = (int)((float)homerunCount * homerunDistance);
            if (earnCoin == 0) {
                earnCoin = UnityEngine.Random.Range(10, 50);
            }
            //わさび丼コイン倍率ボーナス
            int coinResult = (int)((float)earnCoin * am.fRateWasabiBonus);
            Debug.Log("WasabiBonusRate:" + am.fRateWasabiBonus + " before coins:" + earnCoin + " after coins:" + coinResult);
            textCoin.text = coinResult.ToString();

            //コイン加算
            am.data.AddCoin(coinResult);

            textResult.gameObject.SetActive(false);
            textResultDefeat.gameObject.SetActive(false);
        }

        // The bonus row is shown only when the rate exceeds 1, formatted to one decimal, e.g. "x
        // 1.2".
        if (am.fRateWasabiBonus > 1f) {
            //わさび丼トッピングボーナス取得時は取得状況を表示する
            textWasabiBonusRate.text = "x " + am.fRateWasabiBonus.ToString("0.0");
            objWasabiBonus.SetActive(true);
        } else {
            //わさび丼ボーナス無しならUIを非表示にしておく
            objWasabiBonus.SetActive(false);
        }

        //アドフリ ギフトbox経由での ロード成功時のコール
        am.ads.SetAdfuriCallbackObject(this.gameObject);
    }

    // ゲームが終了した時に呼ばれる
    IEnumerator DelayGameEndUI() {

        this.sm.StopBGMFadeOut(0.09f);
        // Set first, so no swing can start during the end sequence.
        flagGameEnd = true;

        // Coins are credited here, before any panel is shown.
        SetGameEndUI();

        // ギフトBOXで成功したかどうかのフラグを取得
        var reward = am.ads.IsHitGiftReward();
        // The reward panel is shown only when the gift check hits; the same flag later decides
        // whether group 4 is faded in.
        panelReward.SetActive(reward);

        animatorGameSetPanel.SetBool("flagOpen", true);
        // The game-set panel stays up for 1 s before the sound plays and 2.5 s after it, in scaled
        // time.
        yield return new WaitForSeconds(1.0f);

        //ホームランと打ってない時の効果音
        if (Application.systemLanguage == SystemLanguage.Japanese) {
            sm.PlaySE(17);
        } else {
            sm.PlaySE(18);
        }
        yield return new WaitForSeconds(2.5f);

        animatorGameSetPanel.SetBool("flagOpen", false);

        // 全バナー非表示
        am.ads.HideAdAll();

        // インタースティシャル表示
        if (flagInterstitial) {
            // Uses the decision made in Start, when the interstitial was requested.
            am.ads.ShowAdsInterstitial();
        }

        // Swaps the game UI for the end UI behind the fade overlay.
        ChangeUIPanel(panelGameUI, panelGameEndUI);

        yield return new WaitForSeconds(0.1f);
        if (AppManager.currentGamePhase == AppManager.GamePhase.FREEGame) {
            // The end-of-game web view is shown only in FREE mode, where Start initialised it.
            am.ShowWebViewForGameEnd();
        }

        yield return new WaitForSeconds(0.5f);

        // 広告表示 コイン広告
        am.ads.ShowAdsEnd();

        if (AppManager.currentGamePhase == AppManager.GamePhase.VSGame) {
            bool win = homerunCount >= winHomeRunNum[AppManager.selectedPitcherNum];
            if (win) {
                sm.PlaySE(11);
            } else {
                sm.PlaySE(12);
            }
        }

        // フリーモードのみ
        if (AppManager.currentGamePhase == AppManager.GamePhase.FREEGame) {
            // フリーモードベストスコア刷新？
            if (flagFreeModeNewRecord) {
                sm.PlaySE(11);
                // Shows the new-record marker and its sound only when the FREE score beat the
                // previous best.
                newRecObj.SetActive(true);
            }
        }

        int ct = 0;
        for (var i = 0; i < groupGameEndUI.Length; i++) {
            while (groupGameEndUI[i].alpha < 1) {
                // 5つめのUIを終了
                if (i == 4 && !reward) {
                    break;
                }

                // Each group fades in at 1.5 alpha per unscaled second, about 0.67 s, then becomes
                // interactable, followed by a 0.3 s pause.
                groupGameEndUI[i].alpha += Time.unscaledDeltaTime * 1.5f;
                yield return new WaitForEndOfFrame();
            }
            groupGameEndUI[i].interactable = true;
            yield return new WaitForSeconds(0.3f);
        }
    }

    //バットを振ったときの処理
    public void SwingBat() {
        if (!flagGameEnd) {
            // Ignored once flagGameEnd is set.
            batterController.SwingBat();
        }
    }
    //投球処理
    public void ThrowBall() {
        // Requires pitcherController, which SpawnPitcher assigns after its first 1-second wait.
        pitcherController.ThrowBall();
    }
    //ボタン押したときの処理

    public void OnClickStart() {

    }
    /// <summary>
    /// Passing true keeps the game UI active under the pause panel. The fade uses unscaled time, so
    /// it still runs after timeScale is set to 0.
    /// </summary>
    public void OnClickPause() {
        //ゲームとポーズを切り替え
        ChangeUIPanel(panelGameUI, panelPauseUI, true);
        //ゲーム停止
        Time.timeScale = 0f;
        //インタースティシャル？
        am.ads.ShowAdsPause();

        //ボタンSE
        sm.PlaySE(0);
    }
    /// <summary>
    /// Restores normal time and the in-game ad.
    /// </summary>
    public void OnClickResume() {
        //ポーズとゲームを切り替え
        ChangeUIPanel(panelPauseUI, panelGameUI);
        //ゲーム開始
        Time.timeScale = 1f;
        //インタースティシャル？
        am.ads.ShowAdsGame();

        //ボタンSE
        sm.PlaySE(1);
    }
    public void OnClickSoundOnOff() {

    }

    public void OnClickLeaderBoard() {
        // Sends the last score stored by SetGameEndUI in FREE mode.
        am.SendRankingScoreButton(am.data.latestScore);

        //ボタンSE
        sm.PlaySE(0);
    }

    public void OnClickRetry() {
        //TimeScaleリセット
        Time.timeScale = 1f;
        //シーンロード
        AppManager.Instance.LoadScene("Game");

        // Set so the reloaded scene's Start skips the VS start panel.
        flatRetry = true;

        //ボタンSE
        sm.PlaySE(0);
    }
    public void OnClickRewardButton() {
        Debug.Log("OnClickHintGetMovieButton");
        am.ads.PlayAdfuriMovieReward(); //広告再生
        // The button hides after one press, so the reward video is requested only once per screen.
        buttonReward.SetActive(false); //押されたら非表示

        //ボタンSE
        sm.PlaySE(0);
    }
    public void OnClickExit() {
        // Time is restored before leaving, since the exit can happen while paused.
        Time.timeScale = 1f;
        sm.StopBGMFadeOut(0.5f);

        sm.PlaySE(1);
        // フリーモード遷移
        if (AppManager.currentGamePhase == AppManager.GamePhase.FREEGame) {
            // The phase is set to the matching selection screen before loading Title; any other
            // phase loads nothing.
            AppManager.currentGamePhase = AppManager.GamePhase.FREEBatSelect;
            AppManager.Instance.LoadScene("Title");
        } else if (AppManager.currentGamePhase == AppManager.GamePhase.VSGame) {
            AppManager.currentGamePhase = AppManager.GamePhase.VSEnemySelect;
            AppManager.Instance.LoadScene("Title");
        }

    }

    // 父さんモードコンティニュー お願いしません
    public void OnClickContinueNo() {
        // Time is restored, and then the game-end sequence runs in place of the continue.
        Time.timeScale = 1f;
        sm.PlaySE(1);
        ContinueCanceledGameEnd();
    }
    // 父さんモードコンティニュー  お願いする
    public void OnClickContinueYes() {
        // Time is restored, and then the ticket is spent and play resumes.
        Time.timeScale = 1f;
        sm.PlaySE(0);
        ContinueGame();
    }

    public void OnClickTwitter() {
        // ゲームエンドの画面非表示
        am.HideWebViewForGameEnd();

        Time.timeScale = 1f;
        sm.PlaySE(1);
        StartCoroutine(am.PostTwitterScreenshot());
    }

    public void OnClickFacebook() {
        // ゲームエンドの画面非表示
        am.HideWebViewForGameEnd();

        Time.timeScale = 1f;
        sm.PlaySE(1);
        StartCoroutine(am.PostFBScreenshot());
    }

    public enum PlayerGamePhase {
        Attack,
        Deffence
    }

    //パネル切り替えする関数達
    public void ChangeUIPanel(GameObject outUI, GameObject inUI) {
        // Fades an overlay in, swaps the panels while the screen is covered, then fades it out.
        StartCoroutine(this.StartUIFadeIN(outUI, inUI));
    }
    public void ChangeUIPanel(GameObject outUI, GameObject inUI, bool active) {
        StartCoroutine(this.StartUIFadeIN(outUI, inUI, active));
    }
    /// <summary>
    /// At 3 alpha per unscaled second, each half of the fade takes about 0.33 s. When active is
    /// true, outUI stays shown instead of hidden.
    /// </summary>
    IEnumerator StartUIFadeIN(GameObject outUI, GameObject inUI, bool active) {
        fadeCanvas.gameObject.SetActive(true);
        while (fadeCanvas.alpha < 1f) {
            fadeCanvas.alpha += Time.unscaledDeltaTime * 3f;
            yield return new WaitForEndOfFrame();
        }
        if (active) {
            outUI.SetActive(true);
        } else {
            outUI.SetActive(false);
        }
        inUI.SetActive(true);

        while (fadeCanvas.alpha > 0f) {
            fadeCanvas.alpha -= Time.unscaledDeltaTime * 3f;
            yield return new WaitForEndOfFrame();
        }
        fadeCanvas.gameObject.SetActive(false);
    }
    IEnumerator StartUIFadeIN(GameObject outUI, GameObject inUI) {
        fadeCanvas.gameObject.SetActive(true);
        while (fadeCanvas.alpha < 1f) {
            fadeCanvas.alpha += Time.unscaledDeltaTime * 3f;
            yield return new WaitForEndOfFrame();
        }
        outUI.SetActive(false);
        inUI.SetActive(true);

        while (fadeCanvas.alpha > 0f) {
            fadeCanvas.alpha -= Time.unscaledDeltaTime * 3f;
            yield return new WaitForEndOfFrame();
        }
        fadeCanvas.gameObject.SetActive(false);
    }

    public void CallbackPlaySuccess(string amount) {
        Debug.Log("CallbackPlaySuccess:" + amount);
        // The amount argument is only logged; the coins come from the ads manager. When it reports
        // zero or less, nothing is added or shown.
        int coins = this.am.ads.numOfGiftRewardCoins();
        if (0 < coins) {
            am.data.AddCoin(coins);

            var t = textRewardCoin.GetComponent<Text>();
            t.text = "+ " + coins;
            textRewardCoin.SetActive(true);
        }
    }
    /*
     * 動画リワード時のコールバック
     */
    private void MovieRewardCallback(ArrayList vars) {
        // vars holds the event type at index 0, the video name at index 1 and an error code at
        // index 2.
        int event_type = (int)vars[0];
        string movie_name = (string)vars[1];
        string error_code = (string)vars[2];

        AdfurikunMovieRewardUtility.ADF_MovieStatus movieStatus = (AdfurikunMovieRewardUtility.ADF_MovieStatus)event_type;
        switch (movieStatus) {
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.START:
            Debug.Log("AdfurikunMovie:準備開始");
            break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PREPARE:
            Debug.Log("AdfurikunMovie:準備完了:" + error_code);
            break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.FAILED:
            Debug.Log("AdfurikunMovie:準備失敗");
            break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_START:
            Debug.Log("AdfurikunMovie:再生開始");
            break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_FINISH:
            Debug.Log("AdfurikunMovie:再生完了");
            // Only a finished playback grants the reward; the video is then reloaded for the next
            // request.
            CallbackPlaySuccess("1");
            AdfurikunMovieRewardUtility.instance.reloadMovieReward();
            break;
        case AdfurikunMovieRewardUtility.ADF_MovieStatus.PLAY_FAILED:
            Debug.Log("AdfurikunMovie:再生失敗");
            break;
        default:
            break;
        }
    }
}
