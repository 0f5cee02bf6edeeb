using System;

/// <summary>
/// The capsule (gacha) direction: the sequence that shows what a capsule purchase or a capsule mail
/// gave while the regular GUI is hidden (the caller hides it first). It plays until the player
/// ends it (EndDirection), which brings the GUI back and the window it started from, or buys again
/// (Repurchase), which also ends it and then runs the caller's repurchase.
/// </summary>
public class GachaManager
{
    public static GachaManager instance = new GachaManager();

    public bool isPlaying;

    /// <summary>
    /// The product the capsule came from; null when unknown (e.g. a mail from an old product).
    /// </summary>
    public ShopData shopData;

    /// <summary>
    /// Buys the same product again; null when the direction offers no repurchase.
    /// </summary>
    public Action onRepurchase;

    /// <summary>
    /// The purchase reply the capsule came with; null for a capsule from a mail.
    /// </summary>
    public Result_SHOP_BUY buyResult;

    /// <summary>
    /// What the capsule gave; diffNumbers[i] is how many of items[i] it gave.
    /// </summary>
    public InventoryEquipmentData[] equipments = new InventoryEquipmentData[0];
    public InventoryItemData[] items = new InventoryItemData[0];
    public InventoryRuneData[] runes = new InventoryRuneData[0];
    public TicketData[] tickets = new TicketData[0];
    public int[] diffNumbers = new int[0];

    /// <summary>
    /// The window the direction returns to.
    /// </summary>
    public WindowType returnWindowType = WindowType.None;

    /// <summary>
    /// Plays the direction of a capsule bought in a shop window. The reply names no drawn pieces
    /// (the buy handler has put them into the inventories), so the direction shows the product.
    /// </summary>
    public void StartDirection(ShopData shopData, Action onRepurchase, Result_SHOP_BUY buyResult, WindowType returnWindowType)
    {
        Begin(shopData, onRepurchase, returnWindowType);
        this.buyResult = buyResult;
    }

    /// <summary>
    /// Plays the direction of a capsule with the pieces it gave (a capsule mail).
    /// </summary>
    public void StartDirection(ShopData shopData, Action onRepurchase, InventoryEquipmentData[] equipments, InventoryItemData[] items,
        InventoryRuneData[] runes, TicketData[] tickets, int[] diffNumbers, WindowType returnWindowType)
    {
        Begin(shopData, onRepurchase, returnWindowType);
        this.equipments = equipments ?? new InventoryEquipmentData[0];
        this.items = items ?? new InventoryItemData[0];
        this.runes = runes ?? new InventoryRuneData[0];
        this.tickets = tickets ?? new TicketData[0];
        this.diffNumbers = diffNumbers ?? new int[0];
    }

    /// <summary>
    /// Ends the direction: the GUI shows again, and the window it started from opens when it is
    /// not open.
    /// </summary>
    public void EndDirection()
    {
        if (isPlaying == false)
        {
            return;
        }

        isPlaying = false;
        GUIManager.instance.SetActiveForDirect(true);
        if (returnWindowType != WindowType.None && GUIManager.instance.IsOpen(returnWindowType) == false)
        {
            GUIManager.instance.OpenWindow(returnWindowType);
        }
    }

    /// <summary>
    /// Ends the direction and buys the same product again; false when the direction offers no
    /// repurchase (nothing happens then).
    /// </summary>
    public bool Repurchase()
    {
        if (isPlaying == false || onRepurchase == null)
        {
            return false;
        }

        Action repurchase = onRepurchase;
        EndDirection();
        repurchase();
        return true;
    }

    private void Begin(ShopData shopData, Action onRepurchase, WindowType returnWindowType)
    {
        this.shopData = shopData;
        this.onRepurchase = onRepurchase;
        this.returnWindowType = returnWindowType;
        buyResult = null;
        equipments = new InventoryEquipmentData[0];
        items = new InventoryItemData[0];
        runes = new InventoryRuneData[0];
        tickets = new TicketData[0];
        diffNumbers = new int[0];
        isPlaying = true;
    }
}
