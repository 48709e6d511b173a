/*
 * Builds a two-level skin picker: a row of group buttons and, for the chosen group, a list of skin
 * items, both filled from SkinManager and rebuilt by destroying and re-instantiating prefabs. Show
 * activates the panel and runs Init, which rebuilds the group buttons and opens the first group.
 * Clicks on a group button go through OnClickSkinGroup to CreateSkinItems. currentSkinGroup is the
 * shared state that lets CreateSkinItems skip rebuilding the group already shown, so anything that
 * must force a rebuild clears it first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using HyperCasual.UI;
using Dralavel;

namespace HyperCasual.User.UI
{
    public class SkinSelector : SingletonMonoBehaviour<SkinSelector>
    {
        [Header("Skin Groups")]
        [SerializeField] RectTransform skinGroupsContent;
        [SerializeField] GameObject skinGroupItemprefab;

        [Header("Skins")]
        [SerializeField] RectTransform skinsContent;
        [SerializeField] GameObject skinItemPrefab;
        [SerializeField] ScrollRect scroll;
        [SerializeField] Gauge skinsGauge;

        [Header("Dialog")]
        [SerializeField] SkinSelectorDialog dialog;
        [SerializeField] Text achievementText;

        List<SkinGroup> skinGroups;
        SkinGroup currentSkinGroup;
        List<SkinGroupItem> skinGroupItems;
        List<SkinItem> skinItems;

        [SerializeField] Color selectedColor = Color.green;
        [SerializeField] Color unselectedColor = Color.white;
        [SerializeField] Color availableColor = Color.white;
        [SerializeField] Color unavailableColor = Color.black;

        /// <summary>
        /// Read-only views of the palette set in the Inspector; nothing in this class reads them
        /// itself.
        /// </summary>
        public Color SelectedColor { get { return selectedColor; } }
        public Color UnselectedColor { get { return unselectedColor; } }
        public Color AvailableColor { get { return availableColor; } }
        public Color UnavailableColor { get { return unavailableColor; } }

        [Header("Event System")]
        [SerializeField] int dragThreshold = 15;

        protected override void AwakeValidly()
        {
            // Done at wake-up rather than in Show, so the event system exists with this drag
            // threshold before the first tap.
            InputUtility.CreateEventSystem(dragThreshold);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
            Init();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Init()
        {
            if (dialog) dialog.Hide();

            skinGroups = SkinManager.Instance.GetSkinGroups();
            if (skinGroups.Count != 0)
            {
                // Cleared so the same-group guard in CreateSkinItems cannot skip rebuilding the
                // first group when the panel is reopened; with no groups nothing is rebuilt and
                // the old items stay.
                currentSkinGroup = null;
                CreateSkinGroupItems();
                CreateSkinItems(skinGroups[0]);
            }
        }

        public void DestroyItems()
        {
            currentSkinGroup = null;
            DestroyAllChildren(skinGroupsContent);
            DestroyAllChildren(skinsContent);
        }

        void CreateSkinGroupItems()
        {
            // Destroy
            DestroyAllChildren(skinGroupsContent);
            skinGroupItems = new List<SkinGroupItem>();

            // Create
            foreach (var group in skinGroups)
            {
                var groupItem = Instantiate(skinGroupItemprefab).GetComponent<SkinGroupItem>();
                groupItem.SetSkinGroup(group);
                groupItem.transform.SetParent(skinGroupsContent, false);
                skinGroupItems.Add(groupItem);
            }
        }

        void CreateSkinItems(SkinGroup group)
        {
            // Clicking the group already shown does nothing, so its items and scroll position stay
            // as they are.
            if (currentSkinGroup == group) return;
            currentSkinGroup = group;

            // Highlight group buttons
            foreach (var item in skinGroupItems)
            {
                // Only the button whose group matches gets the selected state; all others are
                // unselected.
                item.SetSelected(item.SkinGroup == currentSkinGroup);
            }

            // Destroy
            DestroyAllChildren(skinsContent);
            skinItems = new List<SkinItem>();

            // Create
            Skin selectedSkin = null;
            foreach (var skin in group.Skins)
            {
                var skinItem = Instantiate(skinItemPrefab).GetComponent<SkinItem>();
                skinItem.SetSkin(skin);
                skinItem.transform.SetParent(skinsContent, false);
                skinItems.Add(skinItem);

                // If several skins report IsSelected, the last one wins for centering.
                if (skin.IsSelected) selectedSkin = skin;
            }

            // Center
            if (scroll != null && selectedSkin != null && group.Skins.Count > 1)
            {
                int index = group.Skins.IndexOf(selectedSkin);
                // Maps the selected index onto 0..1 across the list: with 5 skins and the third
                // selected, index 2 / 4 gives 0.5, so a horizontal list scrolls to its middle.
                float normalPosition = (float)index / (group.Skins.Count -1);

                scroll.normalizedPosition = scroll.horizontal ? new Vector2(normalPosition, 0) : new Vector2(0, 1 - normalPosition);
            }

            // Gauge
            if (skinsGauge != null)
            {
                skinsGauge.SetRatio(group.GetAvailableRatio());
                skinsGauge.SetLabel(group.GetAvailableRatioText());
            }
        }

        void DestroyAllChildren(Transform parent)
        {
            int childCount = parent.childCount;
            // Unity's Destroy takes effect at the end of the frame, so the children stay counted
            // during the loop and walking from the last index down reads each one once.
            for (int i = childCount - 1; i >= 0; i--)
            {
                var child = parent.GetChild(i);
                Destroy(child.gameObject);
            }
        }

        public void OnClickReturnButton()
        {
            Hide();
        }

        public void OnClickSkinGroup(SkinGroup group)
        {
            CreateSkinItems(group);
        }

        public void OnClickSkin(Skin skin)
        {
            if (skin.IsAvailable())
            {
                SkinManager.Instance.SelectSkin(skin);
                // Every item refreshes, not just the clicked one, so the skin selected before
                // loses its highlight.
                foreach (var item in skinItems)
                {
                    item.Refresh();
                }
            }
            else if (dialog)
            {
                dialog.Show(skin);
            }

            // Updated for every tapped skin, locked or not.
            if (achievementText)
            {
                achievementText.text = skin.GetAchievementText();
            }
        }

        public void OnLongPressSkin(Skin skin)
        {
            if (dialog) dialog.Show(skin);
        }
    }
}
