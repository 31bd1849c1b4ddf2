/*
 * Spawns enemies further along z as the camera target moves forward, reusing pooled enemies and
 * one shared environmental hazard. Update calls SpawnEnemy each time the camera target passes
 * lastSpawnZPosition. On every tenth spawn, GetSpawnType picks a section, a spawn type and a color
 * order, and these decide each enemy's color and x position. activeEnemies holds enemies in the
 * order MakeEnemyActive appended them, and index 0 is treated as the next target by the getters
 * and by the tutorial check. Reset returns active enemies to the pool for a new run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : MonoBehaviour 
{
	public static SpawnManager Instance;
	public GameObject enemyPrefab;
	public float maxX;
	public float minX;
	public float lastSpawnZPosition;
	public Color red;
	public Color blue;
	public EnemyEnvironmental environmentalHazard;
	public SpawnType[] spawnTypes;
	public SpawnSection[] spawnSections;
	/// <summary>
	/// SpawnEnemy always takes index 0 for a non-hazard spawn, so this list must not be empty at
	/// that point.
	/// </summary>
	public List<Enemy> pooledEnemies = new List<Enemy>();

	private List<Enemy> activeEnemies = new List<Enemy>();
	/// <summary>
	/// Set when CheckTutorialForNextEnemy finds no active enemy, so the next spawn runs the check
	/// again.
	/// </summary>
	private bool showTutorialOnNextSpawn;
	private AttackColor lastColorSpawned = AttackColor.Blue;
	/// <summary>
	/// Counts spawns since Reset, hazards included; it drives spawn-type changes, the tutorial
	/// script, hazard spacing and the high-score tag.
	/// </summary>
	private int spawnCount;
	private int lastHazardSpawn;
	private SpawnType currentSpawnType;
	private SpawnColorOrder currentSpawnOrder;
	/// <summary>
	/// Index into currentSpawnOrder.colorOrder. GetSpawnType sets it to zero, and it goes up after
	/// every spawn.
	/// </summary>
	private int spawnNumberInSection;
	private Enemy lastSpawnedEnemy;

	private void Awake()
	{
		Instance = this;
	}

	public void SpawnInitialEnemies()
	{
		for (int i = 0; i < 4; i++) 
		{
			// Asks for enemies at z 40, 60, 80 and 100; after a hazard the next one is pushed 20
			// units further.
			float nextZPosition = 40 + (i * 20);
			SpawnEnemy (nextZPosition);
		}
	}

	public void SpawnEnemy(float zPosition)
	{
		// spawnCount values 0, 10, 20 and so on pick a new spawn type, so the very first spawn
		// sets currentSpawnType before it is read below.
		if (spawnCount % 10 == 0) 
		{
			currentSpawnType = GetSpawnType ();
		}

		bool shouldSpawnHazard = false;
		// A hazard is only considered once more than spawnRange spawns have passed since the last
		// one. For example, with lastHazardSpawn at 3 that needs spawnCount 14, or 9 for
		// hazard-heavy types.
		int spawnRange = 10;
		if (currentSpawnType.hazardHeavy) 
		{
			spawnRange = 5;
		}

		// The spawn after a hazard moves another 20 units, so it lands 40 units past the hazard
		// when called from Update.
		if (lastSpawnedEnemy) 
		{
			if (lastSpawnedEnemy.GetType () == typeof(EnemyEnvironmental)) 
			{
				zPosition += 20;
			}
		}

		// In the tutorial, spawn 9 is always the hazard; the spacing rule, the random chance and
		// CanSpawnHazard are all skipped.
		if (GameManager.Instance.tutorialManager.shouldShowTutorial && spawnCount == 9) 
		{
			shouldSpawnHazard = true;
		} 
		else if (spawnCount - lastHazardSpawn > spawnRange) 
		{
			// With int arguments Random.Range leaves out the maximum, giving 0 to 4, so this is a
			// 1 in 5 chance. The single hazard object must also be inactive to be used.
			var hazardPercentChance = Random.Range (0, 5);
			if (hazardPercentChance == 1) 
			{
				if (CanSpawnHazard (zPosition))
				{
					if (!environmentalHazard.gameObject.activeSelf) 
					{
						shouldSpawnHazard = true;
					}
				}
			}

		}

		bool shouldDisplayHighscoreIndicator = false;
		// Once the high score is above 9, the spawn whose spawnCount equals it is tagged; a high
		// score of 25 tags the 26th spawn.
		if (GameManager.Instance.highScore > 9) 
		{
			if (spawnCount == GameManager.Instance.highScore) 
			{
				shouldDisplayHighscoreIndicator = true;
			}
		}

		if (shouldSpawnHazard) 
		{
			// The one hazard object is reused: it is moved to x 0 at this z and added back to
			// activeEnemies.
			environmentalHazard.spawnNumber = spawnCount;
			environmentalHazard.trans.position = new Vector3 (0, 0, zPosition);
			MakeEnemyActive (environmentalHazard);
			lastSpawnZPosition = zPosition;
			lastHazardSpawn = spawnCount;
			if (shouldDisplayHighscoreIndicator) 
			{
				UIManager.Instance.highscoreIndicator.SetTransformToFollow (environmentalHazard.positionForHighscoreIndicator);
				environmentalHazard.isHighScoreEnemy = true;
			}
			lastSpawnedEnemy = environmentalHazard;
		} 
		else 
		{
			// MakeEnemyActive moves the first pooled enemy from the pool to the end of
			// activeEnemies.
			Enemy enemyToSpawn = pooledEnemies [0];
			MakeEnemyActive (enemyToSpawn);

			float xPos = 0;
			float randomPercentChance = Random.Range (0f, 1f);
			AttackColor attackColor = AttackColor.None;

			// Outside the tutorial, or from spawn 5 on, the color comes from the current order and
			// x from the spawn type; tutorial spawns 0 to 4 use the scripted branch below.
			if (!GameManager.Instance.tutorialManager.shouldShowTutorial || spawnCount >= 5) 
			{
				if (currentSpawnOrder.random) 
				{
					if (randomPercentChance < 0.5f) 
					{
						attackColor = AttackColor.Blue;
					} 
					else 
					{
						attackColor = AttackColor.Red;
					}
				} 
				else 
				{
					// The index only reaches 9 before GetSpawnType resets it, so a non-random
					// order needs at least 10 colors.
					attackColor = currentSpawnOrder.colorOrder[spawnNumberInSection];
				}

				// Match puts blue between minX and -3 and red between 3 and maxX, and Opposite
				// swaps the sides. Any other mode leaves x at 0 unless a rule below sets it.
				if (attackColor == AttackColor.Blue) 
				{
					if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Match) {
						xPos = Random.Range (minX, -3);
					} else if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Opposite) {
						xPos = Random.Range (3, maxX);
					}
				} 
				else if (attackColor == AttackColor.Red) 
				{
					if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Match) {
						xPos = Random.Range (3, maxX);
					} else if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.Opposite) {
						xPos = Random.Range (minX, -3);
					}
				}

				lastColorSpawned = attackColor;
				// The named all-left and all-right types override the side chosen from the color,
				// and BothRows uses the whole span from minX to maxX.
				if (currentSpawnType.name == SpawnTypeName.AllEnemiesOnLeft ||
				    currentSpawnType.name == SpawnTypeName.AllEnemiesOnLeft_HazardHeavy) {
					xPos = Random.Range (minX, -3);
				} else if (currentSpawnType.name == SpawnTypeName.AllEnemiesOnRight ||
				           currentSpawnType.name == SpawnTypeName.AllEnemiesOnRight_HazardHeavy) {
					xPos = Random.Range (3, maxX);
				} else if (currentSpawnType.enemiesMatchButtons == EnemiesMatchButtons.BothRows) {
					xPos = Random.Range (minX, maxX);
				}
			} 
			else 
			{
				// Tutorial spawns 0 and 1 are fixed: blue at minX, then red at maxX. Spawns 2 to 4
				// pick a color and an edge at random, each on its own.
				if (spawnCount == 0) 
				{
					xPos = minX;
					attackColor = AttackColor.Blue;
				} 
				else if (spawnCount == 1) 
				{
					xPos = maxX;
					attackColor = AttackColor.Red;
				} 
				else 
				{
					if (randomPercentChance < 0.5f) 
					{
						attackColor = AttackColor.Blue;
					} 
					else 
					{
						attackColor = AttackColor.Red;
					}

					var randomChance = Random.Range (0f, 1f);
					if (randomChance < 0.5f) 
					{
						xPos = maxX;
					} 
					else 
					{
						xPos = minX;
					}
				}
			}

			enemyToSpawn.SetAttackColor (attackColor);
			enemyToSpawn.spawnNumber = spawnCount;

			enemyToSpawn.transform.position = new Vector3 (xPos, 0, zPosition);
			// The side comes from the sign of x, so x exactly 0 counts as right.
			if (xPos < 0) 
			{
				enemyToSpawn.spawnedLeft = true;
			}
			else 
			{
				enemyToSpawn.spawnedLeft = false;
			}

			lastSpawnZPosition = zPosition;
			// Passes the distance from x to each edge. For example, with minX -6, maxX 6 and x -4
			// it passes 2 and 10.
			enemyToSpawn.StartWalking (Mathf.Abs (enemyToSpawn.transform.position.x - minX), Mathf.Abs (enemyToSpawn.transform.position.x - maxX));

			if (shouldDisplayHighscoreIndicator) 
			{
				UIManager.Instance.highscoreIndicator.SetTransformToFollow (enemyToSpawn.positionForHighscoreIndicator);
				enemyToSpawn.isHighScoreEnemy = true;
			}

			lastSpawnedEnemy = enemyToSpawn;
		}

		// Runs the tutorial check that was put off while no enemy was active. spawnNumber is
		// already set here, so the check sees it.
		if (showTutorialOnNextSpawn) 
		{
			CheckTutorialForNextEnemy ();
		}
		spawnCount++;
		spawnNumberInSection++;
	}

	/// <summary>
	/// Returns the oldest active enemy, or null if none is active.
	/// </summary>
	public Enemy GetNextEnemy()
	{
		if (activeEnemies.Count > 0) 
		{
			return activeEnemies [0];
		} 
		else 
		{
			return null;
		}
	}

	/// <summary>
	/// Scans in spawn order and stops at the first active enemy with this color; returns null if
	/// none matches.
	/// </summary>
	public Enemy GetNextEnemyOfColor(AttackColor color)
	{
		var i = 0;
		var indexOfColor = -1;
		while (i < activeEnemies.Count && indexOfColor == -1) 
		{
			if (activeEnemies [i].attackColor == color) 
			{
				indexOfColor = i;
			}
			i++;
		}

		if (indexOfColor > -1) 
		{
			return activeEnemies [indexOfColor];
		} 
		else 
		{
			return null;
		}
	}

	/// <summary>
	/// Removes the enemy from activeEnemies before the death animation starts, so the tutorial
	/// check and the getters already point at the following enemy. A tagged enemy clears its tag
	/// and plays the fireworks and sound once.
	/// </summary>
	public void Kill(Enemy enemyToKill, AttackType attackType, Vector3 direction, float travelTime)
	{
		if (enemyToKill.isHighScoreEnemy) 
		{
			enemyToKill.isHighScoreEnemy = false;
			UIManager.Instance.highscoreIndicator.gameObject.SetActive (false);
			EffectManager.Instance.PlayFireworks (enemyToKill.positionForHighscoreIndicator.position);
			AudioManager.Instance.PlayClip (AudioManager.Instance.newHighScore);
		}
		activeEnemies.Remove (enemyToKill);
		StartCoroutine (enemyToKill.PlayDeathAnim(attackType, direction, travelTime));
		CheckTutorialForNextEnemy ();
	}

	/// <summary>
	/// Spawns at most one enemy per frame, and only while the game is playing.
	/// </summary>
	public void Update()
	{
		if (GameManager.Instance.gameState != GameManager.GameState.playing) 
		{
			return;
		}
		if (GameManager.Instance.cameraFollow.cameraTarget.position.z > (lastSpawnZPosition)) 
		{
			SpawnEnemy (lastSpawnZPosition + 20);
		}
	}

	/// <summary>
	/// Deactivates and resets every active enemy, puts back into the pool only those marked
	/// shouldBePooled, then clears the list and the spawn counters.
	/// </summary>
	public void Reset()
	{
		var i = 0;
		while (i < activeEnemies.Count) 
		{
			activeEnemies [i].ResetEnemy ();
			activeEnemies [i].gameObject.SetActive (false);
			if (activeEnemies [i].shouldBePooled) 
			{
				pooledEnemies.Add (activeEnemies [i]);
			}
			i++;
		}
		activeEnemies.Clear ();
		i = 0;
		spawnCount = 0;
		lastHazardSpawn = 0;
		lastSpawnedEnemy = null;
	}

	/// <summary>
	/// Pulses the next enemy's color indicator. If its spawnNumber is below 10, the tutorial is
	/// updated: an active hazard gets its own flag and the tutorial receives null. With no active
	/// enemy, the tutorial is cleared and the check waits for the next spawn.
	/// </summary>
	public void CheckTutorialForNextEnemy()
	{
		showTutorialOnNextSpawn = false;
		if (activeEnemies.Count > 0) 
		{
			activeEnemies[0].PulseColorIndicator();
			if (activeEnemies[0].spawnNumber < 10) {
                // Just so hazard doesn't have any weird effects...
                if (activeEnemies[0].GetType() == typeof(EnemyEnvironmental) && GameManager.Instance.tutorialManager.shouldShowTutorial)
                {
                    ((EnemyEnvironmental)activeEnemies[0]).shouldShowTutorial = true;
                    GameManager.Instance.tutorialManager.UpdateTutorial(null);
                } else {
                    GameManager.Instance.tutorialManager.UpdateTutorial(activeEnemies[0]);
                }
			}
		} 
		else 
		{
			GameManager.Instance.tutorialManager.UpdateTutorial (null);
			showTutorialOnNextSpawn = true;
		}
	}

	/// <summary>
	/// Returns the position of the oldest active enemy, or Vector3.zero when none is active.
	/// </summary>
	public Vector3 GetPositionOfNextEnemy()
	{
		if (activeEnemies.Count > 0) 
		{
			return activeEnemies [0].trans.position;
		} 
		else 
		{
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Takes the enemy out of the pool if it is there and adds it to activeEnemies only once, which
	/// matters for the reused hazard.
	/// </summary>
	public void MakeEnemyActive(Enemy enemy)
	{
		enemy.gameObject.SetActive (true);
		if (pooledEnemies.Contains (enemy)) 
		{
			pooledEnemies.Remove (enemy);
		}
		if (!activeEnemies.Contains (enemy)) 
		{
			activeEnemies.Add (enemy);
		}
	}

	/// <summary>
	/// The reverse of MakeEnemyActive: resets the enemy, takes it out of the active list and adds
	/// it to the pool once.
	/// </summary>
	public void AddEnemyToPool(Enemy enemy)
	{
		enemy.gameObject.SetActive (false);
		enemy.ResetEnemy ();
		if (activeEnemies.Contains (enemy)) 
		{
			activeEnemies.Remove (enemy);
		}
		if (!pooledEnemies.Contains (enemy)) 
		{
			pooledEnemies.Add (enemy);
		}
	}

	/// <summary>
	/// Works like AddEnemyToPool but never adds the enemy to pooledEnemies, so it can only come
	/// back through SpawnEnemy's hazard branch.
	/// </summary>
	public void RemoveHazardFromPool(Enemy enemy)
	{
		enemy.gameObject.SetActive (false);
		enemy.ResetEnemy ();
		if (activeEnemies.Contains (enemy)) {
			activeEnemies.Remove (enemy);
		}
	}

	public void FreezeEnemies()
	{
		foreach (Enemy enemy in activeEnemies) 
		{
			// The exact type check freezes only EnemyHuman itself, not subclasses, and leaves
			// enemies that are attacking alone.
			if (enemy.state != Enemy.EnemyState.Attacking && enemy.GetType() == typeof(EnemyHuman)) 
			{
				((EnemyHuman)enemy).Freeze ();
			}
		}
	}

	/// <summary>
	/// Uses the same filter as FreezeEnemies, so the same enemies are unfrozen.
	/// </summary>
	public void UnfreezeEnemies()
	{
		foreach (Enemy enemy in activeEnemies) 
		{
			if (enemy.state != Enemy.EnemyState.Attacking && enemy.GetType() == typeof(EnemyHuman)) 
			{
				((EnemyHuman)enemy).Unfreeze ();
			}
		}
	}

	/// <summary>
	/// Picks the last section whose range holds spawnCount, or the first section if none does. It
	/// then picks a random color order and a random type name from that section and looks the name
	/// up in spawnTypes, using index 0 if it is not found. For example, spawnCount 20 with ranges
	/// (0,19) and (20,49) picks the second section.
	/// </summary>
	private SpawnType GetSpawnType()
	{
		var i = 0;
		bool foundSection = false;
		var sectionChosen = spawnSections [0];
		while (i < spawnSections.Length) 
		{
			if (spawnCount >= spawnSections [i].scoreRange.x && spawnCount <= spawnSections [i].scoreRange.y) 
			{
				sectionChosen = spawnSections [i];
				foundSection = true;
			}
			i++;
		}

		var spawnOrderIndex = Random.Range (0, sectionChosen.spawnOrders.Length);
		currentSpawnOrder = sectionChosen.spawnOrders [spawnOrderIndex];

		var spawnTypeIndex = Random.Range(0, sectionChosen.spawnTypes.Length);
		var spawnTypeChosen = sectionChosen.spawnTypes [spawnTypeIndex];

		var spawnTypeToReturn = spawnTypes [0];
		i = 0;
		while (i < spawnTypes.Length) 
		{
			if (spawnTypes [i].name == spawnTypeChosen) 
			{
				spawnTypeToReturn = spawnTypes [i];
			}
			i++;
		}

		spawnNumberInSection = 0;
		return spawnTypeToReturn;
	}

	/// <summary>
	/// Blocks a hazard within 30 units in z of any rare ground object that is active in the
	/// hierarchy. For example, a rare object at z 100 blocks z 75 but not z 130.
	/// </summary>
	private bool CanSpawnHazard(float zPosition)
	{
		bool shouldSpawnHazard = true;
		for (int i = 0; i < GameManager.Instance.grounds.Length; i++) 
		{
			for (int j = 0; j < GameManager.Instance.grounds [i].rareObjects.Length; j++) 
			{
				if (GameManager.Instance.grounds [i].rareObjects [j].gameObject.activeInHierarchy) 
				{
					float zDif = Mathf.Abs (zPosition - GameManager.Instance.grounds [i].rareObjects [j].transform.position.z);
					if (zDif < 30) 
					{
						shouldSpawnHazard = false;
					}

				}
			}
		}
		return shouldSpawnHazard;
	}
}

/// <summary>
/// A spawn pattern that GetSpawnType finds by its name.
/// </summary>
[System.Serializable]
public class SpawnType
{
	public SpawnTypeName name;
	public float zMin;
	public float zMax;
	public EnemiesMatchButtons enemiesMatchButtons;
	public bool hazardHeavy;
}

[System.Serializable]
public class SpawnSection
{
	/// <summary>
	/// x and y are inclusive bounds, checked against spawnCount.
	/// </summary>
	public Vector2 scoreRange;
	public SpawnTypeName[] spawnTypes;
	public SpawnColorOrder[] spawnOrders;
}
