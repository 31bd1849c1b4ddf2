/*
 * On start, merges the meshes of every MeshFilter under this object, its own included, into one
 * new mesh on its own MeshFilter, hides the source objects, then reactivates this object.
 */
using UnityEngine;
 
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour
{
 
	void Start ()
	{
		MeshFilter[] filters = GetComponentsInChildren<MeshFilter >();
		CombineInstance[] combine = new CombineInstance[filters.Length];
		 
		for (int i = 0; i < filters.Length; i++)
		{
			combine[i].mesh = filters[i].sharedMesh;
			// Moves each mesh from its own world placement into this object's local space, so the
			// combined mesh keeps every part where it was.
			combine[i].transform = transform.worldToLocalMatrix * filters[i].transform.localToWorldMatrix;
			filters[i].gameObject.active = false;
		}
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		transform.gameObject.active = true;
	}
}
