/*
 * Drives a patrolling enemy that paces back and forth along X with chained DOTween moves, swaps
 * its material to red or blue, blocks for about one second, and on death hides its model and shows
 * one of two split models, picked at random, before returning itself to the spawn pool.
 * StartWalking must set the patrol points before the walk tweens run. Each walk tween's completion
 * starts the next, so the loop runs until DOKill stops the tweens on trans. The blocking state and
 * its start time are set in PlayBlockingAnimation and checked in Update.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class EnemyHuman : Enemy
{
    /// <summary>
    /// Only the blocking pose is timed; UpdateAnimations checks this state on every frame.
    /// </summary>
    private enum AnimState
    {
        none,
        blocking
    }

    public float attackDistanceThreshold;
    public GameObject alertIcon;
    public float dashSpeed;
    public Ease dashEaseType;
    public float walkSpeed;
    public EnemySplit horizontalSplit;
    public EnemySplit verticalSplit;
    public Material materialRed;
    public Material materialBlue;
    public SkinnedMeshRenderer meshToRematerial;
    public MeshToRematerial[] splitMeshesToMaterial;
    public int indexOfMaterialToSwap;

    /// <summary>
    /// The X coordinate that the patrol walks away to. startingPoint is the X the enemy had when
    /// StartWalking was called, before any random offset was applied.
    /// </summary>
    private float patrolEndPoint;
    private float startingPoint;
    private AnimState animState;
    /// <summary>
    /// The Time.time value when blocking began. The block ends once more than one second has passed
    /// since then.
    /// </summary>
    private float animStartedTime;
    private Material[] mats;

    /// <summary>
    /// Swaps the material in slot indexOfMaterialToSwap, which must be a valid index. The array has
    /// to be assigned back for the swap to show. Each split mesh is also recoloured so the pieces
    /// match after death. Any colour other than Red gets the blue material.
    /// </summary>
    public override void SetAttackColor (AttackColor color)
    {
        base.SetAttackColor (color);

        mats = meshToRematerial.materials;

        if (color == AttackColor.Red)
        {
            mats[indexOfMaterialToSwap] = materialRed;
            meshToRematerial.materials = mats;
        }
        else
        {
            mats[indexOfMaterialToSwap] = materialBlue;
            meshToRematerial.materials = mats;            
        }

        for (int i = 0; i < splitMeshesToMaterial.Length; i++)
        {
            if (color == AttackColor.Red)
            {
                splitMeshesToMaterial[i].RematerialWithMaterial(materialRed);
            }
            else
            {
                splitMeshesToMaterial[i].RematerialWithMaterial(materialBlue);
            }
        }
    }

    /// <summary>
    /// Kills the trans tweens first so the patrol stops moving the body. The wait is cut by 0.05s
    /// only when it is longer than that: 0.3 becomes 0.25, while 0.04 stays 0.04.
    /// </summary>
    public override IEnumerator PlayDeathAnim (AttackType attackType, Vector3 direction, float travelTime = 0)        
    {
        trans.DOKill();

        state = EnemyState.Dead;

        if (travelTime > 0.05f)
        {
            travelTime -= 0.05f;
        }

        yield return new WaitForSeconds(travelTime);

        AudioManager.Instance.PlayEnemyImpactClip();

        float random = Random.Range(0f, 1f);

        if (random < 0.5f)
        {
            horizontalSplit.Explode();
        }
        else
        {
            verticalSplit.Explode ();
        }

        modelTransform.gameObject.SetActive(false);

        EffectManager.Instance.PlayBloodySplatter(trans.position + new Vector3(0f, 2.5f, 1f));

        StartCoroutine(DestroyEnemyAfterDelay(2f));
    }

    /// <summary>
    /// Kills the tweens on both transforms, which halts the patrol and any turn in progress, then
    /// faces the player.
    /// </summary>
    public override void PlayBlockingAnimation ()
    {
        trans.DOKill();
        modelTransform.DOKill ();
        animStartedTime = Time.time;
        animState = AnimState.blocking;
        animator.SetBool("Walking", false);
        modelTransform.LookAt(GameManager.Instance.player.trans, Vector3.up);
        animator.SetBool("Blocking", true);
        AudioManager.Instance.PlayParryClip();
    }

    /// <summary>
    /// animState stays blocking here, so StopBlockingAnimation still runs when the one-second timer
    /// expires.
    /// </summary>
    public override void PlayBlockHitAnimation ()
    {
        animator.SetBool("Blocking", false);
        animator.SetTrigger("BlockHit");
        EffectManager.Instance.PlayParryHit(trans.position + new Vector3(0f, 2f, -1f));
        AudioManager.Instance.PlayVoiceOverBadClip ();
    }

    void StopBlockingAnimation ()
    {
        animator.SetBool("Blocking", false);
        animState = AnimState.none;
    }

    /// <summary>
    /// Worked example: x=10, distanceFromMin 2 &lt; distanceFromMax 8, so the end point is 6. A
    /// random 3 then places the enemy at 7. It walks to 6, then back to 10. Equal distances send it
    /// toward +4.
    /// </summary>
    public override void StartWalking (float distanceFromMin, float distanceFromMax)
    {
        startingPoint = trans.position.x;
        float target = trans.position.x + 4f;

        if (distanceFromMin < distanceFromMax)
        {
            target = trans.position.x - 4f;
        }

        patrolEndPoint = target;
        float random = UnityEngine.Random.Range(0f, 5f);
        float startingPosition = startingPoint + random;

        if (patrolEndPoint < startingPoint)
        {
            startingPosition = startingPoint - random;
        }


        Vector3 pos = trans.position;
        pos.x = startingPosition;
        trans.position = pos;

        RotateModel(patrolEndPoint, true);
        WalkToEndPoint(0);
    }

    /// <summary>
    /// Duration is distance divided by walkSpeed, which gives a constant pace: 4 units at speed 2
    /// takes 2s. walkSpeed must be positive. The Walking animation starts only when the tween
    /// begins, after its delay.
    /// </summary>
    void WalkToEndPoint(float delay)
    {
        SetMoving(false);
        RotateModel(patrolEndPoint);
        float distToTravel = Mathf.Abs(trans.position.x - patrolEndPoint);
        float time = distToTravel / walkSpeed;
        trans.DOMoveX(patrolEndPoint, time).SetEase(Ease.Linear).OnComplete(WalkToStartingPoint).SetDelay(delay).OnStart(delegate { SetMoving(true); });
    }

    /// <summary>
    /// Pauses 0.5s before the walk back, and again before the next leg toward the end point.
    /// </summary>
    void WalkToStartingPoint ()
    {
        SetMoving(false);
        RotateModel(startingPoint);
        float distToTravel = Mathf.Abs(trans.position.x - startingPoint);
        float time = distToTravel / walkSpeed;
        trans.DOMoveX(startingPoint, time).SetEase(Ease.Linear).OnComplete(delegate { WalkToEndPoint(0.5f); }).SetDelay(0.5f).OnStart(delegate { SetMoving(true); });

    }

    /// <summary>
    /// Kills the tweens and undoes the other changes made in this class: Freeze's animator speed,
    /// the model hidden at death, and the split models shown at death.
    /// </summary>
    public override void ResetEnemy()
    {
        base.ResetEnemy();
        trans.DOKill();
        modelTransform.DOKill ();
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
        trans.position = Vector3.zero;
        trans.rotation = Quaternion.Euler(Vector3.zero);
        modelTransform.localPosition = Vector3.zero;
        modelTransform.rotation = Quaternion.Euler(Vector3.zero);
        state = EnemyState.Alive;
        animator.speed = 1f;
        modelTransform.gameObject.SetActive(true);
        horizontalSplit.Reset();
        verticalSplit.Reset();
    }

    void SetMoving (bool moving)
    {
        animator.SetBool("Walking", moving);
    }

    /// <summary>
    /// A destination below the current X gives a yaw of 271. A destination that is equal or higher
    /// gives 89. When not immediate, the turn waits 0.25s and then lasts 0.25s.
    /// </summary>
    void RotateModel(float destination, bool immediate = false)
    {
        if (destination < trans.position.x)
        {
            if (immediate)
            {
                modelTransform.rotation = Quaternion.Euler (new Vector3 (0f, 271f , 0f));
            }
            else
            {
                modelTransform.DORotate(new Vector3(0f, 271f, 0f), 0.25f).SetDelay(0.25f);
            }
            
        }
        else
        {
            if (immediate)
            {
                modelTransform.rotation = Quaternion.Euler (new Vector3 (0f, 89f , 0f));
            }
            else
            {
                modelTransform.DORotate(new Vector3(0f, 89f, 0f), 0.25f).SetDelay(0.25f);
            }
            
        }
    }

    void Update ()
    {
        UpdateAnimations ();
    }

    /// <summary>
    /// Hands the object back to the pool instead of destroying it.
    /// </summary>
    public override void DestroyEnemy ()
    {
        SpawnManager.Instance.AddEnemyToPool (this);
    }

    /// <summary>
    /// Pauses only the tweens on trans. Rotation tweens on modelTransform keep running.
    /// </summary>
    public void Freeze ()
    {
        trans.DOPause();
        animator.speed = 0f;
    }

    public void Unfreeze ()
    {
        trans.DOPlay();
        animator.speed = 1f;
    }

    public override void PulseColorIndicator ()
    {

    }

    void UpdateAnimations ()
    {
        switch (animState) 
        {
            case AnimState.none:
            break;

            case AnimState.blocking:

            if (Time.time > animStartedTime + 1f)
            {
                StopBlockingAnimation ();
            }
            break;
        }
    }
}
