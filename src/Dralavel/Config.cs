namespace Dralavel
{
    /// <summary>
    /// The player's settings for this run; the setting icons load them from and save them to prefs.
    /// </summary>
    public class Config : SingletonMonoBehaviour<Config>
    {
        public bool CanPlaySound { get; set; } = true;
        public bool CanPlayVibration { get; set; } = true;
    }
}
