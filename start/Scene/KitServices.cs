// The kit's services the scene does not hold, set up once per process as a build would ship them:
// the rate dialog prefab and the RateManager asset that shows it, and the re-engagement
// notifications (their JSON settings asset, initialised at launch so a pause schedules them and a
// resume cancels them).
using HyperCasual.Notification;
using HyperCasual.Store.Rate;
using UnityEngine;
using UnityEngine.UI;

public static class KitServices
{
    // Sent when the game is left in the background: a day later, then every evening for three days.
    const string NotificationsJson = @"{ ""notifications"": [
        { ""title"": ""Your car is waiting"", ""body"": ""The crossings are clear. Drive on!"", ""delay"": ""1d"" },
        { ""title"": ""New roads today"", ""body"": ""Come back and beat your best score."", ""delay"": ""1d"", ""time"": ""18:00:00"", ""repeat"": ""1d x3"" }
    ] }";

    static GameObject holder;

    public static void Boot()
    {
        if (holder != null) return;

        holder = new GameObject("KitPrefabs");
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);

        var rateManager = ScriptableObject.CreateInstance<RateManager>();
        rateManager.Set("rateDialogPrefab", RateDialogPrefab(holder.transform));
        Resources.Register(nameof(RateManager), rateManager);

        var notifications = ScriptableObject.CreateInstance<ReengagementNotificationManager>();
        notifications.Set("defaultReengagementRemoteConfigJson", NotificationsJson);
        Resources.Register(nameof(ReengagementNotificationManager), notifications);
        ReengagementNotificationManager.Instance.Init();
    }

    // A canvas of its own over the game: a shade that postpones when tapped, the title, and five
    // stars (Star1..Star5) that rate when released.
    static GameObject RateDialogPrefab(Transform holder)
    {
        var root = UiKit.Rect("RateDialog", holder, Vector2.zero, new Vector2(540f, 960f), new Vector2(1080f, 1920f));
        var scaler = root.gameObject.AddComponent<CanvasScaler>();
        var dialog = root.gameObject.AddComponent<RateDialog>();

        var background = UiKit.Fill("Background", root);
        UiKit.Image(background, UiKit.Shade);
        UiKit.OnClick(background.gameObject, dialog, nameof(RateDialog.PostponeToRate));

        var title = UiKit.Rect("Title", root, new Vector2(0f, 200f), new Vector2(900f, 120f)).gameObject.AddComponent<Text>();
        title.raycastTarget = false;

        var stars = new System.Collections.Generic.List<RateStar>();
        for (int i = 0; i < 5; i++)
        {
            var rt = UiKit.Rect("Star" + (i + 1), root, new Vector2((i - 2) * 160f, 0f), new Vector2(140f, 140f));
            var image = UiKit.Image(rt, Color.white, true);
            var star = rt.gameObject.AddComponent<RateStar>();
            star.Set("sprite", image).Set("index", i)
                .Set("onPointerDown", Event(dialog, nameof(RateDialog.OnPointerDownAtStar)))
                .Set("onPointerEnter", Event(dialog, nameof(RateDialog.OnPointerEnterAtStar)))
                .Set("onPointerExit", Event(dialog, nameof(RateDialog.OnPointerExitAtStar)))
                .Set("onPointerUp", Event(dialog, nameof(RateDialog.OnPointerUpAtStar)));
            stars.Add(star);
        }

        dialog.Set("canvas", scaler).Set("background", background.GetComponent<Button>())
            .Set("titleLabel", title).Set("stars", stars)
            .Set("activeSprite", Star("StarOn")).Set("inactiveSprite", Star("StarOff"))
            .Set("activeColor", new Color(1f, 0.8f, 0.1f)).Set("inactiveColor", Color.gray);
        return root.gameObject;
    }

    static RateStar.RateStarEvent Event(RateDialog dialog, string method)
    {
        var unityEvent = new RateStar.RateStarEvent();
        Wiring.Listen(unityEvent, dialog, method);
        return unityEvent;
    }

    static Sprite Star(string name)
    {
        return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    }
}
