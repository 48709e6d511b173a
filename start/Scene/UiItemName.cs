// Host helper, not one of the game's classes: names a pooled list item after what it shows (a
// garage car, a colour button, a shop item), so a user can click it by name. The name follows the
// item when it is shown and after each frame.
using System.Reflection;
using Dralavel.Skin;
using UnityEngine;

public class UiItemName : MonoBehaviour
{
    // A shop item has no data (and answers nothing) until its shop initializes it.
    static readonly FieldInfo skinInfo = typeof(SkinItem).GetField("mySkinInfo", BindingFlags.Instance | BindingFlags.NonPublic);

    void OnEnable()
    {
        Rename();
    }

    void LateUpdate()
    {
        Rename();
    }

    void Rename()
    {
        var name = ItemName();
        if (name != null && gameObject.name != name) gameObject.name = name;
    }

    string ItemName()
    {
        var car = GetComponent<CarItem>();
        if (car != null) return car.MySkinInfo == null ? null : "Car_" + car.MySkinInfo.name;
        var color = GetComponent<ColorChangeButton>();
        if (color != null) return "Color_" + color.MyColorId;
        var item = GetComponent<SkinItem>();
        if (item != null && skinInfo.GetValue(item) != null) return "ShopItem_" + item.MyShopType + "_" + item.Order;
        return null;
    }
}
