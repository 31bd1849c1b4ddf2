/*
 * Moves a ground segment 300 units forward once the player is more than 120 units past it. Its
 * rare objects are turned on every frequencyOfRareObjects moves and off on the move after that.
 * Active rare objects fade once they are within 45 units of the camera.
 */
using UnityEngine;

public class Ground : MonoBehaviour {

    public Vector3 initialPosition;
    private int repositionCount;
    public int frequencyOfRareObjects;
    public RareObject[] rareObjects;
    public int sortingOrder;

    void Awake()
    {
        // Saved so ResetGround can return the segment to where it started.
        initialPosition = transform.position;
    }

    void Update()
    {
        if (GameManager.Instance.gameState == GameManager.GameState.playing)
        {
            if (GameManager.Instance.player.trans.position.z > transform.position.z + 120f)
            {
                RepositionGround();
            }
        }



        for (int i = 0; i < rareObjects.Length; i++)
        {
            if (rareObjects[i].gameObject.activeSelf)
            {
                if (GameManager.Instance.GetDistanceFromCamera(rareObjects[i].transform.position.z) < 45f)
                {
                    rareObjects[i].FadeMaterial();
                }
            }
        }
    }

    public void ResetGround()
    {
        transform.position = initialPosition;
    }

    void RepositionGround()
    {
        if (GameManager.Instance.gameState == GameManager.GameState.gameOver)
        {
            return;
        }

        repositionCount++;

        // With a frequency of 3, moves 1 and 2 change nothing, move 3 turns the objects on, and
        // move 4 turns them off and resets the count. A frequency of 0 never turns them on.
        if (repositionCount == frequencyOfRareObjects)
        {
            ToggleRareObjects(true);
        }
        else if (repositionCount == frequencyOfRareObjects + 1)
        {
            ToggleRareObjects(false);
            repositionCount = 0;
        }

        transform.position += new Vector3(0, 0, 300f);
    }

    void ToggleRareObjects(bool on)
    {
        if (rareObjects.Length > 0)
        {
            for (int i = 0; i < rareObjects.Length; i++)
            {
                rareObjects[i].gameObject.SetActive(on);
                // Each toggle also resets the materials.
                rareObjects[i].ResetMaterial();
            }
        }
    }

}
