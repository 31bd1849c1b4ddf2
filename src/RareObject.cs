/*
 * Keeps a material whose alpha can fade to 0.5 over 0.25 s and be restored to opaque. On Awake the
 * object resets the material and hides itself.
 */
using DG.Tweening;
using UnityEngine;

public class RareObject : MonoBehaviour {
	public Material material;
	public Transform trans;

	private bool faded;

	void Awake()
	{
		trans = transform;

		ResetMaterial();

		gameObject.SetActive(false);
	}

	public void FadeMaterial()
	{
		if(material)
		{
			material.DOFade(0.5f, 0.25f);
		}
		
	}

	public void ResetMaterial()
	{
		if(material)
		{
			Color materialColor = material.color;
			materialColor.a = 1f;
			material.color = materialColor;
		}
	}

}
