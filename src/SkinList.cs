/*
 * Builds one SkinGroup page per SkinTable in a snapping scroll view, with one dot per page, and
 * passes selection, decision, random unlock and new-colour unlock between those groups, the show
 * room and the colour buttons. Prepare must run first: it fills groupList and subscribes to the
 * scroll events, and later calls index groupList by currentGroupType, which follows the snapped
 * page. currentSelectItem is the single shared selection. UpdateCurrentSkin is the one place that
 * swaps it and refreshes the colour and new-colour buttons. Deciding writes a SkinData to
 * SkinDataManager and asks the player's PlayerModel to rebuild.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinList : MonoBehaviour
{
    [SerializeField] private Dralavel.Spawner spawner;
    [SerializeField] private List<SkinTable> tableList;
    [SerializeField] private RectTransform frameTrans;
    [SerializeField] private ScrollSnap scrollSnap;

    [SerializeField] private ShowRoom showRoom;

    [SerializeField] private Dralavel.ImageParts tapGuardWindow;
    [SerializeField] private UnlockRandomButton unlockRandomButton;
    [SerializeField] private TabDot tabDot;
    [SerializeField] private ColorButtonSpawner colorButtonSpawner;
    [SerializeField] private NewColorButton newColorButton;

    /// <summary>
    /// Only one item is highlighted at a time. This is null until the first selection, which is why
    /// OnDecide checks it and RandomUnlock checks it before cancelling.
    /// </summary>
    private CarItem currentSelectItem;
    /// <summary>
    /// Holds the snapped page index cast to GroupType, and is cast back to int to index groupList,
    /// so in effect it is the current page number.
    /// </summary>
    private GroupType currentGroupType;
    private List<SkinGroup> groupList;
	
    /// <summary>
    /// Groups are spawned in tableList order, so page i, dot i and groupList[i] always refer to the
    /// same table. The first dot is lit because the scroll starts on page 0.
    /// </summary>
    public void Prepare(SkinInfo info)
    {
        groupList = new List<SkinGroup>();
        int tableCount = tableList.Count;
        for (int i = 0; i < tableCount; i++)
        {
            SkinGroup newGroup = spawner.Spawn().GetComponent<SkinGroup>();
            newGroup.Prepare(tableList[i], OnSelect);
            groupList.Add(newGroup);
        }
        scrollSnap.InitPages(tableCount, 1);
        scrollSnap.OnFinishSnap += OnFinishSnap;
        scrollSnap.OnStartDrag += OnStartDrag;
        currentGroupType = GroupType.Skin;
        tabDot.Prepare(tableCount);
        tabDot.UpdateState(0);

        // カラーボタン
        colorButtonSpawner.Prepare(showRoom.ChangeColor);
        newColorButton.Deactivate();
    }

    /// <summary>
    /// The show room model changes only when the selection actually changes. Tapping the skin that
    /// is already selected does nothing.
    /// </summary>
    private void OnSelect(CarItem item)
    {
        if (UpdateCurrentSkin(item))
        {
            currentSelectItem = item;
            showRoom.UpdateModel(item.MySkinInfo);
        }
    }

    /// <summary>
    /// Returns false with no side effects when the tapped skin has the same id as the current one.
    /// Otherwise it deselects the previous item, selects the new one and rebuilds the colour
    /// buttons and the new-colour button from its save data. currentSelectItem is set here, so
    /// callers that ignore the result still see the new selection.
    /// </summary>
    private bool UpdateCurrentSkin(CarItem item)
    {
        if (currentSelectItem != null)
        {
            if (currentSelectItem.MySkinInfo.id == item.MySkinInfo.id)
            {
                return false;
            }
            currentSelectItem.OnCancel();
        }
        currentSelectItem = item;
        currentSelectItem.OnSelect();

        // カラーボタンの表示
        colorButtonSpawner.OnSelect(currentSelectItem.MySkinInfo, currentSelectItem.MySkinSaveData);

        // 新色解放ボタンの表示
        newColorButton.UpdateState(currentSelectItem.MySkinSaveData);

        return true;
    }

    /// <summary>
    /// Saves the selected skin together with the colour chosen in the colour buttons. The player
    /// model is rebuilt only when SkinDataManager reports that the current skin changed.
    /// </summary>
    public void OnDecide()
    {
        if (currentSelectItem == null)
        {
            return;
        }
        SkinData newSkinData = new SkinData(currentSelectItem.MyGroupType, currentSelectItem.MySkinInfo.id, colorButtonSpawner.CurrentColorId);
        if (Dralavel.SingletonMonoBehaviour<SkinDataManager>.Instance.UpdateCurrentSkin(newSkinData))
        {
            ((ThisGameManager)Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance).Player.GetComponent<PlayerModel>().ChangeModel();
        }
    }

    public void StartRandomUnlock()
    {
        StartCoroutine(RandomUnlock());
    }

    private void OnStartDrag()
    {
    }

    /// <summary>
    /// Runs when the scroll settles on page idx. It keeps both the random-unlock target group and
    /// the lit dot in step with that page.
    /// </summary>
    private void OnFinishSnap(int idx)
    {
        currentGroupType = (GroupType)idx;
        tabDot.UpdateState(idx);
    }

    /// <summary>
    /// A tap guard covers the screen for the whole sequence, and the current item is cancelled
    /// before the group picks a skin. The callback makes the newly won car the selection and shows
    /// it in the show room. Only after the group's coroutine returns is the guard lifted and the
    /// button charged and refreshed.
    /// </summary>
    private IEnumerator RandomUnlock()
    {
        tapGuardWindow.Activate();
        if (currentSelectItem != null)
        {
            currentSelectItem.OnCancel();
        }

        // 右下の「ランダムアンロック」ボタンを使用
        yield return groupList[(int)currentGroupType].RandomUnlock(
            (item) =>
            {
                // 解放アニメ終了時
                UpdateCurrentSkin(item);

                // ショールームのスキンを新規獲得車に変更
                showRoom.ShowNewSkin(item.MySkinInfo);
            });

        tapGuardWindow.Deactivate();

        unlockRandomButton.OnPaid();
        unlockRandomButton.UpdateState();
    }

    /// <summary>
    /// Asks only the group on the shown page, which is the same group RandomUnlock will draw from.
    /// </summary>
    public bool CanRandomUnlock()
    {
        return groupList[(int)currentGroupType].CanRandomUnlock();
    }

    /// <summary>
    /// Sums unlocked counts over every page, not only the shown one. GetTotalItemAmount below does
    /// the same for all items.
    /// </summary>
    public int GetTotalUnlockedAmount()
    {
        int total = 0;
        foreach (SkinGroup group in groupList)
        {
            total += group.GetTotalUnlockedAmount();
        }
        return total;
    }

    public int GetTotalItemAmount()
    {
        int total = 0;
        foreach (SkinGroup group in groupList)
        {
            total += group.GetTotalItemAmount();
        }
        return total;
    }

    /// <summary>
    /// A result of -1 or less means no colour was unlocked, and then nothing is shown. Otherwise
    /// the show room plays the new colour and calls OnUnlockNewColor when it is done. A current
    /// selection must exist.
    /// </summary>
    public void ShowNewColor()
    {
        // 新色解放
        int newColorId = currentSelectItem.UnlockNewColor();

        if (newColorId > -1)
        {
            // 表示
            showRoom.ChangeNewColor(newColorId, OnUnlockNewColor);
        }
    }

    /// <summary>
    /// First selects the player's current skin in whichever group holds its id, so the colour is
    /// unlocked for the car in use rather than the one being browsed. Then it unlocks the colour
    /// and hides the button.
    /// </summary>
    public void UnlockNewColorByAds()
    {
        // 「新色解放」ボタンからのみ呼び出される前提

        // 表示している車種
        SkinDataManager.SkinSaveData playerSaveData = Dralavel.SingletonMonoBehaviour<SkinDataManager>.Instance.CurrentSkinSaveData;

        // ショールーム移動
        for (int i = 0; i < groupList.Count; i++)
        {
            CarItem target = groupList[i].GetCarItem(playerSaveData.skinId);
            if (target != null)
            {
                OnSelect(target);
            }
        }

        // 新色解放
        ShowNewColor();

        // ボタン処理
        newColorButton.Deactivate();
    }

    /// <summary>
    /// The show room calls this once the new colour has been shown. It adds the colour button for
    /// whatever item is selected at that moment.
    /// </summary>
    private void OnUnlockNewColor(int colorId)
    {
        // カラーボタンが解放
        colorButtonSpawner.OnUnlockNewColor(currentSelectItem.MySkinInfo, currentSelectItem.MySkinSaveData, colorId);
    }
}
