/*
 * Merges the meshes of child objects into a new mesh on this object's MeshFilter, then deactivates
 * those children so only the merged mesh is drawn.
 */
using UnityEngine;
//Purpose currently to combine meshes of junk together.  This is because otherwise
//if the collidable goes out of view, the mesh isn't drawn.
//Has to be a on the empty game object that's the parent of the meshes.

[RequireComponent (typeof (MeshRenderer))]
[RequireComponent (typeof (MeshFilter))]
public class CombineMeshScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();

		CombineInstance[] combine = new CombineInstance[meshFilters.Length - 1];
		
		// GetComponentsInChildren returns this object's own MeshFilter first, so starting at 1
		// keeps it from being merged into itself or deactivated.
		int i = 1;

		while (i < meshFilters.Length) 
		{
			MeshFilter mf = meshFilters[i];
			
			combine[i - 1].mesh = mf.sharedMesh;
			// Relative to this object, whose own transform then places the merged mesh in the world.
			combine[i - 1].transform = transform.worldToLocalMatrix * mf.transform.localToWorldMatrix;
			
			meshFilters[i].gameObject.active = false;
			
			i++;
		}
		

		// A fresh Mesh keeps the merge from writing into a shared asset.
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		
		transform.gameObject.active = true;
	}
	

}
