/*
 * Settings object that owns the skin groups, tracks each skin's selected and used flags, and
 * stores them as lists of skin full names in encrypted PlayerPrefs. Init runs once: it initializes
 * the achievement manager singleton, resets every group so only its first skin is selected and
 * used, then applies the saved selections over those defaults. SelectSkin keeps one selected skin
 * per part, raises onChangeSkin only when the selection actually moves, and saves. The selector UI
 * is instantiated from a prefab on first use and reused afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual.User
{
    public class SkinManager : SettingsObject<SkinManager>, IInitializable
    {
        /// <summary>
        /// Explicit interface implementation that exposes the inherited IsInitialized flag.
        /// </summary>
        bool IInitializable.IsInitialized
        {
            get { return IsInitialized; }
        }

        private const string SkinDataKey = "SkinDataKey";

        /// <summary>
        /// スキンが変更された際に呼ばれるイベント
        /// </summary>
        public ChangeSkinEvent onChangeSkin = new ChangeSkinEvent();
        /// <summary>
        /// A concrete subclass of the generic UnityEvent, so the event field can be serialized and
        /// edited in the inspector.
        /// </summary>
        [System.Serializable]
        public class ChangeSkinEvent : UnityEvent<Skin>
        {
            public ChangeSkinEvent()
            { }
        }

        [SerializeField]
        private GameObject skinSelectorPrefab;
        [System.NonSerialized]
        private UI.SkinSelector selector;
        [SerializeField]
        private List<SkinGroup> skinGroups = new List<SkinGroup>();
        [System.NonSerialized]
        private SkinData data;

        public List<SkinGroup> GetSkinGroups()
        {
            // Returns a copy of the list, so callers cannot add or remove groups; the SkinGroup
            // objects themselves are shared.
            return new List<SkinGroup>(skinGroups);
        }

        public void SetSkinGroups(List<SkinGroup> skinGroups)
        {
            this.skinGroups = skinGroups;
            // Replacing the groups resets their flags to the defaults; saved data is not reapplied
            // here.
            InitSkins();
        }

        public void Init()
        {
            if (!IsInitialized)
            {
                // Set before the steps run, so a repeated call made during initialization does
                // nothing.
                IsInitialized = true;

                InitAchievements();
                // InitSkins must come before LoadData, so full names exist for matching and the
                // loaded flags overwrite the defaults.
                InitSkins();
                LoadData();
            }
        }

        private void InitAchievements()
        {
            AchievementManager.Instance.Init(); // AchievementManagerだけ呼び出し方式が異なる
        }

        private void InitSkins()
        {
            // 再生成時はすべて未使用にする
            foreach (var group in skinGroups)
            {
                // Example: a group with skins A, B and C ends with A selected and used, and B and
                // C neither.
                bool first = true;
                foreach (var skin in group.Skins)
                {
                    skin.IsSelected = first;
                    skin.IsUsed = first;
                    first = false;
                    // The full name is built from the group's part; LoadData and SaveData match
                    // skins only by this name.
                    skin.SetFullName(group.Part);
                }
            }
        }

        /// <summary>
        /// 特定のパート名を持つスキンのグループを返します
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public SkinGroup GetSkinGroup(string part)
        {
            // Returns the first group whose part matches, or null if there is none.
            return skinGroups.Where(g => g.Part == part).FirstOrDefault();
        }

        public bool ContainsNew()
        {
            return skinGroups.Any(group => group.ContainsNew());
        }

        public bool SelectSkin(Skin skin)
        {
            if (skin == null || !skin.IsAvailable())
            {
                return false;
            }

            // Only skins in the skin's own part are deselected; other parts keep their selection.
            var group = GetSkinGroup(skin.Part);
            var changed = false;
            foreach (var s in group.Skins)
            {
                if (s == skin)
                {
                    // True only when the skin was not already selected, so choosing it again
                    // raises no event but still saves.
                    changed = !s.IsSelected;
                    s.IsSelected = true;
                    s.IsUsed = true;
                    continue;
                }

                s.IsSelected = false;
            }

            if (changed && onChangeSkin != null)
            {
                onChangeSkin.Invoke(skin);
            }

            SaveData();
            return true;
        }

        /// <summary>
        /// Returns null for an unknown part; a selected skin that is not available is skipped in
        /// favour of the group's default skin.
        /// </summary>
        public Skin GetSelectedSkin(string part)
        {
            var group = GetSkinGroup(part);
            if (group == null)
            {
                return null;
            }
            // trueのものを返す
            var selected = group.Skins.Where(s => s.IsSelected && s.IsAvailable()).FirstOrDefault();
            if (selected != null)
            {
                return selected;
            }

            // 無ければデフォルトを返す
            return group.Skins.Where(s => s.IsDefault()).FirstOrDefault();
        }

        public IEnumerable<Skin> GetSkinsWithAchievement(AchievementBase achievement)
        {
            // Searches all groups, so matching skins from any part are returned.
            return skinGroups.SelectMany(group => group.Skins)
                             .Where(skin => skin.Achievement == achievement);
        }

        /// <summary>
        /// 動的に作成したアチーブメントを対応付けます。
        /// </summary>
        /// <param name="skin"></param>
        /// <param name="achievement"></param>
        public void TryConnectAchievementAndSkin(Skin skin, User.AchievementSystem.Achievement achievement)
        {
            // The cast requires the skin's achievement to be an AchievementWrapper; any other type
            // throws InvalidCastException.
            var wrapper = (AchievementWrapper)skin.Achievement;
            wrapper.NewAchievement = achievement;
        }

        public void ShowSelector()
        {
            selector = GetSelector();
            selector.Show();
        }

        public void HideSelector()
        {
            // Hiding also creates the selector if it does not exist yet.
            selector = GetSelector();
            selector.Hide();
        }

        private UI.SkinSelector GetSelector()
        {
            if (selector == null)
            {
                // The instance is cached, and later calls reuse it while Unity still reports it as
                // non-null.
                selector = Instantiate(skinSelectorPrefab).GetComponent<UI.SkinSelector>();
            }
            return selector;
        }

        private void LoadData()
        {
            // With no stored object, an empty SkinData is used and the defaults from InitSkins
            // remain.
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<SkinData>(SkinDataKey);
            if (data == null)
            {
                data = new SkinData();
                return;
            }

            foreach (var skinFullName in data.Selected)
            {
                // The part is recovered from the full name, so each entry is applied only within
                // its own group; names whose part has no group are skipped.
                var part = Skin.GetPart(skinFullName);
                var group = GetSkinGroup(part);
                if (group == null)
                {
                    continue;
                }
                foreach (var skin in group.Skins)
                {
                    // Each saved name sets its group's selection exclusively, so if one part has
                    // several names, the last one wins.
                    skin.IsSelected = skin.FullName == skinFullName;
                }
            }

            foreach (var skinFullName in data.Used)
            {
                var part = Skin.GetPart(skinFullName);
                var group = GetSkinGroup(part);
                if (group == null)
                {
                    continue;
                }
                foreach (var skin in group.Skins)
                {
                    // Used flags are only ever added here, so skins marked used by InitSkins stay
                    // used.
                    if (skin.FullName == skinFullName)
                    {
                        skin.IsUsed = true;
                    }
                }
            }
        }

        private void SaveData()
        {
            // Both lists are rebuilt from the current flags, so skins that no longer exist drop
            // out of the saved data.
            data.Selected.Clear();
            data.Used.Clear();
            foreach (var group in skinGroups)
            {
                foreach (var skin in group.Skins)
                {
                    if (skin.IsSelected)
                    {
                        data.Selected.Add(skin.FullName);
                    }
                    if (skin.IsUsed)
                    {
                        data.Used.Add(skin.FullName);
                    }
                }
            }

            IOUtility.PlayerPrefs.SaveEncryptedObject(SkinDataKey, data);
        }

        [ContextMenu("Reset SkinData")]
        public void ResetData()
        {
            IOUtility.PlayerPrefs.DeleteEncryptedKey(SkinDataKey);
            // Only the stored data is cleared; the skins' in-memory flags remain until the groups
            // are re-initialized.
            data = new SkinData();
        }

        /// <summary>
        /// Holds full names only; the flags are rebuilt by matching these names in LoadData.
        /// </summary>
        [System.Serializable]
        private class SkinData
        {
            public List<string> Selected = new List<string>();
            public List<string> Used = new List<string>();
        }
    }
}
