using UnityEngine;

/**
 * Destroys the game object if it becomes childless.
 *
 * YAGNI says to only allow this behaviour on particle systems.
 */
public class AutoDestructingParticleSystem : MonoBehaviour {
    private void LateUpdate()
    {
        if (transform.childCount == 0)
        {
            Destroy(gameObject);
        }
    }
}
