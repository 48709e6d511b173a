/*
 * Shop whose item use makes the linked PlayerModel rebuild its model.
 */
using UnityEngine;


public class SkinShop : Dralavel.Skin.Shop
{
    [SerializeField] private PlayerModel playerModel;

    public override void UseItem()
    {
        playerModel.ChangeModel();
    }
}
