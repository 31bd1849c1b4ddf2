/*
 * Keeps floor rows laid ahead of a moving marker. Each frame during play or the cinematic, every
 * active row the tileMarker has passed in z drops its tiles, and the next row in the list cracks.
 * A pooled row is then placed at mainGround, which moves on 5 units. Dropped rows go back to
 * tileRowPool through TileRow's delayed callback. The cinematic moves the marker to its end z and
 * hands over to the camera, gameplay moves it to its gameplay z, and the rumble sound follows
 * along.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class TileManager : MonoBehaviour
{
	public Transform mainGround;
    public Transform tileMarker;
    public float tileMarkerCinematicEndZ;
    public float tileMarkerGameplayZ;
    public Vector3 gameplayPosition;
    public List<TileRow> activeTileRows = new List<TileRow>();
    public List<TileRow> tileRowPool = new List<TileRow>();
    public AudioSource floorRumbleSource;

    private List<TileRow> tileRowsToRemove = new List<TileRow>();

	void Update()
    {
        if (GameManager.Instance.gameState != GameManager.GameState.playing && GameManager.Instance.gameState != GameManager.GameState.cinematic)
        {
            return;
        }
        // New rows are appended during this loop, and since Count is read again each pass, they
        // are checked in the same frame.
        for (int i = 0; i < activeTileRows.Count; i++)
        {
            if (activeTileRows[i].state == TileRow.RowState.Active)
            {
                if (tileMarker.position.z > activeTileRows[i].transform.position.z)
                {
                    activeTileRows[i].DropTiles(0.25f);
                    // Passed rows are removed after the loop so the indices in use do not shift.
                    tileRowsToRemove.Add(activeTileRows[i]);
                    if (i + 1 < activeTileRows.Count)
                    {
                        // The row after the dropped one cracks; the last row in the list has none
                        // after it.
                        activeTileRows[i + 1].CrackTiles();
                    }
                    GetNewTileRow();
                }
            }
        }

        for (int i = 0; i < tileRowsToRemove.Count; i++)
        {
            activeTileRows.Remove(tileRowsToRemove[i]);
        }

        tileRowsToRemove.Clear();
    }

    private void GetNewTileRow()
    {
        // When the pool is empty, only a log line is written and mainGround stays where it is.
        if (tileRowPool.Count > 0)
        {
            TileRow tempRow = tileRowPool[0];
            tileRowPool.Remove(tempRow);
            tempRow.ActivateRow(mainGround.position);
            activeTileRows.Add(tempRow);
            // Rows are 5 units apart in z; starting from z 0 they sit at 0, 5 and 10.
            mainGround.position += new Vector3(0, 0, 5);
        }
        else
        {
            Debug.Log("Not enough tile rows in pool");
        }
    }

    /// <summary>
    /// Sends all active rows to the pool, parks every pooled row at x -1000 and lays three new
    /// rows. On the first game mainGround keeps its current position.
    /// </summary>
    public void ResetForNewGame(bool firstGame)
    {
        if (!firstGame)
        {
            mainGround.position = gameplayPosition;
        }
        for (int i = 0; i < activeTileRows.Count; i++)
        {
            AddRowToPool(activeTileRows[i]);
        }
        activeTileRows.Clear();
        for (int i = 0; i < tileRowPool.Count; i++)
        {
            tileRowPool[i].ResetForNewGame();
        }
        for (int i = 0; i < 3; i++)
        {
            GetNewTileRow();
        }
    }

    public void PlayCinematic()
    {
        // A 3-second linear move to the cinematic end z; when it finishes, the rumble stops and
        // the camera moves to its gameplay position.
        tileMarker.DOMoveZ(tileMarkerCinematicEndZ, 3).SetEase(Ease.Linear).OnComplete(FinishCinematic);
        StartFloorRumble(false);
    }

    void FinishCinematic()
    {
        StopFloorRumble(false);
        GameManager.Instance.cameraFollow.MoveToGameplayPosition();
    }

    public void MoveTileMarkerForGameplay()
    {
        StartFloorRumble(true);
        // Stops any marker tween still running, such as the cinematic one, before the gameplay
        // move starts.
        tileMarker.transform.DOKill();
        tileMarker.DOLocalMoveZ(tileMarkerGameplayZ, 1).SetEase(Ease.Linear);
    }

    public void SkipCinematic()
    {
        StopFloorRumble(false);
        // Moves the marker straight to the cinematic end and rebuilds the rows from
        // gameplayPosition; this path does not call the camera move that FinishCinematic makes.
        tileMarker.DOKill();
        Vector3 temp = tileMarker.position;
        temp.z = tileMarkerCinematicEndZ;
        tileMarker.position = temp;
        ResetForNewGame(false);
    }

    public void AddRowToPool(TileRow tileRow)
    {
        tileRowPool.Add(tileRow);
        // Marking the row Dropping keeps Update from dropping it again while it waits in the pool.
        tileRow.state = TileRow.RowState.Dropping;
    }

    public void StopFloorRumble(bool fade)
    {
        // With fade, the volume changes over half a second; otherwise it changes at once.
        if (fade)
        {
            floorRumbleSource.DOFade(0, 0.5f);
        } else
        {
            floorRumbleSource.volume = 0;
        }
    }

    public void StartFloorRumble(bool fade)
    {
        if (fade)
        {
            floorRumbleSource.DOFade(1, 0.5f);
        }
        else
        {
            floorRumbleSource.volume = 1;
        }
    }
}
