/// <summary>
/// Two callback signatures, each taking an item type and a count.
/// </summary>
public delegate void OnInventoryItemAdded(InventoryItem.EItemType type, int count);
public delegate void OnInventoryItemRemoved(InventoryItem.EItemType type, int count);
