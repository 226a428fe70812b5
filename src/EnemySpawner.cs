/*
 * Keeps one enemy at a time at spawnPoint. After a random delay it creates a randomly chosen
 * prefab, then polls each frame until that enemy is destroyed and starts the next spawn. Start
 * begins the first cycle, and later cycles start from WaitUntilDestroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawner : MonoBehaviour
{
    [Header("Enemy Prefabs")]
    public List<GameObject> enemyPrefabs = new List<GameObject>();

    [Header("Spawn Settings")]
    public Transform spawnPoint;
    public float minDelay = 1f;
    public float maxDelay = 2.5f;

    [Header("Variety")]
    public bool avoidSameTwice = true;

    private GameObject currentEnemy;
    private int lastPrefabIndex = -1;

    private void Start()
    {
        TrySpawn();
    }

    void TrySpawn()
    {
        // An enemy is still alive, so no new cycle starts.
        if (currentEnemy != null) return;

        if (enemyPrefabs == null || enemyPrefabs.Count == 0)
        {
            Debug.LogError("EnemySpawner: enemyPrefabs list is empty.");
            return;
        }

        if (spawnPoint == null)
        {
            Debug.LogError("EnemySpawner: spawnPoint not assigned.");
            return;
        }

        StartCoroutine(SpawnRoutine());
    }

    IEnumerator SpawnRoutine()
    {
        // The float overload includes both ends, so the delay runs from minDelay to maxDelay
        // inclusive.
        float delay = Random.Range(minDelay, maxDelay);
        yield return new WaitForSeconds(delay);

        int index = GetRandomIndex();
        GameObject prefab = enemyPrefabs[index];

        currentEnemy = Instantiate(prefab, spawnPoint.position, Quaternion.identity);
        lastPrefabIndex = index;

        StartCoroutine(WaitUntilDestroyed());
    }

    IEnumerator WaitUntilDestroyed()
    {
        while (currentEnemy != null)
        {
            // A destroyed object compares equal to null in Unity, which ends this loop.
            yield return null;
        }

        TrySpawn();
    }

    int GetRandomIndex()
    {
        // With one prefab, a reroll could never find a different index, so repeats are allowed.
        if (!avoidSameTwice || enemyPrefabs.Count <= 1)
            return Random.Range(0, enemyPrefabs.Count);

        int index;
        do
        {
            index = Random.Range(0, enemyPrefabs.Count);
        }
        while (index == lastPrefabIndex);

        return index;
    }
}
