using UnityEngine;

// Something on the galaxy map that belongs to a purchasable part of the game (a GameChunk): it can
// only be played once that chunk is bought. eInvalidChunk means free. A Galaxy names its chunk in
// its m_gameChunk; a Star belongs to that of the galaxy that owns it.
public class GameChunkUnlockable : MonoBehaviour
{
	public bool IsPlayable()
	{
		PurchaseManager.GameChunk chunk = GetGameChunk();
		if (chunk == PurchaseManager.GameChunk.eInvalidChunk)
		{
			return true;
		}
		return Game.Instance().GetPurchasesManager().GetGameChunkPurchased((int)chunk);
	}

	// the chunk still to buy before this can be played (eInvalidChunk if none)
	public PurchaseManager.GameChunk GetUnownedGameChunk()
	{
		if (IsPlayable())
		{
			return PurchaseManager.GameChunk.eInvalidChunk;
		}
		return GetGameChunk();
	}

	private PurchaseManager.GameChunk GetGameChunk()
	{
		Galaxy galaxy = this as Galaxy;
		if (null != galaxy)
		{
			return galaxy.m_gameChunk;
		}
		Star star = this as Star;
		if (null != star)
		{
			foreach (Object obj in FindObjectsOfType(typeof(Galaxy)))
			{
				Galaxy owner = (Galaxy)obj;
				if (owner.OwnsStar(star))
				{
					return owner.m_gameChunk;
				}
			}
		}
		return PurchaseManager.GameChunk.eInvalidChunk;
	}
}
