// The UI objects of the main scene that the other builders read (filled by UiBuilder.Build).
using System.Collections.Generic;
using Dralavel;
using Dralavel.Skin;
using UnityEngine;

public partial class SceneRefs
{
    public GameObject MainCanvas;
    public PanelSwitcher PanelSwitcher;
    // The "more games" button: Hutui.OppoMoreGame and AdsManager.OppoMoreGame.
    public GameObject OppoMoreGame;
    // ThisGameManager's loadingWindow and skinList.
    public GameObject LoadingWindow;
    public SkinList SkinList;
    // The garage's turntable, a world root (already active when Build returns).
    public GameObject ShowRoomRoot;
    public GaragePanel GaragePanel;
    public UnlockRandomButton UnlockRandomButton;
    public TapAndHoldOperationViewer Tutorial;
    // The skin shop (Dralavel.Skin); its SkinShops use the player's PlayerModel.
    public ShopManager ShopManager;
    public List<SkinShop> SkinShops = new List<SkinShop>();
}
