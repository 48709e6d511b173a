/*
 * Spawns one page-indicator dot per page. Only the current page's dot is white; the rest are grey.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TabDot : Dralavel.uGUIParts
{
    [SerializeField] private Dralavel.Spawner spawner;

    private List<Dralavel.ImageParts> dotList;

    /// <summary>
    /// Each spawned dot has its anchored z, its scale and its rotation reset, so it lies flat in
    /// the UI plane at unit size.
    /// </summary>
    public void Prepare(int maxCount)
    {
        dotList = new List<Dralavel.ImageParts>();
        for (int i = 0; i < maxCount; i++)
        {
            Dralavel.ImageParts newDot = spawner.Spawn().GetComponent<Dralavel.ImageParts>();
            Vector3 pos = newDot.GetComponent<RectTransform>().anchoredPosition3D;
            pos.z = 0;
            newDot.GetComponent<RectTransform>().anchoredPosition3D = pos;
            newDot.transform.localScale = Vector3.one;
            newDot.transform.localRotation = Quaternion.identity;
            dotList.Add(newDot);
        }
    }

    /// <summary>
    /// An index outside the dot range leaves every dot grey.
    /// </summary>
    public void UpdateState(int currentIdx)
    {
        for (int i = 0; i < dotList.Count; i++)
        {
            if (i == currentIdx)
            {
                dotList[i].ChangeColor(Color.white);
            }
            else
            {
                dotList[i].ChangeColor(Color.gray);
            }
        }
    }
}
