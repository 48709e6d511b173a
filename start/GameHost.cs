// Runs the game for a user or a test: builds the scene, feeds the touch screen, the back key and
// the application's pause, advances game time, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Dralavel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds one piece of state between commands, the object under a press; everything else is read
/// fresh from the scene when a command runs.
/// </summary>
public class GameHost
{
    /// <summary>
    /// Read once, when the type is first used, from the screen size at that moment; a 1080 by 1920
    /// screen gives (540, 960), where every press lands.
    /// </summary>
    static readonly Vector2 screenCenter = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

    /// <summary>
    /// The UI object that took the last press, kept so Release sends its pointer up to that same
    /// object; null when nothing is held or nothing took the press.
    /// </summary>
    GameObject pressed;

    public bool HasQuit { get { return Engine.HasQuit; } }

    /// <summary>
    /// Random is seeded before the scene is built, so the scene's random draws start from that
    /// seed; one engine step runs before the first command.
    /// </summary>
    public GameHost(int seed)
    {
        UnityEngine.Random.InitState(seed);
        SceneBuilder.Boot();
        Engine.Step();
    }

    public void Run(string line)
    {
        // A null separator array splits on whitespace, and the limit of two keeps the rest whole:
        // "drag Wheel 120 0" gives "drag" and "Wheel 120 0". Blank lines do nothing.
        var words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        var argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "wait":
                // Seconds in invariant culture, so "wait 0.5" is half a second on any locale; an
                // empty or non-numeric argument makes float.Parse throw out of Run.
                Engine.Advance(float.Parse(argument, CultureInfo.InvariantCulture));
                break;
            case "press":
                Press();
                break;
            case "release":
                Release();
                break;
            case "tap":
                // No game time passes between the press and the release.
                Press();
                Release();
                break;
            case "click":
                Click(argument);
                break;
            case "drag":
                Drag(argument);
                break;
            case "screen":
                Engine.Out.Write(Screen());
                break;
            case "back":
                Input.HostKeyDown(KeyCode.Escape);
                break;
            case "pause":
                Engine.SendPause(true);
                break;
            case "resume":
                Engine.SendPause(false);
                break;
            case "quit":
                Engine.Quit();
                break;
            default:
                Engine.Print("unknown command: " + words[0]);
                break;
        }
    }

    // A finger down at the centre of the screen: the touch the game reads, and a pointer down on
    // the topmost UI object there that takes it.
    void Press()
    {
        Input.HostPointerDown(screenCenter);
        // When no raycast target covers the centre, only the game's touch input sees the finger.
        pressed = TopmostUnder(screenCenter);
        if (pressed != null) UIHost.PointerDown(pressed);
    }

    void Release()
    {
        Input.HostPointerUp();
        // The game's input always gets the pointer up; clearing pressed means a second release
        // sends nothing to the UI.
        if (pressed != null) UIHost.PointerUp(pressed);
        pressed = null;
    }

    void Click(string name)
    {
        // Unlike a press, a click finds its target by name, not by position.
        var target = ActiveNamed(name, IsClickable);
        if (target == null)
        {
            Engine.Print("nothing to click: " + name);
            return;
        }
        UIHost.Click(target);
    }

    // "NAME DX DY": a swipe of DX, DY pixels on the active UI object of that name.
    void Drag(string argument)
    {
        var words = argument.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // Exactly three words are needed, or target stays null; "drag Wheel 120 -40" swipes Wheel
        // by (120, -40). Non-numeric offsets make float.Parse throw.
        var target = words.Length == 3 ? ActiveNamed(words[0], go => go.transform is RectTransform) : null;
        if (target == null)
        {
            Engine.Print("nothing to drag: " + argument);
            return;
        }
        UIHost.Drag(target, new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture)));
    }

    // The first active object of that name that the command can use.
    static GameObject ActiveNamed(string name, Func<GameObject, bool> usable)
    {
        // With several active objects of one name, the one picked follows the order
        // FindObjectsOfType returns.
        return UnityEngine.Object.FindObjectsOfType<Transform>()
            .Select(t => t.gameObject)
            .FirstOrDefault(go => go.name == name && go.activeInHierarchy && usable(go));
    }

    // A hidden image, or one that lets taps through, takes no taps.
    static bool IsClickable(GameObject go)
    {
        var graphic = go.GetComponent<Graphic>();
        // && binds tighter than ||: an object with no Graphic passes the first test, while one
        // with a Graphic needs it enabled and a raycast target.
        return (graphic == null || graphic.enabled && graphic.raycastTarget)
            && go.GetComponents<Component>().Any(c => c is IPointerClickHandler || c is IPointerDownHandler);
    }

    // The last raycast target drawn (the last in hierarchy order) whose rectangle holds the point.
    static GameObject TopmostUnder(Vector2 point)
    {
        GameObject top = null;
        // Roots are RectTransforms with no parent. Children are walked in hierarchy order and each
        // match overwrites the last, so the last drawn wins; across roots the last root found
        // wins, whatever the canvas sort order.
        foreach (var canvas in UnityEngine.Object.FindObjectsOfType<RectTransform>().Where(t => t.parent == null))
        {
            foreach (var graphic in canvas.GetComponentsInChildren<Graphic>())
            {
                if (graphic.enabled && graphic.raycastTarget && Contains(graphic.rectTransform, point)) top = graphic.gameObject;
            }
        }
        return top;
    }

    static bool Contains(RectTransform rt, Vector2 point)
    {
        var rect = rt.rect;
        var scale = rt.lossyScale;
        // Corner in world space: position plus the rect's minimum scaled by lossyScale, rotation
        // ignored. A rect 200 wide centred at x 540, scale 1, spans 440 to 640, edges included.
        var min = rt.position + new Vector3(rect.xMin * scale.x, rect.yMin * scale.y, 0);
        return point.x >= min.x && point.x <= min.x + rect.width * scale.x
            && point.y >= min.y && point.y <= min.y + rect.height * scale.y;
    }

    // Each shown panel with its visible texts and what can be clicked there, then the world.
    public string Screen()
    {
        var text = new StringBuilder();
        // Sorting by panelType fixes the panel order whatever order the scene returns them in;
        // newlines become spaces so each panel's texts stay on one line.
        foreach (var panel in UnityEngine.Object.FindObjectsOfType<Panel>().Where(p => p.IsActive).OrderBy(p => p.panelType))
        {
            text.AppendLine("[" + panel.panelType + "]");
            var texts = panel.GetComponentsInChildren<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text.Replace("\n", " "))
                .Concat(panel.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)).Select(t => t.text.Replace("\n", " ")));
            text.AppendLine("  texts: " + string.Join(" | ", texts));
            // GetComponentsInChildren includes the panel itself and skips inactive children, so
            // hidden buttons are never listed.
            var clickables = panel.GetComponentsInChildren<Transform>().Select(t => t.gameObject).Where(IsClickable).Select(go => go.name);
            text.AppendLine("  click: " + string.Join(", ", clickables));
        }
        text.AppendLine(WorldLine());
        text.AppendLine(TrafficLine());
        return text.ToString();
    }

    static PlayerProvider Player
    {
        // Null unless the GameManager singleton is a ThisGameManager; the two lines then show "-"
        // and measure from the origin.
        get { return SingletonMonoBehaviour<GameManager>.Instance is ThisGameManager game ? game.Player : null; }
    }

    static string WorldLine()
    {
        var player = Player;
        var position = player != null ? player.transform.position : Vector3.zero;
        var floor = player != null && player.CurrentFloor != null ? player.CurrentFloor.FloorId.ToString() : "-";
        var skins = SingletonMonoBehaviour<SkinDataManager>.Instance;
        // The colour is the current skin's index in its car's list, which Assets makes equal to
        // the colour index; IndexOf gives -1 if it is absent.
        var skin = skins.GetCurrentSkinInfo();
        return string.Format(CultureInfo.InvariantCulture,
            "world: level {0} score {1} best {2} coins {3} car ({4:0.0}, {5:0.0}, {6:0.0}) floor {7} state {8} mode {9} skin {10} colour {11}",
            SingletonMonoBehaviour<LevelManager>.Instance.ShownCurrentLevel,
            SingletonMonoBehaviour<ScoreManager>.Instance.CurrentScore,
            SingletonMonoBehaviour<ScoreManager>.Instance.CurrentBestScore,
            SingletonMonoBehaviour<MoneyManager>.Instance.CurrentAmount,
            position.x, position.y, position.z, floor,
            player != null ? player.MyState.ToString() : "-",
            player != null ? player.MyMode.ToString() : "-",
            skin.name, skin.skins.IndexOf(skins.GetCurrentSkin()));
    }

    // The vehicles nearest the car (up to five within 40 units): kind, position and heading.
    static string TrafficLine()
    {
        var player = Player;
        var position = player != null ? player.transform.position : Vector3.zero;
        // Strictly under 40 units, sorted nearest first before Take(5): cars at 10, 30 and 45
        // units list the first two. With none near, the line ends after "traffic: ".
        var near = UnityEngine.Object.FindObjectsOfType<Obstacle>()
            .Where(o => (o.transform.position - position).magnitude < 40f)
            .OrderBy(o => (o.transform.position - position).magnitude).Take(5)
            .Select(o => string.Format(CultureInfo.InvariantCulture, "{0} ({1:0.0}, {2:0.0}, {3:0.0}) heading {4:0}",
                o.MySpawnerType, o.transform.position.x, o.transform.position.y, o.transform.position.z, o.transform.eulerAngles.y));
        return "traffic: " + string.Join(", ", near);
    }
}
