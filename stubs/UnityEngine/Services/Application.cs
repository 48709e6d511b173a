// Stand-in for the Unity engine's Application, Screen, Handheld and the device enums (stubs/):
// the save folder is Engine.SaveFolder; opening a URL, quitting and vibrating print a line.
namespace UnityEngine
{
    public static class Application
    {
        public static string identifier = "com.company.game";
        public static string productName = "Game";
        public static string version = "1.0";

        /// <summary>
        /// Always false in this stub; Unity gives true inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }

        public static string persistentDataPath { get { return Engine.SaveFolder; } }

        public static void OpenURL(string url) { Engine.Print("open url: " + url); }

        public static void Quit()
        {
            Engine.Print("exit");
            Engine.Quit();
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;

        public static ScreenOrientation orientation = ScreenOrientation.Portrait;

        /// <summary>
        /// Always the full screen here; Unity's can leave out notches.
        /// </summary>
        public static Rect safeArea { get { return new Rect(0, 0, width, height); } }
    }

    public static class Handheld
    {
        public static void Vibrate() { Engine.Print("vibrate"); }
    }

    public enum SystemLanguage { English = 10, Japanese = 22, ChineseSimplified = 40, Unknown = 42 }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
}
