/*
 * Builds a list of car items for one skin table and runs a roulette-style random unlock over them.
 * Prepare spawns one CarItem per skin and resets the group's transform. RandomUnlock then
 * highlights locked items one after another with growing pauses and unlocks the one it lands on.
 * The counting and lookup methods read the same item list, so Prepare must run first.
 */
using Dralavel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SkinGroup : MonoBehaviour
{
    [SerializeField]
    private Spawner spawner;

    private List<CarItem> carItemList;

    public void Prepare(SkinTable table, Action<CarItem> onSelect)
    {
        carItemList = new List<CarItem>();
        var rectTrans = GetComponent<RectTransform>();
        var rectVec = rectTrans.anchoredPosition3D;
        // Zeroes the anchored depth, rotation and scale so the group lies flat in the canvas
        // however it was spawned.
        rectVec.z = 0;
        rectTrans.anchoredPosition3D = rectVec;

        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;

        int count = table.SkinCount;

        for (int i = 0; i < count; i++)
        {
            var item = spawner.Spawn().GetComponent<CarItem>();
            var info = table.skinList[i];

            item.Prepare(info, table.groupType, onSelect);
            carItemList.Add(item);
        }
    }

    public IEnumerator RandomUnlock(Action<CarItem> onSuccess)
    {
        var lockSkinList = carItemList.Where(n => !n.IsUnlocked).ToList();
        int max = lockSkinList.Count;

        if (max == 0)
            yield break;

        // Int Random.Range excludes the upper bound, giving 18 to 20 flashes.
        int frashCount = UnityEngine.Random.Range(18, 21);
        yield return null;

        // Ordering by fresh GUIDs shuffles the locked items.
        lockSkinList = lockSkinList.OrderBy(a => Guid.NewGuid()).ToList();

        CarItem prevItem = null;

        for (int i = 0; i < frashCount; i++)
        {
            if (prevItem != null)
                prevItem.OnCancel();

            int idx = (i % max);
            lockSkinList[idx].OnSelect();
            prevItem = lockSkinList[idx];

            // After the highlight wraps back to the first item the list is reshuffled, so each
            // pass runs in a different order.
            if (0 < i && idx == 0)
            {
                lockSkinList = lockSkinList.OrderBy(a => Guid.NewGuid()).ToList();
            }

            // Pauses grow from 4 to 5, 6 and then 9 frames as the flashes progress, slowing the
            // roulette toward its end.
            var rate = (float)i / frashCount;

            if (rate < 0.4f)
            {
                for (int t1 = 0; t1 < 4; t1++)
                    yield return null;
            }
            else if (rate < 0.6f)
            {
                for (int t2 = 0; t2 < 5; t2++)
                    yield return null;
            }
            else if (rate < 0.8f)
            {
                for (int t3 = 0; t3 < 6; t3++)
                    yield return null;
            }
            else
            {
                for (int t4 = 0; t4 < 9; t4++)
                    yield return null;
            }
        }

        prevItem.OnCancel();

        // The final pick continues the cycle: with 3 locked items and 19 flashes, the last loop
        // step wraps to index 0 and reshuffles, and the winner is index 1 of the new order.
        lockSkinList[frashCount % max].OnSelect();
        var selectItem = lockSkinList[frashCount % max];

        // onSuccess runs only if the item reports a successful unlock.
        if (selectItem.Unlock())
        {
            onSuccess.Invoke(selectItem);
        }
    }

    public bool CanRandomUnlock()
    {
        return carItemList.FirstOrDefault(n => !n.IsUnlocked) != null;
    }

    public int GetTotalUnlockedAmount()
    {
        int result = 0;
        for (int i = 0; i < carItemList.Count; i++)
        {
            if (carItemList[i].IsUnlocked)
                result++;
        }

        return result;
    }

    public int GetTotalItemAmount()
    {
        return carItemList.Count;
    }

    public CarItem GetCarItem(int skinId)
    {
        // Returns null when no item has that skin id.
        return carItemList.FirstOrDefault(n => n.MySkinInfo.id == skinId);
    }
}
