/*
 * Groups the tiles of one floor row and tracks whether the row is still in play (Active) or
 * falling or pooled (Dropping). DropTiles sends every tile off after its own random delay, and one
 * second later it returns the row to the TileManager pool. ActivateRow resets the tiles and places
 * the row, and ResetForNewGame moves it far off to the side.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TileRow : MonoBehaviour
{
    public SingleTile[] tiles;
    public RowState state;
    private float dropTime;
    private Vector3 initialPosition;
    private RowState initialState;

    public enum RowState
    {
        Active,
        Dropping
    }

    private void Awake()
    {
        initialPosition = transform.position;
        initialState = state;
    }

    public void DropTiles(float _dropTime)
    {
        dropTime = _dropTime;
        state = RowState.Dropping;
        float fakeBombShakeMagnitude = 1;
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].trans.DOKill();
            // Each tile waits a random time from 0 to dropTime, so with 0.25 the tiles fall spread
            // over a quarter second.
            var pseudoRandomNumber = Random.Range(0, dropTime);
            var forceVector = new Vector3(0, -1000, -100);
            // During the cinematic the tiles are pushed up rather than down; tiles 0 and 3 get 300
            // upward and the rest get 400.
            if (GameManager.Instance.gameState == GameManager.GameState.cinematic)
            {
                if (i == 0 || i == 3)
                {
                    forceVector = new Vector3(0, 300, -50);
                }
                else
                {
                    forceVector = new Vector3(0, 400, -50);
                }
                var distToPlayer = GameManager.Instance.player.trans.position.z - transform.position.z;
                // The shake gets weaker with distance from the player, as 20 divided by the
                // distance: 10 units gives 2 and 40 gives 0.5. It is asked for once per tile.
                float screenShakeMagnitude = 20 / distToPlayer;
                GameManager.Instance.cameraFollow.CinematicScreenShake(screenShakeMagnitude);
            }
            StartCoroutine(tiles[i].DropTileWithForceAndDelay(forceVector, pseudoRandomNumber));
        }
        // The row goes back to the pool after 1 second, whatever dropTime is.
        StartCoroutine(AddRowToPool(1));
    }

    public void CrackTiles()
    {
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].CrackTile();
        }
    }

    public void ActivateRow(Vector3 mainGroundPosition)
    {
        state = RowState.Active;
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].ResetTile();
        }
        transform.position = mainGroundPosition;
    }

    public void ResetForNewGame()
    {
        transform.position = new Vector3(-1000, 0, 0);
        state = RowState.Dropping;
    }

    public IEnumerator AddRowToPool(float delay)
    {
        yield return new WaitForSeconds(delay);
        GameManager.Instance.tileManager.AddRowToPool(this);
    }
}
