// The scenes and prefabs, built in code as the Unity scene files would hold them: every object the scripts use,
// with its fields set. Art and sound are blank placeholders; pitcher parameters and names are plain data.
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Register must run before any scene loads, because it fills the static prefab fields that Title,
/// Game and Pitcher read.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are filled once inside the Host.Build callback and shared by every later load: the two
    /// dialogs go to GUIController, the ball to each pitcher and the items to the roulette.
    /// </summary>
    static GameObject helpDialog, gachaDialog, ball;
    static GameObject[] rouletteItems;

    public static void Register()
    {
        Host.Build(() =>
        {
            helpDialog = Host.Prefab(HelpDialog());
            gachaDialog = Host.Prefab(GachaDialog());
            ball = Host.Prefab(Ball());
            // Nine roulette prefabs: i = 0 gives "RouletteItem1" with texture "BatDisplayed1", up
            // to "RouletteItem9".
            rouletteItems = Many(9, i => Host.Prefab(RouletteItem(i)));
        });
        // These scene names match the strings that Program loads and that
        // TitleController.OnClickStart passes to LoadScene.
        Host.Scene("Title", Title);
        Host.Scene("Game", Game);
    }

    /// <summary>
    /// Calls make with 0 to n-1 in order, so Many(3, i =&gt; i * 2) gives {0, 2, 4}.
    /// </summary>
    static T[] Many<T>(int n, Func<int, T> make) => Enumerable.Range(0, n).Select(make).ToArray();
    static Texture2D Tex(string name) => new Texture2D { name = name };
    /// <summary>
    /// Sprites("Chara") gives nine sprites named Chara1 to Chara9, one for each enemy button.
    /// </summary>
    static Sprite[] Sprites(string name) => Many(9, i => new Sprite { name = name + (i + 1) });

    /// <summary>
    /// SetParent with worldPositionStays false makes x, y and z local to the parent, and a null
    /// parent leaves the object at the root; the active flag is applied after positioning.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged", float x = 0f, float y = 0f, float z = 0f)
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent?.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, GameObject parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Each method name becomes a persistent onClick listener on target, registered in the order
    /// given; with no names the button has no listeners, as with the enemy and bat buttons that
    /// TitleController wires itself.
    /// </summary>
    static Button Btn(string name, GameObject parent, UnityEngine.Object target = null, params string[] methods)
    {
        GameObject g = Obj(name, parent);
        g.AddComponent<Image>();
        var b = g.AddComponent<Button>();
        foreach (string m in methods) b.onClick.AddPersistentListener(target, m);
        return b;
    }

    /// <summary>
    /// The game-end groups pass alpha 0 and interactable false, so they start transparent and
    /// cannot be clicked.
    /// </summary>
    static CanvasGroup Group(string name, GameObject parent, float alpha = 1f, bool interactable = true)
    {
        var g = Obj(name, parent).AddComponent<CanvasGroup>();
        g.alpha = alpha;
        g.interactable = interactable;
        return g;
    }

    /// <summary>
    /// The root Animator gets an event entry on FadeIn that names EndFadeOutAnimation, and the
    /// frame gets a plain Animator; the level text object is built but starts inactive.
    /// </summary>
    static GUIDialog Dialog(string name, GameObject parent, bool active = true)
    {
        GameObject g = Obj(name, parent, active);
        g.AddComponent<Animator>().AddEvent("FadeIn", false, "EndFadeOutAnimation", 0.3f);
        var d = g.AddComponent<GUIDialog>();
        d.imageDialogFrame = Obj(name + "Frame", g);
        d.imageDialogFrame.AddComponent<Animator>();
        d.textMessage = Label(name + "Message", d.imageDialogFrame);
        d.textLevel = Label(name + "Level", d.imageDialogFrame).gameObject;
        d.textLevel.SetActive(false);
        return d;
    }

    static GameObject HelpDialog()
    {
        GameObject root = Obj("CanvasDialogHelp");
        GUIDialog d = Dialog("DialogHelp", root);
        d.textMessage.text = "Drag the hit point onto the ball's pointer, release to swing.";
        // The close button calls CloseDialog on the dialog component itself.
        Btn("ButtonHelpClose", d.gameObject, d, "CloseDialog");
        return root;
    }

    static GameObject GachaDialog()
    {
        GameObject root = Obj("CanvasDialogGacha");
        var g = root.AddComponent<GachaDialogScript>();
        g.groupImageBG = Group("ImageGachaBG", root);
        // The gacha panel starts inactive, while the stop and end groups start active with alpha
        // 1.
        g.panelGacha = Obj("PanelGacha", root, false);
        g.groupPanelStop = Group("PanelGachaStop", root);
        g.buttonRouletteStop = Btn("ButtonRouletteStop", g.groupPanelStop.gameObject, g, "PlaySEButtonON");
        g.groupPanelEnd = Group("PanelGachaEnd", root);
        // Both dialogs start inactive under the end group; myDialogs holds the question first and
        // the result second.
        GUIDialog ask = Dialog("DialogGacha", g.groupPanelEnd.gameObject, false), result = Dialog("DialogGachaResult", g.groupPanelEnd.gameObject, false);
        ask.textMessage.text = "Spin the roulette for 500 coins?";
        g.myDialogs = new[] { ask, result };
        g.buttonGacha = new[] { Btn("ButtonGachaSpin", ask.gameObject, g, "StartGacha") };
        // Close and OK share one listener pair, so either click runs ChangeTitleUI and then
        // DeleteDialog.
        Btn("ButtonGachaClose", ask.gameObject, g, "ChangeTitleUI", "DeleteDialog");
        Btn("ButtonGachaOK", result.gameObject, g, "ChangeTitleUI", "DeleteDialog");
        g.textCoin = Label("TextGachaCoin", root);
        g.panelCoinReturn = Obj("PanelCoinReturn", root, false);
        return root;
    }

    static GameObject Ball()
    {
        // The "Ball" tag is what CameraController.GetTargetObjectTransform searches for;
        // BallScript.Init later fetches this Rigidbody.
        GameObject g = Obj("Ball", tag: "Ball");
        g.AddComponent<Rigidbody>().mass = 0.145f;
        g.AddComponent<Collider>();
        g.AddComponent<BallScript>();
        return g;
    }

    static GameObject RouletteItem(int i)
    {
        GameObject g = Obj("RouletteItem" + (i + 1));
        // The Renderer is required because RouletteItemScript.ChangeMatDisplayed reaches the
        // material through GetComponent<Renderer>.
        g.AddComponent<Renderer>();
        g.AddComponent<RouletteItemScript>().textureDisplayed = Tex("BatDisplayed" + (i + 1));
        return g;
    }

    static void Sound()
    {
        var sm = Obj("SoundManager", tag: "SoundManager").AddComponent<SoundManager>();
        // The BGM order puts "BGM_Title" at index 3, the index TitleController passes to PlayBGM.
        sm.BGM = new[] { "BGM_VS", "BGM_Free", "BGM_Gacha", "BGM_Title" }.Select(n => new AudioClip(n, 60f)).ToArray();
        // Makes one SE clip for each SEID name, named "SE_" plus that name, in the order
        // Enum.GetNames returns them.
        sm.SE = Enum.GetNames(typeof(SoundManager.SEID)).Select(n => new AudioClip("SE_" + n, 0.5f)).ToArray();
        sm.Voice = new[] { new AudioClip("Voice_Crowd", 2f) };
    }

    /// <summary>
    /// Builds the title scene: the sound manager, the AppManager hub, the title canvas and its
    /// panels, the roulette and the ad panel.
    /// </summary>
    static void Title()
    {
        Sound();
        GameObject app = Obj("AppManager");
        var am = app.AddComponent<AppManager>();
        // Data, WebConfig, GUIController and AdsManager all sit on the AppManager object, and
        // other scripts reach them through AppManager.Instance.
        am.data = app.AddComponent<Data>();
        am.webConfig = app.AddComponent<WebConfig>();
        app.AddComponent<WebRequest>();
        am.gui = app.AddComponent<GUIController>();
        am.gui.prefabCanvasDialogHelp = helpDialog;
        am.gui.prefabCanvasDialogGacha = gachaDialog;
        am.ads = app.AddComponent<AdsManager>();

        GameObject canvas = Obj("CanvasTitle", tag: "GameController");
        var tc = canvas.AddComponent<TitleController>();
        tc.textCoin = Label("TextCoin", canvas);
        tc.textTicket = Label("TextTicket", canvas);

        // The store's titleCtrl points back at the title controller; its dialog starts inactive
        // and opens from ButtonTicketStore's ShowDialog.
        var store = Obj("TicketStore", canvas).AddComponent<TicketStoreDialog>();
        store.titleCtrl = tc;
        store.dialog = Dialog("DialogTicketStore", store.gameObject, false);
        store.btnOneTicket = Btn("ButtonOneTicket", store.dialog.gameObject, store, "PushedOneTicketButton");
        store.btnThreeTickets = Btn("ButtonThreeTickets", store.dialog.gameObject, store, "PushedThreeTicketsButton");
        store.btnReward = Btn("ButtonTicketMovie", store.dialog.gameObject, store, "PushedMovieRewardButton");
        Btn("ButtonTicketClose", store.dialog.gameObject, store, "HideDialog");

        GameObject title = tc.panelTitle = Obj("PanelTitle", canvas);
        var logo = Label("TextTitle", title).gameObject.AddComponent<TextLocalizer>();
        // The localizer's fields are set by name through Host.Set: text, font size and font for
        // each of the two languages.
        Host.Set(logo, "sEnglish", "HOME RUN◆BATTING");
        Host.Set(logo, "sJapanese", "ホームラン◆バッティング");
        Host.Set(logo, "fontSizeJp", 64);
        Host.Set(logo, "fontSizeEn", 56);
        Host.Set(logo, "fontEnglish", new Font { name = "FontEnglish" });
        Host.Set(logo, "fontJapanese", new Font { name = "FontJapanese" });
        // These method names must match TitleController's public OnClick handlers exactly, because
        // persistent listeners bind by name.
        Btn("ButtonVS", title, tc, "OnClickVSMode");
        Btn("ButtonFree", title, tc, "OnClickFreeMode");
        Btn("ButtonGacha", title, tc, "OnClickGacha");
        Btn("ButtonTicketStore", title, store, "ShowDialog");
        Btn("ButtonSound", title, tc, "OnClickSoundOnOff");
        tc.textSound = Label("TextSound", title);

        // The enemy and bat panels start inactive; TitleController.ShowPanel switches between them
        // and the title panel.
        GameObject enemy = tc.panelEnemySelect = Obj("PanelEnemySelect", canvas, false);
        // All nine enemy buttons share these four sprite arrays.
        Sprite[] chara = Sprites("Chara"), locks = Sprites("Lock"), chara2 = Sprites("CharaStrong"), locks2 = Sprites("LockStrong");
        // Each enemy button is built with no persistent listener; TitleController.SetEnemyButtons
        // clears its listeners and wires it through SetEnemyButtonInfo.
        tc.enemyButtons = Many(9, i =>
        {
            Button b = Btn("ButtonEnemy" + (i + 1), enemy);
            var e = b.gameObject.AddComponent<EnemySelectButtonScript>();
            e.myButton = b;
            e.textEnemyName = Label("TextEnemyName" + (i + 1), b.gameObject);
            e.textSelectNum = Label("TextEnemyNo" + (i + 1), b.gameObject);
            e.lockImage = Obj("ImageLock" + (i + 1), b.gameObject);
            e.lockImage.AddComponent<Image>();
            e.charaSprites = chara;
            e.lockSprites = locks;
            e.charaSprites2 = chara2;
            e.lockSprites2 = locks2;
            return e;
        });
        // Nine names, matched by index to enemyButtons, because SetEnemyButtons reads
        // enemyNames[i] for each button i.
        tc.enemyNames = new[] { "Rookie", "Lefty", "Veteran", "Knuckler", "Ace", "Closer", "Flamethrower", "Professor", "Legend" };
        tc.textRemainingPitcher = Label("TextRemainingPitcher", enemy);
        tc.textEnemyMode = Label("TextEnemyMode", enemy);
        Btn("ButtonEnemyMode", enemy, tc, "OnClickEnemyMode");
        Btn("ButtonNext", enemy, tc, "OnClickNext");
        Btn("ButtonEnemyBack", enemy, tc, "OnClickBack");

        GameObject bat = tc.panelBatSelect = Obj("PanelBatSelect", canvas, false);
        // Button i stands for bat number i; SetBatButtons adds a SelectBat(i) listener and checks
        // batData[i].
        tc.batButtons = Many(9, i => Btn("ButtonBat" + (i + 1), bat));
        tc.textBatName = Label("TextBatName", bat);
        tc.textBatLevel = Label("TextBatLevel", bat);
        Btn("ButtonStart", bat, tc, "OnClickStart");
        Btn("ButtonBatBack", bat, tc, "OnClickBack");

        // The roulette sits at the root rather than under the canvas, starts inactive and is
        // tagged "Roulette"; ShowGachaUIPanel turns it on.
        tc.objRoulette = Obj("Roulette", null, false, "Roulette");
        var roulette = tc.objRoulette.AddComponent<RouletteController>();
        roulette.prefabRouletteItem = rouletteItems;
        roulette.rouletteMaxSpeed = 300f;
        roulette.rouletteRound = 2f;

        // Built with a constructor that attaches RectTransform and PanelPositionChangerForAd,
        // anchored 120 units down.
        new GameObject("PanelAd", typeof(RectTransform), typeof(PanelPositionChangerForAd)).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -120f);
    }

    /// <summary>
    /// Stats rise with index n, and strong adds the same offset to Speed and
    /// BreakingBallPercentage: n = 2 gives Speed 0.4, RandomSpeed 0.3, RandomSpeedPercent 0.16,
    /// BreakingBall 0.26, and strong 0.1 lifts these to Speed 0.5 and BreakingBall 0.36.
    /// </summary>
    static GameObject Pitcher(string name, int n, float strong, Transform strikeTarget)
    {
        // Each pitcher starts inactive at z 18.44, the same depth as the spawn particle.
        GameObject g = Obj(name, null, false, z: 18.44f);
        var pc = g.AddComponent<PitcherController>();
        pc.myAnimator = g.AddComponent<Animator>();
        // The ThrowTrigger animation carries an event that calls AnimThrow.
        pc.myAnimator.AddEvent("ThrowTrigger", true, "AnimThrow", 1f);
        var p = pc.myParameter = g.AddComponent<PitcherParameter>();
        p.Speed = 0.3f + 0.05f * n + strong;
        p.RandomSpeed = 0.2f + 0.05f * n;
        p.RandomSpeedPercent = 0.1f + 0.03f * n;
        p.Controll = 0.3f;
        p.BreakingBallPercentage = 0.1f + 0.08f * n + strong;
        // A chained assignment gives all six pitch kinds the value 0.3.
        p.CircleChange = p.Curve = p.Slider = p.Shuuto = p.Sinker = p.Fork = 0.3f;
        pc.prefabBall = ball;
        pc.ballSocket = Obj("BallSocket", g, x: 0.5f, y: 1.8f).transform;
        // All eighteen pitchers aim at one shared strike target.
        pc.strikeTarget = strikeTarget;
        return g;
    }

    /// <summary>
    /// Builds the game scene: batter, cameras, stadium zones, two pitcher sets, landscape, and the
    /// in-game, pause, end and continue UI.
    /// </summary>
    static void Game()
    {
        var gc = Obj("GameController", tag: "GameController").AddComponent<GameController>();

        GameObject batter = Obj("Batter");
        var bc = gc.batterController = batter.AddComponent<BatterController>();
        bc.myAnimator = batter.AddComponent<Animator>();
        bc.Player = Obj("Player", batter, x: 0.8f).transform;
        // BallScript.OnCollisionEnter reacts only to objects tagged "Bat", so this tag and
        // collider make hits possible.
        GameObject bat = Obj("Bat", batter, tag: "Bat", y: 1.6f);
        bat.AddComponent<Collider>();
        bc.batTransform = bat.transform;
        // Nine bat models under Bat; BatterController.SetBat(n) leaves only model n active.
        bc.bats = Many(9, i => Obj("BatModel" + (i + 1), bat));
        // BallScript measures hit offsets from HitPoint, and a ball counts as missed once it is
        // missDistance past HitPoint's z.
        gc.hitPointTransform = Obj("HitPoint", y: 1.6f).transform;
        gc.ballPointTransform = Obj("BallPoint").transform;

        GameObject main = Obj("MainCamera", tag: "MainCamera", y: 1.5f, z: -4f);
        main.AddComponent<Camera>();
        gc.myCamera = main.AddComponent<CameraController>();
        // Index 0 is the main camera; the side and outfield cameras start inactive.
        gc.arrayCamera = new[] { main, Obj("CameraSide", active: false, x: 8f, y: 2f), Obj("CameraOutfield", active: false, y: 10f, z: 90f) };
        // Skip(1) avoids adding a second Camera to the main camera, which already has one.
        gc.arrayCamera.Skip(1).ToList().ForEach(c => c.AddComponent<Camera>());
        GameObject sub = Obj("SubCamera", x: 3f, y: 2f, z: -2f);
        sub.AddComponent<Camera>();
        sub.AddComponent<SubCameraController>().mainCamera = gc.myCamera;

        gc.stadiumObj = Obj("Stadium");
        // Each zone is a trigger, so the ball passes through it and raises OnTriggerEnter; the
        // tags "HomeRun" and "Foul" are the ones BallScript checks.
        foreach (var (zone, tag) in new[] { ("HomeRunZone", "HomeRun"), ("FoulZoneLeft", "Foul"), ("FoulZoneRight", "Foul") })
            Obj(zone, gc.stadiumObj, tag: tag).AddComponent<MeshCollider>().isTrigger = true;

        Transform strikeTarget = Obj("StrikeTarget", y: 0.9f).transform;
        // Normal pitchers are named Pitcher_1 to Pitcher_9 and strong ones Pitcher_1S to
        // Pitcher_9S, with i passed as n to both sets.
        gc.arrayPitchersNormal = Many(9, i => Pitcher("Pitcher_" + (i + 1), i, 0f, strikeTarget));
        gc.arrayPitchersStrong = Many(9, i => Pitcher("Pitcher_" + (i + 1) + "S", i, 0.1f, strikeTarget));
        gc.spawnParticle = Obj("SpawnParticle", z: 18.44f).AddComponent<ParticleSystem>();

        var land = gc.landscapeController = Obj("Landscape").AddComponent<LandscapeController>();
        land.mtlLight = new Material { name = "StandLight" };
        // Index 0 is day and index 1 is night, the same order SkyMapScript uses for its sky
        // textures.
        land.textureLight = new Texture[] { Tex("LightDay"), Tex("LightNight") };
        land.mainLight = Obj("MainLight", land.gameObject).AddComponent<Light>();
        land.standLight = Obj("StandLight", land.gameObject);
        land.skyMap = Obj("SkyMap", land.gameObject).AddComponent<SkyMapScript>();
        land.skyMap.skyMaterial = new Material { name = "Sky" };
        land.skyMap.skyTextures = new Texture[] { Tex("SkyDay"), Tex("SkyNight") };
        GameObject guests = Obj("Guests");
        guests.AddComponent<Renderer>();
        gc.myGuest = guests.AddComponent<GuestActionScript>();
        gc.myGuest.myTexture = new[] { Tex("GuestSit"), Tex("GuestCheer") };
        GameObject field = Obj("Field");
        field.AddComponent<Renderer>();
        field.AddComponent<MaterialSetTexture>().texture = Tex("Grass");
        var marker = Obj("StrikeZoneMarker", y: 0.9f).AddComponent<DrawSphereGizmo>();
        marker.SphereSize = 0.6f;
        marker.color = new Color(1f, 0.4f, 0.7f);

        GameObject canvas = Obj("CanvasGame");
        // The fade canvas starts transparent and inactive.
        gc.fadeCanvas = Group("FadeCanvas", canvas, 0f);
        gc.fadeCanvas.gameObject.SetActive(false);
        GameObject ui = gc.panelGameUI = Obj("PanelGameUI", canvas);
        // headerUI[0] is the VS header and headerUI[1] the free header; the text arrays below hang
        // under one or the other.
        gc.headerUI = new[] { Obj("HeaderVS", ui), Obj("HeaderFree", ui) };
        gc.textPitchingCount = new[] { Label("TextPitchesLeft", gc.headerUI[0]) };
        gc.textHomeRunCount = new[] { Label("TextHomeRunsVS", gc.headerUI[0]), Label("TextHomeRunsFree", gc.headerUI[1]) };
        gc.textHRBestDistance = new[] { Label("TextBestDistance", gc.headerUI[1]) };
        // Three miss markers, ImageMiss1 to ImageMiss3, sit under the free-mode header.
        gc.imageMissCount = Many(3, i => Obj("ImageMiss" + (i + 1), gc.headerUI[1]).AddComponent<Image>());
        gc.textHRDistance = Label("TextHomeRunDistance", ui);
        gc.animatorHomeRunDistanceText = gc.textHRDistance.gameObject.AddComponent<Animator>();
        gc.animatorHomeRunText = Obj("ImageHomeRun", ui).AddComponent<Animator>();
        gc.animatorFoulBallText = Obj("ImageFoulBall", ui).AddComponent<Animator>();
        GameObject start = Obj("PanelGameStart", ui);
        gc.animatorGameStratPanel = start.AddComponent<Animator>();
        gc.textGameStart = Label("TextGameStart", start);
        gc.animatorGameSetPanel = Obj("PanelGameSet", ui).AddComponent<Animator>();
        Btn("ButtonPause", ui, gc, "OnClickPause");

        GameObject pause = gc.panelPauseUI = Obj("PanelPauseUI", canvas, false);
        Btn("ButtonResume", pause, gc, "OnClickResume");
        Btn("ButtonPauseRetry", pause, gc, "OnClickRetry");
        Btn("ButtonPauseExit", pause, gc, "OnClickExit");

        gc.panelGameEndUI = Obj("PanelGameEndUI", canvas, false);
        // Five end groups start transparent and non-interactable; end[0] holds the result, end[1]
        // the coins, end[2] retry and exit, end[3] sharing and the leaderboard, end[4] the reward.
        gc.groupGameEndUI = Many(5, i => Group("GroupGameEnd" + (i + 1), gc.panelGameEndUI, 0f, false));
        GameObject[] end = gc.groupGameEndUI.Select(g => g.gameObject).ToArray();
        gc.textResult = Label("TextWin", end[0], "WIN!");
        gc.textResultDefeat = Label("TextLose", end[0], "LOSE...");
        gc.newRecObj = Obj("NewRecord", end[0], false);
        gc.textCoin = Label("TextEarnedCoins", end[1]);
        gc.objWasabiBonus = Obj("WasabiBonus", end[1]);
        gc.textWasabiBonusRate = Label("TextWasabiBonusRate", gc.objWasabiBonus);
        Btn("ButtonRetry", end[2], gc, "OnClickRetry");
        Btn("ButtonExit", end[2], gc, "OnClickExit");
        Btn("ButtonTwitter", end[3], gc, "OnClickTwitter");
        Btn("ButtonFacebook", end[3], gc, "OnClickFacebook");
        gc.buttonLB = Btn("ButtonLeaderBoard", end[3], gc, "OnClickLeaderBoard").gameObject;
        gc.panelReward = Obj("PanelReward", end[4]);
        gc.buttonReward = Btn("ButtonReward", gc.panelReward, gc, "OnClickRewardButton").gameObject;
        gc.textRewardCoin = Label("TextRewardCoins", gc.panelReward).gameObject;
        // The reward coin text starts hidden, while the reward button starts visible.
        gc.textRewardCoin.SetActive(false);

        // Unlike the pause and end panels, the continue panel starts active.
        GameObject cont = gc.panelContinue = Obj("PanelContinue", canvas);
        cont.AddComponent<Animator>();
        gc.textTicketNow = Label("TextTicketNow", cont);
        gc.textTicketAfter = Label("TextTicketAfter", cont);
        Btn("ButtonContinueYes", cont, gc, "OnClickContinueYes");
        Btn("ButtonContinueNo", cont, gc, "OnClickContinueNo");
    }
}
