using System;					// enum.getvalues
using System.Collections.Generic;
using System.Globalization;		// CultureInfo
using UnityEngine;

public delegate void OnInventoryItemAdded( InventoryItem.EItemType type, int count );
public delegate void OnInventoryItemRemoved( InventoryItem.EItemType type, int count );

public class InventoryManager
{
	private const string kInventoryCount = "InventoryCount";

	Dictionary<InventoryItem.EItemType,InventoryItem> m_inventory = new Dictionary<InventoryItem.EItemType, InventoryItem>();

	public OnInventoryItemAdded	InventoryItemAddedDelegate;
	public OnInventoryItemRemoved	InventoryItemRemovedDelegate;

	private CultureInfo	m_cultureInfo = new CultureInfo("en-US", false);

	public InventoryManager()
	{

	}

	public void Init()
	{
		LoadFromPlayerPrefs();

		// if any items are missing in player prefs, vivify a default with no count
		foreach ( InventoryItem.EItemType itemType in Enum.GetValues(typeof(InventoryItem.EItemType)) )
		{
			if ( m_inventory.ContainsKey( itemType ) )
			{
				// no need to do anything because CopyFromSave has already
				// accounted for the scenario that the save data has been 
				// updated since the last time we acquired new collectible 
				// items.
				continue;
			}
			m_inventory.Add( itemType, new InventoryItem( itemType ) );
		}
	}

	public void ClearPlayerPrefs()
	{
		PlayerPrefs.SetInt(kInventoryCount, 0);
	}

	public void LoadFromPlayerPrefs()
	{
		Debug.Log("Loading inventory manager. I will kill savetoweb");
		int inventoryCount = PlayerPrefs.GetInt(kInventoryCount, 0);	// 0 default won't matter on valid save because we will have saved this to player prefs anyway
		for (int i=0; i < inventoryCount; ++i)
		{
			// Load in from disk.
			InventoryItem item = new InventoryItem();
			if ( !item.LoadFromPlayerPrefs( i, m_cultureInfo.DateTimeFormat ) )
			{
				continue;
			}

			// Ensure that in-memory inventory has this item type...
			if (m_inventory.ContainsKey( item.GetItemType() ))
			{
				// and update it with the loaded count.
				m_inventory[item.GetItemType()].CopyFromSave( item );
			}
			else
			{
				m_inventory.Add( item.GetItemType(), item );
			}
		}
	}
	
	public void SaveToPlayerPrefs()
	{
		if ( m_inventory.Count == 0 )
		{
			Debug.LogError("Somehow tried to save data before having loaded it");
			return;
		}
		PlayerPrefs.SetInt(kInventoryCount, m_inventory.Count);
		int i = 0;
		foreach ( InventoryItem item in m_inventory.Values )
		{
			item.SaveToPlayerPrefs( i, m_cultureInfo.DateTimeFormat );
			++i;
		}
	}

	public int GetItemCount( InventoryItem.EItemType type )
	{
		if ( !m_inventory.ContainsKey( type ) )
		{
			Debug.LogError("GetItemCount called with unknown item " + type);
			return 0;
		}
		
		return m_inventory[ type ].GetCount();
	}
	
	public bool AddItem( InventoryItem.EItemType type, int count )
	{
		if ( count <= 0 )
		{
			Debug.LogError("AddItem called with count of " + count 	);
			return false;
		}
		if ( !m_inventory.ContainsKey( type ) )
		{
			Debug.LogError("AddItem can't find item of type " + type + " in inventory");
			return false;
		}

		// If already exists, then increment
		m_inventory[ type ].ModifyCount( count );
		
		// notify listeners
		if ( null != InventoryItemAddedDelegate )
		{
			InventoryItemAddedDelegate( type, count );
		}

		// save state
		SaveToPlayerPrefs();
		
		return true;
	}
	
	public bool RemoveItem( InventoryItem.EItemType type, int count )
	{
		if ( count <= 0 )
		{
			Debug.LogError("RemoveItem called with count of " + count 	);
			return false;
		}
		if ( !m_inventory.ContainsKey( type ) )
		{
			Debug.LogError("RemoveItem can't find item of type " + type + " in inventory");
			return false;
		}
		int existingCount = m_inventory[ type ].GetCount();
		if ( existingCount < count )
		{
			Debug.LogError("RemoveItem called on type " + type + " without enough count to remove " + count + "/" + existingCount);
			return false;
		}
		
		// decrement the existing count
		m_inventory[ type ].ModifyCount( -count );

		// notify listeners
		if ( null != InventoryItemRemovedDelegate )
		{
			InventoryItemRemovedDelegate( type, count );
		}
		
		// save state
		SaveToPlayerPrefs();
		
		return true;
	}

	public override string ToString()
	{
		string serializedInventory = String.Empty;
		foreach ( InventoryItem item in m_inventory.Values )
		{
			serializedInventory += item.ToString();
			serializedInventory += "-";
		}
		return serializedInventory;
	}
	
	public void Deserialize( string s )
	{
		int index = 0;
		bool bContinue = true;
		while ( index < s.Length && bContinue )
		{
			int indexEnd = s.IndexOf("-",index);
			if ( indexEnd > 0 )
			{
				indexEnd = s.IndexOf("-",indexEnd+1);
				if ( indexEnd > 0 )
				{
					indexEnd = s.IndexOf("-",indexEnd+1);
					if ( indexEnd > 0 )
					{
						string item = s.Substring(index,indexEnd-index);
						InventoryItem newItem = new InventoryItem();
						newItem.Deserialize( item );
						m_inventory[ newItem.GetItemType() ] = newItem;
						index = indexEnd+1;
					}
					else
					{
						bContinue = false;
					}
				}
				else
				{
					bContinue = false;
				}
			}
			else
			{
				bContinue = false;
			}
		}
		Debug.Log("Inventory has been deserialized");
	}
}
