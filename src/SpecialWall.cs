using UnityEngine;

/// <summary>
/// This component acts as a way to communicate to the HermesController what
///  kind of SpecialWall the Hermes has collided with, so it can change its 
///  behavior as needed
/// </summary>
public class SpecialWall : MonoBehaviour 
{
    protected virtual void WallHit(HermesController controller)
    {
    }

    public virtual bool DoesReflect()
    {
        return true;
    }
}
