/*
 * Ties the garage panel and show room together: on Awake both are prepared with the current skin
 * info and hidden, and Show or Hide toggles this object and both children at once.
 */
using Dralavel;
using UnityEngine;

public class Garage : MonoBehaviour
{
    [SerializeField]
    private GaragePanel garagePanel;
    [SerializeField]
    private ShowRoom showRoom;

    void Awake()
    {
        this.Prepare();
    }

    public void Prepare()
    {
        var skinInfo = SkinDataManager.Instance.GetCurrentSkinInfo();

        garagePanel.Prepare(skinInfo);
        showRoom.Prepare(skinInfo);

        // Prepare ends hidden, so the garage appears only once Show is called.
        this.Hide();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        garagePanel.Show();
        showRoom.Show();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        garagePanel.Hide();
        showRoom.Hide();
    }
}
