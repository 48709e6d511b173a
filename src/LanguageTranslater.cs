/*
 * Turns text ids into English, Japanese or Simplified Chinese strings, chosen by the static
 * CurrentLanguage, with optional string.Format arguments. A static constructor fills the id table
 * once before any member is used. Screens register callbacks through AddActiveChangeListener so
 * they redraw when SetLangByUser changes the language. An unknown id comes back unchanged, so a
 * missing entry shows its raw id instead of failing.
 */
using System.Collections.Generic;
using UnityEngine;


public static class LanguageTranslater
{
    /// <summary>
    /// Decides which LangSet field Loc returns; any value other than ChineseSimplified or Japanese
    /// falls through to English.
    /// </summary>
    public static SystemLanguage CurrentLanguage;
    private static readonly Dictionary<string, LangSet> langMap =
         new Dictionary<string, LangSet> ();
    /// <summary>
    /// PlayerPrefs key that holds the user's choice as the int value of the SystemLanguage enum;
    /// HasUserSetting only checks that the key exists.
    /// </summary>
    private const string LangSettingByUserKey = "LangSettingByUser";
    private static event System.Action OnChangedLang;

    static LanguageTranslater ()
    {
        CurrentLanguage = GetLang ();
        var map = langMap;
        map.Add ("common.operation", new LangSet ("1. Tap & Hold", "1. ホールドで進む", "1. 轻按前进"));
        map.Add ("common.operation2", new LangSet ("2. Release", "2. 離して止まる", "2. 松开停车"));
        map.Add ("title.best", new LangSet ("Best : ", "Best : ", "最佳 : "));
        map.Add ("title.garage", new LangSet ("GARAGE", "ガレージ", "车库"));
        map.Add ("skin.get", new LangSet ("UNLOCK RANDOM", "ゲット!", "随机解锁一辆"));
        map.Add ("skin.newcolor", new LangSet ("New\nColor!", "New\nColor!", "新配色!"));
        map.Add ("play.nearmiss", new LangSet ("near miss", "おっと", "擦肩而过"));
        map.Add ("continue.completed", new LangSet ("% Completed", "% 達成!", "% 完成"));
        map.Add ("continue.revive", new LangSet ("Revive", "ふっかつ", "复活继续"));
        map.Add ("continue.continue", new LangSet ("Tap to continue", "結構です", "从头开始"));
        map.Add ("clear.pass", new LangSet ("Level {0}\nPassed!", "レベル {0}\nクリアー!", "关卡 {0}\n通关！"));
        map.Add ("clear.newcar", new LangSet ("Unlock\nNew Car", "新しい車を\nゲット", "解锁新车辆"));
        map.Add ("play.nextlevel", new LangSet ("Next Level", "続ける", "再来一局"));
        map.Add ("rate.question", new LangSet ("Like our game?", "気に入りましたか？", "是否喜欢我们的游戏"));
        map.Add ("rate.pleaserate", new LangSet ("Please rate us.", "よろしければ評価をお願いします！", "请给我们评价"));
        map.Add ("rate.pleasetellus", new LangSet ("Please tell us what you didn't like:", "気に入らなかった点を教えてください：", "请告诉我们不足之处"));
    }

    /// <summary>
    /// One translation per id; format entries such as clear.pass keep the {0} placeholder in every
    /// language.
    /// </summary>
    private struct LangSet
    {
        public string English;
        public string Japanese;
        public string Chinese;

        public LangSet (string english, string japanese, string chinese)
        {
            this.English = english;
            this.Japanese = japanese;
            this.Chinese = chinese;
        }
    }

    /// <summary>
    /// Calls the action at once as well as subscribing it, so the caller shows the current text
    /// immediately and again after every change.
    /// </summary>
    public static void AddActiveChangeListener (System.Action action)
    {
        OnChangedLang += action;
        action ();
    }
    /// <summary>
    /// Always returns ChineseSimplified, whatever the device language or stored setting.
    /// </summary>
    public static SystemLanguage GetLang ()
    {
        return SystemLanguage.ChineseSimplified;
    }
    /// <summary>
    /// Does nothing when the language already matches. Otherwise it stores the choice, reloads
    /// CurrentLanguage from GetLang and runs the listeners, skipping that step when none are
    /// registered.
    /// </summary>
    public static void SetLangByUser (SystemLanguage langSetting)
    {
        if (LanguageTranslater.CurrentLanguage != langSetting) {
            PlayerPrefs.SetInt (LangSettingByUserKey, (int)langSetting);
            CurrentLanguage = GetLang ();
            if (!OnChangedLang.IsNullOrEmpty ()) {
                OnChangedLang ();
            }
        }
    }

    public static bool HasUserSetting ()
    {
        return PlayerPrefs.HasKey (LangSettingByUserKey);
    }
    /// <summary>
    /// Both branches return the id itself when it is unknown, and any arguments are then ignored.
    /// With arguments the entry is used as a format string: Loc("clear.pass", "3") in English gives
    /// "Level 3\nPassed!".
    /// </summary>
    public static string Loc(string id, params string[] param)
    {
        if (param.Length>0) {
            if (!langMap.ContainsKey(id))
            {
                return id;
            }
            switch (CurrentLanguage) {
            case SystemLanguage.ChineseSimplified:
                return string.Format (langMap [id].Chinese, param);
            case SystemLanguage.Japanese:
                return string.Format (langMap [id].Japanese, param);
            default:
                return string.Format (langMap [id].English, param);
            }
        } else {
            if (!langMap.ContainsKey(id))
            {
                return id;
            }
            switch (CurrentLanguage) {
            case SystemLanguage.ChineseSimplified:
                return langMap [id].Chinese;
            case SystemLanguage.Japanese:
                return langMap [id].Japanese;
            default:
                return langMap [id].English;
            }
        }
    }
}
