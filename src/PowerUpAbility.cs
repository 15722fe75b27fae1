using UnityEngine;

// A power-up the player can be given (a component on the player, found by its name). The player
// calls OnStart when it is given, OnUpdate every frame while it lasts and OnStop when it ends.
public class PowerUpAbility : MonoBehaviour
{
	public string m_powerUpName = string.Empty;

	public string GetName()
	{
		return m_powerUpName;
	}

	public virtual void OnStart(HermesController controller)
	{
	}

	public virtual void OnUpdate(HermesController controller)
	{
	}

	public virtual void OnStop(HermesController controller)
	{
	}
}
