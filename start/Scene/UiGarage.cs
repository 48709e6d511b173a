// The Shop panel's garage (pages of cars, colours, random unlock, coins for a video, decide, back),
// its turntable in the world, and the skin shop (Dralavel.Skin) shown with it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Dralavel;
using Dralavel.Skin;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.UI;

public static partial class UiBuilder
{
    /// <summary>
    /// A single garage page. Its CarItems child holds a Spawner of car items, and the page spawner
    /// in BuildShop copies one page per skin table.
    /// </summary>
    static GameObject skinGroupPrefab;
    /// <summary>
    /// The page indicator; TabDot's spawner copies one dot from it.
    /// </summary>
    static GameObject dotPrefab;
    /// <summary>
    /// The template that ColorButtonSpawner copies, with one colour button per colour.
    /// </summary>
    static GameObject colorButtonPrefab;
    /// <summary>
    /// The shop item template; every shop's Items spawner copies it.
    /// </summary>
    static GameObject skinItemPrefab;
    /// <summary>
    /// The parsed shop.json, kept so that BuildSkinShop can build its tables later, once a scene's
    /// SkinTables are known.
    /// </summary>
    static ShopData shopData;
    /// <summary>
    /// Achievements keyed by the item's uniqueKey. If two items share a key, the later one replaces
    /// the earlier here, but both still go into the manager's list.
    /// </summary>
    static Dictionary<string, Achievement> achievements;
    /// <summary>
    /// Null until the first BuildSkinShop builds it from that scene's SkinTables; later builds
    /// reuse those tables.
    /// </summary>
    static List<ShopTable> shopTables;

    /// <summary>
    /// Builds the garage's and the shop's pooled prefabs under the inactive holder, then the
    /// achievement data. It is called only from BuildAssets, after that method's once-per-process
    /// guard, so shop.json is read once. The order matters: the achievements dictionary must be
    /// full before BuildSkinShop's ShopTable calls look items up in it.
    /// </summary>
    static void BuildGarageAssets(Transform holder)
    {
        // A page of the garage: its cars in a pool.
        var car = UiKit.Part<CarItem>("CarItem", holder, Vector2.zero, new Vector2(220f, 220f), Color.white, true);
        // The frame covers the whole item and the lock icon sits at its centre. The name label is
        // 90 below the centre, inside the 220-high item, whose half height is 110.
        car.Set("selectFrame", UiKit.Part<ImageParts>(UiKit.Fill("SelectFrame", car.transform), new Color(1f, 0.8f, 0f, 0.5f)))
            .Set("lockIcon", UiKit.Part<ImageParts>("LockIcon", car.transform, Vector2.zero, new Vector2(80f, 80f), Color.gray))
            .Set("nameText", UiKit.Label<TextParts>("CarName", car.transform, new Vector2(0f, -90f), new Vector2(220f, 40f), ""));
        car.gameObject.AddComponent<UiItemName>();
        // The page is 1000 by 700, but BuildShop's grid gives each page a 1000 by 760 cell.
        var group = UiKit.Rect("SkinGroup", holder, Vector2.zero, new Vector2(1000f, 700f));
        var cars = UiKit.Fill("CarItems", group);
        // The CarItems child fills the page, and its Spawner copies the car item; SkinGroup gets
        // that same spawner.
        cars.gameObject.AddComponent<Spawner>().Set("prefab", car.gameObject);
        group.gameObject.AddComponent<SkinGroup>().Set("spawner", cars.GetComponent<Spawner>());
        skinGroupPrefab = group.gameObject;

        dotPrefab = UiKit.Part<ImageParts>("Dot", holder, Vector2.zero, new Vector2(30f, 30f), Color.gray).gameObject;

        var color = UiKit.Part<ColorChangeButton>("ColorChangeButton", holder, Vector2.zero, new Vector2(100f, 100f), Color.white, true);
        // The shadow is the same size as the button and sits 8 below it.
        color.Set("shadow", UiKit.Part<ImageParts>(UiKit.Rect("Shadow", color.transform, new Vector2(0f, -8f), new Vector2(100f, 100f)), Color.gray));
        color.gameObject.AddComponent<UiItemName>();
        colorButtonPrefab = color.gameObject;

        // An item of the skin shop: thumbnail, selection mark, and its price or achievement progress.
        var item = UiKit.Pulse(UiKit.Part<SkinItem>("SkinItem", holder, Vector2.zero, new Vector2(200f, 200f), Color.white, true));
        // A 40-high strip across the bottom of the 200-high item (80 below its centre). The price
        // icon is on its left, the price text is right of centre, and the gauge is at its centre.
        var info = UiKit.Rect("Info", item.transform, new Vector2(0f, -80f), new Vector2(200f, 40f));
        info.gameObject.AddComponent<SkinItemInfo>()
            .Set("icon", UiKit.Part<ImageParts>("PriceIcon", info, new Vector2(-70f, 0f), new Vector2(36f, 36f), UiKit.Yellow))
            .Set("priceText", UiKit.Label<TextParts>("PriceText", info, new Vector2(20f, 0f), new Vector2(140f, 40f), ""))
            .Set("gauge", Gauge("ProgressGauge", info, Vector2.zero, new Vector2(180f, 20f), false));
        // The thumbnail sits 20 above centre, and the selection icon sits at the item's top-right
        // corner (80, 80).
        item.Set("thumbnail", UiKit.Part<ImageParts>("Thumbnail", item.transform, new Vector2(0f, 20f), new Vector2(150f, 150f), Color.white))
            .Set("choiseIcon", UiKit.Part<ImageParts>("ChoiseIcon", item.transform, new Vector2(80f, 80f), new Vector2(40f, 40f), Color.green))
            .Set("selectedColor", UiKit.Yellow);
        item.gameObject.AddComponent<UiItemName>();
        skinItemPrefab = item.gameObject;

        // The shop's achievement skins, known to the achievement manager so that they unlock.
        shopData = LoadShopData();
        achievements = new Dictionary<string, Achievement>();
        // A ScriptableObject made in memory; it is not loaded from a project asset.
        var manager = ScriptableObject.CreateInstance<AchievementManager>();
        manager.name = "AchievementManager";
        var list = new List<AchievementBase>();
        // Looks at the items of every shop and keeps only those with an achievement block. If the
        // JSON has no shops, or a shop has no items, this SelectMany throws.
        foreach (var entry in shopData.shops.SelectMany(s => s.items).Where(i => i.achievement != null))
        {
            // Each achievement is named after its item's uniqueKey and has that item's own type
            // and value.
            var achievement = ScriptableObject.CreateInstance<Achievement>();
            achievement.name = entry.uniqueKey;
            // Enum.Parse is case-sensitive here and throws if the JSON type is not a member of
            // AchievementType.
            achievement.Set("type", Enum.Parse<Achievement.AchievementType>(entry.achievement.type)).Set("value", entry.achievement.value);
            achievements[entry.uniqueKey] = achievement;
            list.Add(achievement);
        }
        manager.Set("achievements", list);
        // The shops' tables are built with the scene from these achievements and the skins.
        shopTables = null;
        // Registered before AchievementManager.Instance is read on the next line.
        Resources.Register("AchievementManager", manager);
        // As the app does on launch: the saved unlocks are loaded before any shop item reads them.
        AchievementManager.Instance.Init();
    }

    // A gauge part: a frame and its fill, with an optional progress text.
    static GaugeParts Gauge(string name, Transform parent, Vector2 pos, Vector2 size, bool withText)
    {
        // The frame is translucent black and the fill is green. It is used without text for the
        // shop items and with text for the purchase dialog.
        var gauge = UiKit.Part<GaugeParts>(name, parent, pos, size, new Color(0f, 0f, 0f, 0.4f));
        gauge.Set("fillArea", UiKit.Part<ImageParts>(UiKit.Fill(name + "Fill", gauge.transform), Color.green));
        if (withText) gauge.Set("progressText", UiKit.Label<TextParts>(UiKit.Fill(name + "Text", gauge.transform), ""));
        return gauge;
    }

    // The Shop panel: the garage, which its Activate shows; the hint it hides is on the Game panel.
    static void BuildShop(SceneRefs scene, Transform root)
    {
        var rt = UiKit.Fill("ShopPanel", root);
        var panel = rt.gameObject.AddComponent<ShopPanel>();
        panel.panelType = PanelType.Shop;

        var garageRect = UiKit.Fill("Garage", rt);
        var garage = garageRect.gameObject.AddComponent<Garage>();
        var garagePanel = UiKit.Fill("GaragePanel", garageRect).gameObject.AddComponent<GaragePanel>();
        var gp = garagePanel.transform;
        // Build reads this field after BuildShop to wire the title's garage button.
        scene.GaragePanel = garagePanel;

        // Also sets scene.ShowRoomRoot; Build activates that root after every panel exists.
        var showRoom = BuildShowRoom(scene, garageRect);

        // Back to the title (the scene reloads).
        var back = UiKit.Part<TitleTransfer>(UiKit.Rect("BackButton", gp, new Vector2(0f, 1f), new Vector2(100f, -100f), new Vector2(120f, 120f)), Color.white, true);
        UiKit.Caption(back.transform, "<");
        // The same coin icon and counter positions as on the Game panel.
        UiKit.Part<ImageParts>(UiKit.Rect("GarageCoinIcon", gp, new Vector2(1f, 1f), new Vector2(-330f, -100f), new Vector2(70f, 70f)), UiKit.Yellow);
        var coinText = UiKit.Label<CurrentCoinText>(UiKit.Rect("GarageCoinText", gp, new Vector2(1f, 1f), new Vector2(-170f, -100f), new Vector2(240f, 80f)), "", "0");

        // The pages of cars, a dot per page, the colours of the selected car.
        var listRect = UiKit.Rect("SkinList", gp, new Vector2(0f, -250f), new Vector2(1000f, 760f));
        var skinList = listRect.gameObject.AddComponent<SkinList>();
        scene.SkinList = skinList;
        var scroll = UiKit.Fill("SkinScroll", listRect).gameObject.AddComponent<ScrollSnap>();
        // One list view wide page per table, side by side from the view's left edge.
        var pages = UiKit.Rect("SkinPages", scroll.transform, new Vector2(0f, 0.5f), Vector2.zero, new Vector2(1000f * scene.SkinTables.Count, 760f));
        pages.pivot = new Vector2(0f, 0.5f);
        var pageLayout = pages.gameObject.AddComponent<GridLayoutGroup>();
        pageLayout.cellSize = new Vector2(1000f, 760f);
        // A single fixed row, so the pages lie side by side instead of wrapping.
        pageLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
        pageLayout.constraintCount = 1;
        pages.gameObject.AddComponent<Spawner>().Set("prefab", skinGroupPrefab);
        scroll.content = pages;
        scroll.horizontal = true;
        scroll.vertical = false;
        // 410 below the list's centre, just under the 760-high list, whose half height is 380.
        var tabDot = UiKit.Curves(UiKit.Rect("TabDot", listRect, new Vector2(0f, -410f), new Vector2(300f, 40f)).gameObject.AddComponent<TabDot>());
        var dots = UiKit.Fill("Dots", tabDot.transform);
        tabDot.Set("spawner", dots.gameObject.AddComponent<Spawner>().Set("prefab", dotPrefab));
        var colors = UiKit.Rect("ColorButtons", gp, new Vector2(0f, -720f), new Vector2(800f, 120f)).gameObject.AddComponent<ColorButtonSpawner>();
        colors.Set("prefab", colorButtonPrefab);

        var newColor = UiKit.Pulse(UiKit.Part<NewColorButton>("NewColorButton", gp, new Vector2(380f, 200f), new Vector2(200f, 140f), UiKit.Magenta, true));
        UiKit.Caption(newColor.transform, "skin.newcolor", "New\nColor!");
        newColor.Set("skinList", skinList).Set("kagayakiEffect", UiKit.Shine(newColor.transform));

        var decide = UiKit.Part<ImageParts>("DecideButton", gp, new Vector2(0f, 200f), new Vector2(360f, 130f), new Color(0.2f, 0.8f, 0.3f), true);
        UiKit.Caption(decide.transform, "OK");
        UiKit.OnClick(decide.gameObject, skinList, "OnDecide");

        // Random unlock for coins; beside it, +100 coins for a video (when videos can be shown).
        var center = UiKit.Rect("UnlockRandomCenter", gp, new Vector2(0.5f, 0f), new Vector2(0f, 130f), Vector2.zero);
        var left = UiKit.Rect("UnlockRandomLeft", gp, new Vector2(0.5f, 0f), new Vector2(-200f, 130f), Vector2.zero);
        var unlock = UiKit.Pulse(UiKit.Part<UnlockRandomButton>(UiKit.Rect("UnlockRandomButton", gp, new Vector2(0.5f, 0f), new Vector2(0f, 130f), new Vector2(400f, 140f)), new Color(1f, 0.6f, 0.1f), true));
        UiKit.Label<TextParts>("UnlockRandomText", unlock.transform, new Vector2(0f, 25f), new Vector2(380f, 60f), "skin.get", "UNLOCK RANDOM");
        var price = UiKit.Label<TextParts>("UnlockPriceText", unlock.transform, new Vector2(0f, -35f), new Vector2(380f, 50f), "");
        // A half-black overlay that fills the unlock button.
        var guard = UiKit.Part<ImageParts>(UiKit.Fill("UnlockGuard", unlock.transform), new Color(0f, 0f, 0f, 0.5f));
        UiKit.OnClick(unlock.gameObject, garagePanel, "OnTapRandomUnlock");
        // 300 right of the unlock button's position, so it sits beside it.
        var earn = UiKit.Rect("EarnCoinButton", gp, new Vector2(0.5f, 0f), new Vector2(300f, 130f), new Vector2(200f, 140f));
        UiKit.Image(earn, UiKit.Yellow, true);
        UiKit.Caption(earn, "+100");
        UiKit.OnClick(earn.gameObject, garagePanel, "OnTapMovie");
        unlock.Set("priceText", price).Set("kagayakiEffect", UiKit.Shine(unlock.transform)).Set("guardImage", guard)
            .Set("zhong", center.transform).Set("origin", left.transform).Set("earnCoinBtn", earn.gameObject);
        scene.UnlockRandomButton = unlock;

        var coinEffect = CoinEffect("GarageCoinEffect", gp, new Vector2(0f, 300f));
        var contact = UiKit.Rect("LianXi", gp, new Vector2(0.5f, 1f), new Vector2(0f, -200f), new Vector2(600f, 60f));
        // raycastTarget is off, so this Text catches no taps. GaragePanel gets it through its
        // public LianXi field.
        contact.gameObject.AddComponent<Text>().raycastTarget = false;

        // Covers the garage while a random unlock runs.
        var tapGuard = UiKit.Part<ImageParts>(UiKit.Fill("TapGuard", gp), UiKit.Clear, true);
        // Starts inactive; it is given to SkinList as tapGuardWindow.
        tapGuard.gameObject.SetActive(false);

        // Built into the GaragePanel before the wiring below, so scene.ShopManager and
        // scene.SkinShops are filled when Build returns.
        BuildSkinShop(scene, gp);

        // tableList is the same list whose Count sized the pages, so there is one page per table.
        skinList.Set("spawner", pages.GetComponent<Spawner>()).Set("tableList", scene.SkinTables).Set("frameTrans", (RectTransform)scroll.transform)
            .Set("scrollSnap", scroll).Set("showRoom", showRoom).Set("tapGuardWindow", tapGuard).Set("unlockRandomButton", unlock)
            .Set("tabDot", tabDot).Set("colorButtonSpawner", colors).Set("newColorButton", newColor);
        garagePanel.Set("currentCoinText", coinText).Set("skinList", skinList).Set("unlockRandomButton", unlock).Set("coinEffect", coinEffect);
        garagePanel.LianXi = contact.gameObject;
        garage.Set("garagePanel", garagePanel).Set("showRoom", showRoom);
        panel.Set("tutorial", scene.Tutorial).Set("garage", garage);
    }

    // The turntable in the world with the replica of the car, and the guard over the garage while
    // a new colour spins in.
    static ShowRoom BuildShowRoom(SceneRefs scene, Transform garage)
    {
        // A world object, not a canvas child, placed 50 below the origin. It stays inactive until
        // Build calls SetActive(true).
        var root = new GameObject("ShowRoom");
        root.SetActive(false);
        root.transform.position = new Vector3(0f, -50f, 0f);
        var showRoom = MapCurves(root.AddComponent<ShowRoom>());
        var pedestal = Wiring.Make("Pedestal", root.transform);
        var model = MapCurves(Wiring.Make("Model", root.transform).AddComponent<MapObject>());
        // Replaces the linear movement and scale curves that MapCurves just set; the rotation
        // curve stays linear.
        model.Set("movementCurve", UiKit.Bump()).Set("scaleCurve", UiKit.Bump());
        var praise = Wiring.Make("PraiseEffect", root.transform, typeof(BaseEffect));
        UiKit.OneShot(praise);
        var guard = UiKit.Part<ImageParts>(UiKit.Fill("ShowRoomGuard", garage), UiKit.Clear, true);
        guard.gameObject.SetActive(false);
        showRoom.Set("pedestalTrans", pedestal.transform).Set("model", model).Set("praiseEffect", praise.GetComponent<BaseEffect>())
            .Set("guardWindow", guard).Set("newColorCurve", UiKit.Linear());
        scene.ShowRoomRoot = root;
        return showRoom;
    }

    /// <summary>
    /// Gives a MapObject linear movement, scale and rotation curves, and returns the same object so
    /// calls can chain.
    /// </summary>
    static T MapCurves<T>(T mapObject) where T : MapObject
    {
        return mapObject.Set("movementCurve", UiKit.Linear()).Set("scaleCurve", UiKit.Linear()).Set("rotationCurve", UiKit.Linear());
    }

    // The skin shop: a tab and a page of items per shop, the purchase dialog and the warning.
    static void BuildSkinShop(SceneRefs scene, Transform parent)
    {
        // ShopTable copes with null SkinTables: the items then get no skin.
        if (shopTables == null) shopTables = shopData.shops.Select(s => ShopTable(s, scene.SkinTables)).ToList();

        var rt = UiKit.Rect("ShopManager", parent, new Vector2(0f, -300f), new Vector2(1000f, 500f));
        var manager = rt.gameObject.AddComponent<ShopManager>();
        scene.ShopManager = manager;
        // Cleared first, so a new Build does not keep the shops of an earlier scene.
        scene.SkinShops.Clear();
        for (var i = 0; i < shopTables.Count; i++)
        {
            var table = shopTables[i];
            var name = table.shopType.ToString();
            var shopRect = UiKit.Fill(name + "Shop", rt);
            var shop = shopRect.gameObject.AddComponent<SkinShop>();
            shop.shopType = table.shopType;
            // The tabs step 230 apart, each 220 wide. For example, i = 0, 1, 2 put them at x =
            // 130, 360, 590.
            var tab = UiKit.Part<ShopTab>(UiKit.Rect(name + "Tab", shopRect, new Vector2(0f, 1f), new Vector2(130f + 230f * i, 40f), new Vector2(220f, 80f)), Color.white, true);
            UiKit.Pulse(tab);
            UiKit.Label<TextParts>(UiKit.Fill(name + "TabText", tab.transform), "", name);
            shop.collectedAmountText = UiKit.Label<TextParts>(UiKit.Rect(name + "CollectedText", shopRect, new Vector2(1f, 1f), new Vector2(-120f, 40f), new Vector2(200f, 80f)), "");
            var background = UiKit.Part<ImageParts>(UiKit.Rect(name + "ShopBackground", shopRect, new Vector2(0f, -40f), new Vector2(1000f, 420f)), new Color(1f, 1f, 1f, 0.2f));
            UiKit.Fill(name + "Items", background.transform).gameObject.AddComponent<Spawner>().Set("prefab", skinItemPrefab);
            shop.Set("shopTable", table).Set("background", background);
            // Without a Player in the scene, playerModel is left unset.
            if (scene.Player != null) shop.Set("playerModel", scene.Player.GetComponent<PlayerModel>());
            scene.SkinShops.Add(shop);
        }

        // UiOnStart calls Hide, so the dialog starts hidden after waking.
        var dialog = UiKit.Curves(UiKit.Rect("PurchaseDialog", rt, Vector2.zero, new Vector2(800f, 700f)).gameObject.AddComponent<PurchaseDialog>());
        // Hidden once its parts have woken (ShopManager finds it active on Awake).
        Wiring.Listen(dialog.gameObject.AddComponent<UiOnStart>().onStart, dialog, "Hide");
        var d = dialog.transform;
        UiKit.Image((RectTransform)d, Color.white);
        var coinType = UiKit.Rect("CoinType", d, new Vector2(0f, -80f), new Vector2(400f, 80f));
        UiKit.Part<ImageParts>("PurchaseCoinIcon", coinType, new Vector2(-120f, 0f), new Vector2(60f, 60f), UiKit.Yellow);
        // Shares coinType's place 80 below the centre, so the dialog has two alternative groups at
        // that spot.
        var achievementType = UiKit.Rect("AchievementType", d, new Vector2(0f, -80f), new Vector2(600f, 80f));
        dialog.Set("messageText", UiKit.Label<TextParts>("PurchaseMessage", d, new Vector2(0f, 250f), new Vector2(760f, 160f), ""))
            .Set("thumbnail", UiKit.Part<ImageParts>("PurchaseThumbnail", d, new Vector2(0f, 70f), new Vector2(200f, 200f), Color.white))
            .Set("priceText", UiKit.Label<TextParts>("PurchasePriceText", coinType, new Vector2(40f, 0f), new Vector2(240f, 80f), ""))
            .Set("gauge", Gauge("PurchaseGauge", achievementType, Vector2.zero, new Vector2(500f, 50f), true))
            .Set("coinType", coinType).Set("achievementType", achievementType);
        // Buying is for coin items: the button shows with the price (an achievement item unlocks by itself).
        var buy = UiKit.Part<ImageParts>("PurchaseButton", coinType, new Vector2(-180f, -180f), new Vector2(300f, 120f), new Color(0.2f, 0.8f, 0.3f), true);
        UiKit.Caption(buy.transform, "Buy");
        UiKit.OnClick(buy.gameObject, dialog, "OnTapPurchaseButton");
        var cancel = UiKit.Part<ImageParts>("PurchaseCancelButton", d, new Vector2(180f, -260f), new Vector2(300f, 120f), Color.gray, true);
        UiKit.Caption(cancel.transform, "Cancel");
        // Cancel is handled by the manager, not by the dialog.
        UiKit.OnClick(cancel.gameObject, manager, "OnTapCancel");

        var warning = UiKit.Curves(UiKit.Rect("WarningDialog", rt, Vector2.zero, new Vector2(700f, 400f)).gameObject.AddComponent<Dialog>());
        Wiring.Listen(warning.gameObject.AddComponent<UiOnStart>().onStart, warning, "Hide");
        UiKit.Image((RectTransform)warning.transform, Color.white);
        warning.Set("messageText", UiKit.Label<TextParts>("WarningMessage", warning.transform, new Vector2(0f, 60f), new Vector2(640f, 160f), ""));
        var ok = UiKit.Part<ImageParts>("WarningCloseButton", warning.transform, new Vector2(0f, -120f), new Vector2(260f, 110f), Color.gray, true);
        UiKit.Caption(ok.transform, "OK");
        UiKit.OnClick(ok.gameObject, warning, "Hide");
        manager.Set("warningDialog", warning);
        // When the shop first opens, a skin newly unlocked by its achievement is announced.
        Wiring.Listen(rt.gameObject.AddComponent<UiOnStart>().onStart, manager, "ShowNewUnlockedItem");
    }

    // A shop's table from the data, its items showing the garage's cars.
    static ShopTable ShopTable(ShopEntry entry, List<SkinTable> skinTables)
    {
        var table = ScriptableObject.CreateInstance<ShopTable>();
        table.name = entry.shopType + "ShopTable";
        table.shopType = Enum.Parse<ShopType>(entry.shopType);
        // MySkin is the first skin of the first SkinTable entry whose name equals the item's car,
        // searching the tables in order. It is null if none matches, and skins[0] throws if that
        // entry has no skins.
        table.skinList = entry.items.Select(i => new Dralavel.Skin.SkinInfo(i.order, i.uniqueKey)
        {
            Price = i.price,
            MyColor = Assets.ParseColor(i.color),
            MySkin = skinTables?.SelectMany(t => t.skinList).FirstOrDefault(s => s.name == i.car)?.skins[0],
            MyAchievement = i.achievement != null ? achievements[i.uniqueKey] : null,
            IsHide = i.isHide,
        }).ToList();
        return table;
    }

    /// <summary>
    /// Reads Data/shop.json beside the app's base directory; File.ReadAllText throws if the file is
    /// missing.
    /// </summary>
    static ShopData LoadShopData()
    {
        var path = Path.Combine(AppContext.BaseDirectory, "Data", "shop.json");
        // IncludeFields is needed because the shape classes below use public fields, which
        // System.Text.Json skips by default. Key matching is case-sensitive, and missing keys keep
        // the defaults: null, 0 or false.
        return JsonSerializer.Deserialize<ShopData>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true });
    }

    // ---- the shape of shop.json ----
    class ShopData
    {
        public List<ShopEntry> shops;
    }

    class ShopEntry
    {
        public string shopType;
        public List<ItemEntry> items;
    }

    class ItemEntry
    {
        /// <summary>
        /// Passed as the first argument of the item's SkinInfo.
        /// </summary>
        public int order;
        public string uniqueKey;
        /// <summary>
        /// Must equal a SkinTable entry's name for the item to get a car skin.
        /// </summary>
        public string car;
        public int price;
        public string color;
        public bool isHide;
        /// <summary>
        /// Null for coin items. When present, the item gets an Achievement registered under its
        /// uniqueKey.
        /// </summary>
        public AchievementEntry achievement;
    }

    class AchievementEntry
    {
        /// <summary>
        /// Must be the exact name of an Achievement.AchievementType member.
        /// </summary>
        public string type;
        public int value;
    }
}
