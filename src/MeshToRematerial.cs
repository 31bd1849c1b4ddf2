/*
 * Replaces one material slot on this object's MeshRenderer, caching the renderer on first use.
 */
using UnityEngine;

public class MeshToRematerial : MonoBehaviour 
{
	private MeshRenderer meshRenderer;
	public int indexOfMaterial;
	private Material[] mats;
	
	
	public void RematerialWithMaterial(Material mat)
	{
		if(!meshRenderer)
			meshRenderer = GetComponent<MeshRenderer>();

		mats = meshRenderer.materials;
		mats[indexOfMaterial] = mat;
		meshRenderer.materials = mats;
	}
}
