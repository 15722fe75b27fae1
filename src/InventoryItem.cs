/*
 * Holds one kind of inventory item with its count and the UTC time it last changed. It moves that
 * item to and from PlayerPrefs, one slot per item, where the key is a fixed name plus the slot
 * index, so slot 2 holds "ItemCount2". It also converts the item to and from a dash-joined string,
 * and the timestamp lets CopyFromSave keep the newer of two copies.
 */
using UnityEngine;
using System;					// TryParse
using System.Globalization;		// DateTimeFormatInfo, DateTimeStyles, CultureInfo

public class InventoryItem
{
	public enum EItemType
	{
		Magnet = 0,
		ScrapMultiplier = 1,
		ForceFieldBreaker = 2,
		Invincibility = 3,
	}

	private const string kInventoryItemType = "ItemType";
	private const string kInventoryItemCount = "ItemCount";
	private const string kInventoryItemTimeStamp = "ItemTimeStamp";
	private const int DEFAULT_COUNT = 1;

	private EItemType m_itemType;
	private int m_count;
	/// <summary>
	/// MinValue marks an item never modified, which CopyFromSave treats as older than any saved
	/// copy.
	/// </summary>
	private System.DateTime m_timeStamp = DateTime.MinValue;

	public InventoryItem()
	{
		m_itemType = EItemType.Magnet;
		m_count = DEFAULT_COUNT;
		m_timeStamp = DateTime.MinValue;
	}
	
	public InventoryItem( EItemType type )
	{
		m_itemType = type;
		m_count = DEFAULT_COUNT;
		m_timeStamp = DateTime.MinValue;
	}

	public EItemType GetItemType()
	{
		return m_itemType;
	}

	public int GetCount()
	{
		return m_count;
	}

	/// <summary>
	/// Negative values decrement, and every call, even with zero, restamps the item with the
	/// current UTC time.
	/// </summary>
	public void ModifyCount( int count )
	{
		m_count += count;
		m_timeStamp = DateTime.UtcNow;
	}

	/// <summary>
	/// Returns false at the first missing or bad field, and fields read before it keep the values
	/// just loaded.
	/// </summary>
	public bool LoadFromPlayerPrefs( int i, DateTimeFormatInfo formatInfo )
	{
		// Load item type
		string itemType = PlayerPrefs.GetString( kInventoryItemType + i, string.Empty );
		if ( itemType.Length == 0 )
		{
			Debug.LogError("Invalid or no ItemType found in slot " + i + ": " + itemType);
			return false;
		}
		// Enum.Parse throws, rather than returning false, on a name not in EItemType.
		m_itemType = (EItemType)Enum.Parse(typeof(EItemType), itemType);

		// Load item count
		m_count = PlayerPrefs.GetInt( kInventoryItemCount + i, -1 );	// -1 default will signify invalid retrieve
		// The -1 default marks a missing key, so a stored count of zero still loads.
		if ( m_count < 0 )
		{
			Debug.LogError("Invalid or no ItemCount found in slot " + i + ": " + m_count);
			return false;
		}

		// Load item timestamp
		string timeStamp = PlayerPrefs.GetString( kInventoryItemTimeStamp + i, string.Empty );
		if ( timeStamp.Length == 0 )
		{
			Debug.LogError("Invalid or no ItemTimeStamp found in slot " + i + ": " + timeStamp);
			return false;
		}
		if ( !DateTime.TryParse( timeStamp, formatInfo, DateTimeStyles.None, out m_timeStamp ) )
		{
			Debug.LogError("Failed to parse ItemTimeStamp found in slot " + i + ": " + timeStamp);
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Counts below zero are written as zero.
	/// </summary>
	public void SaveToPlayerPrefs( int i, DateTimeFormatInfo formatInfo )
	{
		// Save item type
		PlayerPrefs.SetString( kInventoryItemType + i, m_itemType.ToString() );

		// Save item count
		PlayerPrefs.SetInt( kInventoryItemCount + i, Mathf.Max(0,m_count) );

		// Save item timestamp
		string timeStamp = m_timeStamp.ToString( formatInfo );
		PlayerPrefs.SetString( kInventoryItemTimeStamp + i, timeStamp );
	}

	/// <summary>
	/// An item stamped MinValue always takes the saved copy; otherwise it takes it only when the
	/// saved time is strictly later, and returns true.
	/// </summary>
	public bool CopyFromSave( InventoryItem rhs )
	{
		// if this time stamp is earlier than the one from the save... 
		if ( m_timeStamp == System.DateTime.MinValue || rhs.m_timeStamp > m_timeStamp )
		{
			m_itemType = rhs.m_itemType;
			m_count = rhs.m_count;
			m_timeStamp = rhs.m_timeStamp;
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Magnet with count 3 at MinValue gives "Magnet-3-01/01/0001 00:00:00"; the invariant date has
	/// no dash, so Deserialize gets three parts.
	/// </summary>
	public override string ToString()
	{
		string itemString = m_itemType.ToString();
		itemString += "-";
		itemString += m_count.ToString();
		itemString += "-";
		itemString += m_timeStamp.ToString( CultureInfo.InvariantCulture );
		return itemString;
	}

	public void Deserialize( string s )
	{
		string[] parts = s.Split('-');
		if ( parts.Length != 3 )
		{
			Debug.LogError("InventoryItem::Deserialize failed with: " + s);
			return;
		}
		
		m_itemType 	= (EItemType)Enum.Parse(typeof(EItemType), parts[0]);
		// Converting to unsigned first makes a negative count throw.
		uint count 	= System.Convert.ToUInt32( parts[1] );
		m_count		= System.Convert.ToInt32( count );
		m_timeStamp	= System.Convert.ToDateTime( parts[2], CultureInfo.InvariantCulture );
	}
}
