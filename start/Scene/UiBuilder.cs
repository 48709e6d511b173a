// The main scene's UI, built from the project's classes: MainCanvas with the PanelSwitcher, one
// panel per PanelType with the parts their serialized fields name, the garage and the skin shop,
// the loading window and the fade drawn last; plus the UI prefabs the scripts load from Resources.
using Dralavel;
using Dralavel.Skin;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class UiBuilder
{
    static GameObject prefabHolder;

    // Prefabs the scene's spawners copy (built with the Resources prefabs).
    static GameObject coinImagePrefab;

    // The Resources UI prefabs the scripts load, and the pooled items of the UI spawners; once per
    // process, kept under an inactive holder like assets.
    public static void BuildAssets()
    {
        if (prefabHolder != null) return;
        prefabHolder = new GameObject("UiPrefabs");
        prefabHolder.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(prefabHolder);
        var holder = prefabHolder.transform;

        // ScoreObserver: the score label (top centre, moved 275 down), the popups' pool and a popup.
        var score = UiKit.Label<TextParts>("CurrentScoreText", holder, Vector2.zero, new Vector2(600f, 150f), "");
        Top((RectTransform)score.transform);
        Resources.Register("DralavelPrefabs/uGUI/CurrentScoreText", score.gameObject);
        var spawner = UiKit.Rect("uGUISpawner", holder, Vector2.zero, Vector2.zero);
        spawner.gameObject.AddComponent<Spawner>();
        Resources.Register("DralavelPrefabs/uGUI/uGUISpawner", spawner.gameObject);
        var addScore = UiKit.Label<TextParts>("AddScoreText", holder, Vector2.zero, new Vector2(400f, 160f), "");
        Resources.Register("DralavelPrefabs/uGUI/AddScoreText", addScore.gameObject);
        // BestScoreObserver: the best score on the title (moved 375 down).
        var best = UiKit.Label<TextParts>("BestScoreText", holder, Vector2.zero, new Vector2(600f, 100f), "");
        Top((RectTransform)best.transform);
        Resources.Register("DralavelPrefabs/uGUI/BestScoreText", best.gameObject);

        // GetCoinEffect's flying coin.
        coinImagePrefab = UiKit.Part<ImageParts>("CoinImage", holder, Vector2.zero, new Vector2(60f, 60f), UiKit.Yellow).gameObject;

        BuildGarageAssets(holder);
    }

    // Anchored at the top centre of its parent.
    static void Top(RectTransform rt)
    {
        rt.anchorMin = new Vector2(0.5f, 1f);
        rt.anchorMax = new Vector2(0.5f, 1f);
    }

    // The inactive MainCanvas root; fills the UI fields of scene. The garage's turntable (a world
    // object) is built too, as its own root, active.
    public static GameObject Build(SceneRefs scene)
    {
        BuildAssets();

        var canvas = new GameObject("MainCanvas");
        canvas.SetActive(false);
        var root = (RectTransform)canvas.AddComponent<RectTransform>();
        root.sizeDelta = new Vector2(Screen.width, Screen.height);
        root.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1080f, 1920f);
        canvas.AddComponent<DralavelCanvas>();
        scene.MainCanvas = canvas;
        scene.PanelSwitcher = canvas.AddComponent<PanelSwitcher>();
        Wiring.Make("EventSystem", root, typeof(EventSystem), typeof(StandaloneInputModule));

        var skinButton = BuildTitle(scene, root);
        BuildGame(scene, root);
        BuildContinue(root);
        var (levelClear, transSkin) = BuildLevelClear(root);
        BuildShop(scene, root);
        BuildNewSkinNotify(root);

        // Cross references between panels.
        skinButton.Set("garagePanel", scene.GaragePanel).Set("unlockRandomButton", scene.UnlockRandomButton);
        levelClear.Set("skinButton", skinButton);
        transSkin.Set("unlockRundomButton", scene.UnlockRandomButton);

        var loading = UiKit.Fill("LoadingWindow", root);
        UiKit.Image(loading, Color.black);
        UiKit.Caption(loading, "Loading...");
        loading.gameObject.SetActive(false);
        scene.LoadingWindow = loading.gameObject;

        // The fade covers everything; it lets taps through (it shows only for a moment on load).
        var fade = UiKit.Fill("Fade", root);
        UiKit.Image(fade, Color.black);
        fade.gameObject.AddComponent<FadeManager>();

        scene.ShowRoomRoot.SetActive(true);
        return canvas;
    }

    static SkinButton BuildTitle(SceneRefs scene, Transform root)
    {
        var rt = UiKit.Fill("TitlePanel", root);
        var panel = rt.gameObject.AddComponent<TitlePanel>();
        panel.panelType = PanelType.Title;

        // A tap anywhere starts the run.
        UiKit.Part<GameTransfer>(UiKit.Fill("GameTransfer", rt), UiKit.Clear, true);

        var window = UiKit.Part<ImageParts>("TitleWindow", rt, new Vector2(0f, 200f), new Vector2(800f, 400f), Color.white);
        window.Set("hideOnAwake", true);
        panel.Set("window", window);

        BuildSettings(rt);

        // The garage button, from level 2 on, with how many cars are unlocked.
        var skin = UiKit.Pulse(UiKit.Part<SkinButton>(UiKit.Rect("SkinButton", rt, new Vector2(0.5f, 0f), new Vector2(-280f, 260f), new Vector2(360f, 140f)), new Color(0.2f, 0.6f, 1f), true));
        UiKit.Label<TextParts>("SkinButtonText", skin.transform, new Vector2(0f, 20f), new Vector2(340f, 70f), "title.garage", "GARAGE");
        var rate = UiKit.Label<TextParts>("SkinRateText", skin.transform, new Vector2(0f, -35f), new Vector2(340f, 50f), "");
        var mark = UiKit.Part<ImageParts>("NotificationMark", skin.transform, new Vector2(170f, 60f), new Vector2(40f, 40f), UiKit.Red);
        skin.Set("rateText", rate).Set("notificationMark", mark.gameObject).Set("kagayakiEffect", UiKit.Shine(skin.transform));

        // "More games", shown on the Oppo channel only.
        var more = UiKit.Rect("MoreGameButton", rt, new Vector2(0.5f, 0f), new Vector2(280f, 260f), new Vector2(300f, 140f));
        UiKit.Image(more, new Color(1f, 0.5f, 0.1f), true);
        UiKit.Caption(more, "More Games");
        more.gameObject.AddComponent<Button>();
        scene.OppoMoreGame = more.gameObject;

        return skin;
    }

    // The level gauge: the current level's block, the progress bar, the next level's block.
    static void BuildLevelGauge(Transform panel)
    {
        var rt = UiKit.Rect("LevelGauge", panel, new Vector2(0.5f, 1f), new Vector2(0f, -260f), new Vector2(720f, 60f));
        var gauge = UiKit.Part<LevelGauge>(rt, new Color(0f, 0f, 0f, 0.3f));
        var bar = GaugeBlock("GaugeBar", rt, new Vector2(-300f, 0f), new Vector2(600f, 36f), false);
        var barRect = (RectTransform)bar.transform;
        barRect.pivot = new Vector2(0f, 0.5f);
        gauge.Set("gaugeBlock", bar)
            .Set("currentLevelBlock", GaugeBlock("CurrentLevelBlock", rt, new Vector2(-330f, 0f), new Vector2(100f, 100f), true))
            .Set("nextLevelBlock", GaugeBlock("NextLevelBlock", rt, new Vector2(330f, 0f), new Vector2(100f, 100f), true));
    }

    static GaugeBlock GaugeBlock(string name, Transform parent, Vector2 pos, Vector2 size, bool withText)
    {
        var rt = UiKit.Rect(name, parent, pos, size);
        var block = UiKit.Curves(rt.gameObject.AddComponent<GaugeBlock>());
        var shadow = UiKit.Part<ImageParts>(UiKit.Fill(name + "Shadow", rt), Color.gray);
        var image = UiKit.Part<ImageParts>(UiKit.Fill(name + "Image", rt), Color.white);
        block.Set("blockImage", image).Set("shadowImage", shadow);
        if (withText) UiKit.Label<TextParts>(UiKit.Fill(name + "Text", rt), "");
        return block;
    }

    // The settings icon and the menu it fans out: sound and vibration switches, language buttons.
    static void BuildSettings(Transform panel)
    {
        var corner = new Vector2(0f, 1f);
        var icon = UiKit.Part<SettingIcon>(UiKit.Rect("SettingIcon", panel, corner, new Vector2(100f, -100f), new Vector2(110f, 110f)), Color.white, true);
        UiKit.OnClick(icon.gameObject, icon, "OnClick");

        var window = UiKit.Part<ImageParts>(UiKit.Rect("SettingWindow", panel, corner, new Vector2(230f, -390f), new Vector2(400f, 460f)), new Color(0f, 0f, 0f, 0.5f));
        window.Set("hideOnAwake", true);

        // The switches start at the icon's place below it; SettingIcon moves them down in 130 steps.
        var icons = UiKit.Rect("SettingMenu", panel, corner, new Vector2(100f, -240f), new Vector2(110f, 110f));
        Switch<SeIcon>("SeIcon", icons);
        Switch<VibrationIcon>("VibrationIcon", icons);

        var languages = UiKit.Rect("LanguageButtonList", panel, corner, new Vector2(300f, -240f), new Vector2(200f, 100f));
        var list = UiKit.Curves(languages.gameObject.AddComponent<LanguageButtonList>());
        var buttons = new System.Collections.Generic.List<LanguageButton>();
        foreach (var (type, name) in new[]
        {
            (LanguageButton.LangType.English, "EnglishButton"),
            (LanguageButton.LangType.Japanese, "JapaneseButton"),
            (LanguageButton.LangType.ChineseSimplified, "ChineseButton"),
        })
        {
            var rt = UiKit.Rect(name, languages, Vector2.zero, new Vector2(200f, 100f));
            var shadow = UiKit.Part<ImageParts>(UiKit.Rect(name + "Shadow", rt, new Vector2(0f, -8f), new Vector2(200f, 100f)), Color.gray);
            var button = UiKit.Part<LanguageButton>(rt, Color.white, true);
            button.langType = type;
            button.Set("activeColor", new Color(1f, 0.8f, 0.4f)).Set("deactiveColor", Color.gray).Set("myList", list).Set("shadowImage", shadow);
            buttons.Add(button);
        }
        list.Set("buttonList", buttons);

        icon.Set("iconListParent", icons).Set("languageParent", languages).Set("window", window);
    }

    // A sound or vibration switch: the icon part that flips and saves the setting, and the
    // ButtonParts SettingIcon shows and hides in its menu (on the same image).
    static void Switch<T>(string name, Transform parent) where T : ImageParts
    {
        var rt = UiKit.Rect(name, parent, Vector2.zero, new Vector2(110f, 110f));
        var parts = UiKit.Part<T>(rt, Color.white, true);
        UiKit.Curves(rt.gameObject.AddComponent<ButtonParts>());
        parts.Set("activeColor", Color.white).Set("deactiveColor", Color.gray);
        UiKit.OnClick(rt.gameObject, parts, "OnClick");
    }

    // The running game (shown on the title too): the level gauge, the coins, the hold gauge
    // trailing the car and the tap-and-hold hint. The score labels come from ScoreObserver.
    static void BuildGame(SceneRefs scene, Transform root)
    {
        var rt = UiKit.Fill("GamePanel", root);
        rt.gameObject.AddComponent<Panel>().panelType = PanelType.Game;

        var hint = UiKit.Rect("TapAndHoldOperationViewer", rt, new Vector2(0f, -520f), new Vector2(600f, 400f));
        scene.Tutorial = UiKit.Curves(hint.gameObject.AddComponent<TapAndHoldOperationViewer>());
        UiKit.Part<ImageParts>("Circle", hint, new Vector2(0f, 40f), new Vector2(200f, 200f), new Color(1f, 1f, 1f, 0.5f));
        UiKit.Part<ImageParts>("Finger", hint, new Vector2(40f, 0f), new Vector2(100f, 160f), Color.white);
        UiKit.Label<TextParts>("TapAndHoldText", hint, new Vector2(0f, -120f), new Vector2(600f, 70f), "common.operation", "1. Tap & Hold");
        UiKit.Label<TextParts>("ReleaseText", hint, new Vector2(0f, -190f), new Vector2(600f, 70f), "", "2. Release");

        // The level's progress and the coins, shown on the title and during the run.
        BuildLevelGauge(rt);
        UiKit.Part<ImageParts>(UiKit.Rect("CoinIcon", rt, new Vector2(1f, 1f), new Vector2(-330f, -100f), new Vector2(70f, 70f)), UiKit.Yellow);
        UiKit.Label<CurrentCoinText>(UiKit.Rect("CurrentCoinText", rt, new Vector2(1f, 1f), new Vector2(-170f, -100f), new Vector2(240f, 80f)), "", "0");

        var gauge = UiKit.Part<HoldGauge>("HoldGauge", rt, Vector2.zero, new Vector2(160f, 30f), new Color(0f, 0f, 0f, 0.4f));
        var fill = UiKit.Part<ImageParts>(UiKit.Fill("HoldGaugeFill", gauge.transform), new Color(1f, 0.6f, 0.1f));
        gauge.Set("fillArea", fill);
    }

    // The offer to continue after a crash: revive for a video, or decline; a countdown ring.
    static void BuildContinue(Transform root)
    {
        var rt = UiKit.Fill("ContinuePanel", root);
        UiKit.Image(rt, UiKit.Shade);
        var panel = rt.gameObject.AddComponent<ContinuePanel>();
        panel.panelType = PanelType.Continue;

        UiKit.Label<CurrentProgressText>("CurrentProgressText", rt, new Vector2(0f, 450f), new Vector2(800f, 150f), "");
        var gauge = UiKit.Part<ReviveGauge>("ReviveGauge", rt, new Vector2(0f, 60f), new Vector2(360f, 360f), new Color(1f, 1f, 1f, 0.6f));

        var revive = UiKit.Part<ImageParts>("ContinueButton", rt, new Vector2(0f, 60f), new Vector2(420f, 150f), new Color(0.2f, 0.8f, 0.3f), true);
        UiKit.Caption(revive.transform, "continue.revive", "Revive");
        UiKit.OnClick(revive.gameObject, panel, "OnTapContinue");

        var cancel = UiKit.Part<ImageParts>("CancelButton", rt, new Vector2(0f, -400f), new Vector2(420f, 110f), UiKit.Clear, true);
        UiKit.Caption(cancel.transform, "continue.continue", "Tap to continue");
        UiKit.OnClick(cancel.gameObject, panel, "OnTapCancel");

        panel.Set("reviveButton", revive).Set("reviveGauge", gauge);
    }

    // The level's end: "Level N passed", Next, the garage offer, more coins, a new colour, a native ad.
    static (LevelClearPanel, TransSkinButton) BuildLevelClear(Transform root)
    {
        var rt = UiKit.Fill("LevelClearPanel", root);
        UiKit.Image(rt, UiKit.Shade);
        var panel = rt.gameObject.AddComponent<LevelClearPanel>();
        panel.panelType = PanelType.LevelClear;

        var label = UiKit.Label<LevelClearPhrase>("LevelClearText", rt, new Vector2(0f, 520f), new Vector2(900f, 300f), "");

        var nativeAd = UiKit.Part<ButtonParts>("NativeAdButton", rt, new Vector2(0f, 150f), new Vector2(700f, 300f), Color.white, true);
        nativeAd.gameObject.AddComponent<NativeAdClickHandler>();
        UiKit.Caption(nativeAd.transform, "Ad");
        UiKit.OnClick(nativeAd.gameObject, panel, "ClickNativeAd");

        var moreCoin = UiKit.Pulse(UiKit.Part<MoreCoinButton>("MoreCoinButton", rt, new Vector2(0f, -120f), new Vector2(500f, 140f), UiKit.Yellow, true));
        var price = UiKit.Label<TextParts>("MoreCoinPriceText", moreCoin.transform, Vector2.zero, new Vector2(480f, 120f), "");
        moreCoin.Set("kagayakiEffect", UiKit.Shine(moreCoin.transform)).Set("priceText", price);
        UiKit.OnClick(moreCoin.gameObject, panel, "OnTapMoreCoinButton");

        var newColor = UiKit.Pulse(UiKit.Part<UnlockNewColorButton>("NewColorUnlockButton", rt, new Vector2(360f, -120f), new Vector2(200f, 140f), UiKit.Magenta, true));
        UiKit.Caption(newColor.transform, "skin.newcolor", "New\nColor!");
        newColor.Set("kagayakiEffect", UiKit.Shine(newColor.transform));
        UiKit.OnClick(newColor.gameObject, panel, "OnTapNewColorButton");

        var transSkin = UiKit.Pulse(UiKit.Part<TransSkinButton>("TransSkinButton", rt, new Vector2(0f, -300f), new Vector2(500f, 140f), new Color(0.2f, 0.6f, 1f), true));
        UiKit.Caption(transSkin.transform, "clear.newcar", "Unlock\nNew Car");
        transSkin.Set("kagayakiEffect", UiKit.Shine(transSkin.transform));
        UiKit.OnClick(transSkin.gameObject, panel, "OnTapTransSkin");

        var next = UiKit.Part<ButtonParts>("NextButton", rt, new Vector2(0f, -520f), new Vector2(500f, 150f), new Color(0.2f, 0.8f, 0.3f), true);
        UiKit.Caption(next.transform, "play.nextlevel", "Next Level");
        UiKit.OnClick(next.gameObject, panel, "OnTapNextButton");

        var coins = CoinEffect("LevelClearCoinEffect", rt, new Vector2(0f, -120f));

        panel.Set("labelText", label).Set("moreCoinButton", moreCoin).Set("nextButton", next).Set("transSkinButton", transSkin)
            .Set("newColorButton", newColor).Set("coinEffect", coins).Set("NativeAdButton", nativeAd);
        return (panel, transSkin);
    }

    // Coins bursting from a point (pooled coin images).
    static GetCoinEffect CoinEffect(string name, Transform parent, Vector2 pos)
    {
        var rt = UiKit.Rect(name, parent, pos, new Vector2(100f, 100f));
        var effect = UiKit.Curves(rt.gameObject.AddComponent<GetCoinEffect>());
        rt.GetComponent<Spawner>().Set("prefab", coinImagePrefab);
        return effect;
    }

    // The notice of a newly unlocked shop skin, with its use button.
    static void BuildNewSkinNotify(Transform root)
    {
        var rt = UiKit.Fill("NewSkinNotifyPanel", root);
        UiKit.Image(rt, UiKit.Shade);
        rt.gameObject.AddComponent<NewSkinNotifyPanel>().panelType = PanelType.NewSkinNotify;

        var dialogRect = UiKit.Fill("NewSkinNotifyDialog", rt);
        var dialog = UiKit.Curves(dialogRect.gameObject.AddComponent<NewSkinNotifyDialog>());
        var window = UiKit.Part<ImageParts>("NewSkinWindow", dialogRect, Vector2.zero, new Vector2(800f, 1000f), Color.white);
        var message = UiKit.Label<TextParts>("NewSkinTitle", dialogRect, new Vector2(0f, 380f), new Vector2(700f, 120f), "", "New skin!");
        var thumbnail = UiKit.Part<ImageParts>("NewSkinThumbnail", dialogRect, new Vector2(0f, 100f), new Vector2(400f, 400f), Color.white);
        var description = UiKit.Label<TextParts>("NewSkinDescription", dialogRect, new Vector2(0f, -180f), new Vector2(700f, 120f), "");
        var use = UiKit.Part<ImageParts>("UseButton", dialogRect, new Vector2(0f, -320f), new Vector2(400f, 120f), new Color(0.2f, 0.8f, 0.3f), true);
        UiKit.Caption(use.transform, "Use");
        UiKit.OnClick(use.gameObject, dialog, "OnTapUseButton");
        var close = UiKit.Part<ImageParts>("NoticeCloseButton", dialogRect, new Vector2(330f, 430f), new Vector2(100f, 100f), Color.gray, true);
        UiKit.Caption(close.transform, "X");
        UiKit.OnClick(close.gameObject, dialog, "OnTapCancelButton");
        dialog.Set("messageText", message).Set("thumbnail", thumbnail).Set("window", window).Set("disctiption", description);
    }
}
