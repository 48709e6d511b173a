/*
 * Builds a skin selector prefab and three achievement-gated car skins in code, registers them as
 * kit assets, and drives the selector as a player would. A click on an available skin selects it
 * and raises onChangeSkin. A click on a locked skin opens the dialog with its unlock requirement,
 * and a long press shows the dialog without selecting. After a Restart the saved selection comes
 * back, and saved entries for parts no group has are passed over.
 */
using System.Collections.Generic;
using HyperCasual.UI;
using HyperCasual.User;
using HyperCasual.User.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using KitSkinItem = HyperCasual.User.UI.SkinItem;
using KitSkinGroup = HyperCasual.User.SkinGroup;

namespace Game.Tests
{
    public class KitSkinTests : KitTest
    {
        /// <summary>
        /// SetParent with false keeps the new object's local values rather than its world position.
        /// </summary>
        static GameObject Make(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent, false);
            return go;
        }

        // The selector prefab: group buttons, and a vertical list of skin items (click selects,
        // long press shows the dialog) in a 300-high view over a 900-high content.
        static GameObject SelectorPrefab(Transform holder)
        {
            var groupItem = Make("GroupItem", holder, typeof(Image), typeof(Button));
            // With fills the component's named fields with the given values, as the prefab's
            // serialized references would be.
            With(groupItem.AddComponent<SkinGroupItem>(), ("button", groupItem.GetComponent<Button>()), ("label", Make("Label", groupItem.transform, typeof(Text)).GetComponent<Text>()));

            var skinItem = Make("SkinItem", holder, typeof(Image), typeof(Button), typeof(LongPressButton));
            var item = With(skinItem.AddComponent<KitSkinItem>(), ("thumbnail", skinItem.GetComponent<Button>()),
                ("selectedMark", Make("Selected", skinItem.transform)), ("newMark", Make("New", skinItem.transform)));
            // Persistent listeners wire the button's click and the long press to the item's own
            // handlers.
            skinItem.GetComponent<Button>().onClick.AddPersistentListener(item, nameof(KitSkinItem.OnClickButton));
            skinItem.GetComponent<LongPressButton>().onLongPress.AddPersistentListener(item, nameof(KitSkinItem.OnLongPressButton));

            var root = Make("SkinSelector", holder, typeof(RectTransform));
            var scroll = Make("Scroll", root.transform, typeof(RectTransform), typeof(ScrollRect));
            ((RectTransform)scroll.transform).sizeDelta = new Vector2(300f, 300f);
            var content = Make("Content", scroll.transform, typeof(RectTransform));
            ((RectTransform)content.transform).sizeDelta = new Vector2(300f, 900f);
            With(scroll.GetComponent<ScrollRect>(), ("m_Content", content.transform), ("m_Horizontal", false));
            var dialog = Make("Dialog", root.transform, typeof(Image), typeof(SkinSelectorDialog));
            With(dialog.GetComponent<SkinSelectorDialog>(), ("thumbnail", dialog.GetComponent<Image>()),
                ("label", Make("Label", dialog.transform, typeof(Text)).GetComponent<Text>()), ("gauge", Make("Gauge", dialog.transform, typeof(Gauge)).GetComponent<Gauge>()));
            With(root.AddComponent<SkinSelector>(), ("skinGroupsContent", Make("Groups", root.transform, typeof(RectTransform)).transform),
                ("skinGroupItemprefab", groupItem), ("skinsContent", content.transform), ("skinItemPrefab", skinItem),
                ("scroll", scroll.GetComponent<ScrollRect>()), ("dialog", dialog.GetComponent<SkinSelectorDialog>()));
            return root;
        }

        // The skin record's saved fields.
        [System.Serializable]
        public class SavedSkins
        {
            /// <summary>
            /// The field names match the skin record, so the test can write one directly and the
            /// restart reads it back.
            /// </summary>
            public List<string> Selected = new List<string>();
            public List<string> Used = new List<string>();
        }

        static Achievement PlayTimes(int times)
        {
            // An achievement reached after the given number of total games.
            return Asset<Achievement>(("type", Achievement.AchievementType.TotalGames), ("value", times));
        }

        static Skin NewSkin(string name, AchievementBase achievement)
        {
            return new Skin { Obj = new Texture2D(4, 4) { name = name }, Achievement = achievement };
        }

        // One group "Car": Red (default), Blue (after one play), Gold (after 100 plays).
        void RegisterSkins()
        {
            var playOnce = PlayTimes(1);
            var playOften = PlayTimes(100);
            Register(Asset<AchievementManager>(("achievements", new List<AchievementBase> { playOnce, playOften })));
            // An inactive holder keeps the prefab's objects inactive in the scene, so only the
            // selector's copies run.
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            // Red has no achievement, so it is available from the start.
            var car = new KitSkinGroup { Part = "Car", Skins = { NewSkin("Red", null), NewSkin("Blue", playOnce), NewSkin("Gold", playOften) } };
            Register(Asset<SkinManager>(("skinGroups", new List<KitSkinGroup> { car }), ("skinSelectorPrefab", SelectorPrefab(holder.transform))));
        }

        [Fact]
        public void TheSelectorSelectsAvailableSkinsAndShowsTheDialogForLockedOnes()
        {
            RegisterSkins();
            var changes = new List<string>();
            SkinManager.Instance.onChangeSkin.AddListener(skin => changes.Add(skin.FullName));
            // One play is counted, so Blue's one-play achievement holds and Gold's hundred plays
            // do not.
            UserDataManager.Instance.IncrementGamePlayCount();

            SkinManager.Instance.ShowSelector();
            var items = GameObject.Find("Content").transform;
            // One item per skin in the group.
            Assert.Equal(3, items.childCount);
            // A normalized position of (0, 1) means the list is scrolled to its top.
            Assert.Equal(new Vector2(0f, 1f), Object.FindObjectOfType<ScrollRect>().normalizedPosition);
            var dialog = Object.FindObjectOfType<SkinSelector>().GetComponentInChildren<SkinSelectorDialog>(true);
            Assert.False(dialog.gameObject.activeSelf);

            // Gold is still locked, so the click opens the dialog and selects nothing.
            UIHost.Click(items.GetChild(2).gameObject);
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("Play 100 times", dialog.GetComponentInChildren<Text>().text);
            // Blue is available, so the click selects it, moves the selected mark and raises the
            // change once.
            UIHost.Click(items.GetChild(1).gameObject);
            Assert.Equal(new[] { "Car/Blue" }, changes);
            Assert.True(items.GetChild(1).Find("Selected").gameObject.activeSelf);
            Assert.False(items.GetChild(0).Find("Selected").gameObject.activeSelf);

            // Held for 1.1 s to count as a long press on Red; its dialog text is empty since Red
            // has no achievement, and the changes stay as they were.
            UIHost.PointerDown(items.GetChild(0).gameObject);
            Engine.Advance(1.1f);
            Assert.Equal("", dialog.GetComponentInChildren<Text>().text);
            Assert.Equal(new[] { "Car/Blue" }, changes);

            // A saved skin of a part no group has any more is passed over.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedObject("SkinDataKey", new SavedSkins { Selected = { "Boat/Old", "Car/Blue" } });
            Restart();
            RegisterSkins();
            Assert.Equal("Car/Blue", SkinManager.Instance.GetSelectedSkin("Car").FullName);
        }
    }
}
