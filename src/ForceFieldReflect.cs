using UnityEngine;

// The bounce effect made when the player hits a wall: it turns to face out of the wall.
public class ForceFieldReflect : MonoBehaviour
{
	public void OrientToWall(Vector3 normal, Transform player)
	{
		transform.position = player.position;
		if (normal.sqrMagnitude > 0.0f)
		{
			transform.rotation = Quaternion.LookRotation(normal);
		}
	}
}
