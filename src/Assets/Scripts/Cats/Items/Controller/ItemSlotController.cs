/*
 * Shows one inventory slot's sprite and stack number and, while the slot is hovered, the item's
 * tooltip. It uses the item and count set through SetCorrespondingItem and SetDisplayedNumber
 * before RefreshGUI is called. All slots share one static tooltip owner, which is re-chosen every
 * frame: the first slot to run Update clears it, a hovered slot claims it, and LateUpdate hides
 * the tooltip if no slot did.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemSlotController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image image;
    [SerializeField] private TextMeshProUGUI text;

    private static ItemSlotController tooltipSource = null;
    private static bool noTooltipSourceCleanInFrame = true;

    private int itemStackSize;
    private InventoryItem correspondingItem;

    private bool isHoveredOn;


    private void Update()
    {
        // The flag is set by LateUpdate, so only the first slot updated in each frame clears the
        // owner left from the last frame.
        if (noTooltipSourceCleanInFrame) tooltipSource = null;
        noTooltipSourceCleanInFrame = false;

        // The first hovered slot in update order wins, and it rewrites the tooltip text every
        // frame it holds it.
        if (isHoveredOn && tooltipSource == null) {
            tooltipSource = this;
            TooltipScript.SetText(correspondingItem.GetRenderData(itemStackSize).DynamicTooltip);
            TooltipScript.Show();
        }
    }


    private void LateUpdate()
    {
        noTooltipSourceCleanInFrame = true;
        if (tooltipSource == null) TooltipScript.Hide();
    }


    private void OnDestroy()
    {
        if (tooltipSource == this) tooltipSource = null;
        if (tooltipSource == null) TooltipScript.Hide();
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        isHoveredOn = true;
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        isHoveredOn = false;
    }


    public void RefreshGUI()
    {
        var renderData = correspondingItem.GetRenderData(itemStackSize);        
        image.sprite = renderData.Sprite;
        text.text = renderData.Number;
    }


    public void OnInventoryClosed()
    {
        if (tooltipSource == this) tooltipSource = null;
        if (tooltipSource == null) TooltipScript.Hide();
    }


    public void UseCorrespondingItem()
    {
        // An item that does not implement the usable interface is ignored in either case.
        if (Zenvarex.Entites.Player.PlayerController.Instance.IsMidDadventure) {
            (correspondingItem as Zenvarex.Items.Interfaces.IUsableItem)
                ?.UseItemAtDadventure(Zenvarex.Entites.Player.PlayerController.Instance);
            return;
        }
        
        (correspondingItem as Zenvarex.Items.Interfaces.IUsableItem)
            ?.UseItemAtHome(Zenvarex.Entites.Player.PlayerController.Instance);
    }


    public void SetCorrespondingItem(InventoryItem item)
    {
        correspondingItem = item;
    }


    public void SetDisplayedNumber(int number)
    {
        itemStackSize = number;
    }
}
