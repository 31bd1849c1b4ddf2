/*
 * Stays hidden until it is given a transform, then copies that transform's world position every
 * frame.
 */
using UnityEngine;

public class HighscoreIndicator : MonoBehaviour {

    private Transform trans;
    private Transform transformToFollow;

	void Awake ()
    {
        trans = transform;
        gameObject.SetActive(false);
	}

    public void SetTransformToFollow (Transform t)
    {
        transformToFollow = t;
        gameObject.SetActive(true);
    }
	
	void Update ()
    {
        // Unity's null check also stops the following once the target is destroyed.
        if (transformToFollow)
        {
            trans.position = transformToFollow.position;
        }
	}
}
