// Small builders for the UI: rect objects, image and text parts with the curves and keys a saved
// scene would hold, and buttons wired to their handlers.
using Dralavel;
using UnityEngine;
using UnityEngine.UI;

public static class UiKit
{
    public static readonly Color Clear = new Color(1f, 1f, 1f, 0f);
    public static readonly Color Shade = new Color(0f, 0f, 0f, 0.6f);
    public static readonly Color Yellow = new Color(1f, 0.92f, 0.016f);
    public static readonly Color Red = new Color(1f, 0f, 0f);
    public static readonly Color Magenta = new Color(1f, 0f, 1f);

    // 0 to 1 over the run: a plain ease for moves, fades and scale changes.
    public static AnimationCurve Linear()
    {
        return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    }

    // 0 to 1 and back: the pulse of an appealing button or a hop.
    public static AnimationCurve Bump()
    {
        return new AnimationCurve(new Keyframe(0f, 0f, 4f, 4f), new Keyframe(0.5f, 1f, 0f, 0f), new Keyframe(1f, 0f, -4f, -4f));
    }

    // An object with a RectTransform whose pivot sits at pos from the anchor point (0..1 of the parent).
    public static RectTransform Rect(string name, Transform parent, Vector2 anchor, Vector2 pos, Vector2 size)
    {
        var rt = (RectTransform)Wiring.Make(name, parent, typeof(RectTransform)).transform;
        rt.anchorMin = anchor;
        rt.anchorMax = anchor;
        rt.sizeDelta = size;
        rt.anchoredPosition = pos;
        return rt;
    }

    public static RectTransform Rect(string name, Transform parent, Vector2 pos, Vector2 size)
    {
        return Rect(name, parent, new Vector2(0.5f, 0.5f), pos, size);
    }

    // Stretched over the whole parent.
    public static RectTransform Fill(string name, Transform parent)
    {
        var rt = Rect(name, parent, Vector2.zero, Vector2.zero, Vector2.zero);
        rt.anchorMax = new Vector2(1f, 1f);
        return rt;
    }

    public static Image Image(RectTransform rt, Color color, bool raycast = false)
    {
        var image = rt.gameObject.AddComponent<Image>();
        image.color = color;
        image.raycastTarget = raycast;
        return image;
    }

    // An image part (ImageParts or a subclass) on rt.
    public static T Part<T>(RectTransform rt, Color color, bool raycast = false) where T : ImageParts
    {
        Image(rt, color, raycast);
        return Curves(rt.gameObject.AddComponent<T>());
    }

    public static T Part<T>(string name, Transform parent, Vector2 pos, Vector2 size, Color color, bool raycast = false) where T : ImageParts
    {
        return Part<T>(Rect(name, parent, pos, size), color, raycast);
    }

    // A text part (TextParts or a subclass) on rt showing text, or the translation of key on Awake.
    public static T Label<T>(RectTransform rt, string key, string text = "") where T : BaseTextParts
    {
        var label = rt.gameObject.AddComponent<Text>();
        label.raycastTarget = false;
        label.text = text;
        var parts = Curves(rt.gameObject.AddComponent<T>());
        parts.Set("languageKey", key ?? "");
        return parts;
    }

    public static T Label<T>(string name, Transform parent, Vector2 pos, Vector2 size, string key, string text = "") where T : BaseTextParts
    {
        return Label<T>(Rect(name, parent, pos, size), key, text);
    }

    // A plain text under parent (the caption of a button).
    public static Text Caption(Transform parent, string text)
    {
        var label = Fill(parent.name + "Text", parent).gameObject.AddComponent<Text>();
        label.raycastTarget = false;
        label.text = text;
        return label;
    }

    // A translated caption under parent, as a TextParts with its key.
    public static TextParts Caption(Transform parent, string key, string text)
    {
        return Label<TextParts>(Fill(parent.name + "Text", parent), key, text);
    }

    // The curves and serialized strings a part holds in a saved scene.
    public static T Curves<T>(T parts) where T : uGUIParts
    {
        parts.Set("movementCurve", Linear());
        parts.Set("scaleCurve", Linear());
        parts.Set("rotationCurve", Linear());
        if (parts is ImageParts) parts.Set("imageColorCurve", Linear());
        if (parts is BaseTextParts)
        {
            parts.Set("textColorCurve", Linear());
            if (((BaseTextParts)(object)parts).LanguageKey == null) parts.Set("languageKey", "");
        }
        return parts;
    }

    // A pulsing button: its scale tween goes up and back.
    public static T Pulse<T>(T parts) where T : uGUIParts
    {
        parts.Set("scaleCurve", Bump());
        return parts;
    }

    // A Button on go whose click calls target.method (the inspector's On Click list).
    public static Button OnClick(GameObject go, Object target, string method)
    {
        var button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
        Wiring.Listen(button.onClick, target, method);
        go.GetComponent<Graphic>().raycastTarget = true;
        return button;
    }

    // The shine that sweeps over an appealing button (KagayakiEffect needs a child image part).
    public static KagayakiEffect Shine(Transform button)
    {
        var rt = Fill("Shine", button);
        var effect = Curves(rt.gameObject.AddComponent<KagayakiEffect>());
        Part<ImageParts>("ShineImage", rt, Vector2.zero, new Vector2(60f, 120f), new Color(1f, 1f, 1f, 0.5f));
        return effect;
    }

    // A particle effect that plays once.
    public static ParticleSystem OneShot(GameObject go)
    {
        var particles = go.GetComponent<ParticleSystem>() ?? go.AddComponent<ParticleSystem>();
        var main = particles.main;
        main.loop = false;
        return particles;
    }
}
