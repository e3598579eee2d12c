/*
 * Drives enemy waves from the turns table. Each wave waits one second, adds that turn's enemyCount
 * to currentEnemyCount, then asks EnemyFactory for enemies one at a time, maxTime seconds apart.
 * When enemy deaths bring the count to zero, turn advances and the next wave starts. A new game
 * resets the count and turn and starts a wave; the main menu or player death stops the coroutine
 * and disables this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DemoObserver;
public class EnemySpawner : MonoBehaviour
{
    public int currentEnemyCount;
    public int turn;
    public Vector2 size;
    private float minX, maxX;
    public Vector2 offset;
    public List<TurnInfor> turns;
    private Coroutine spawn;
    // Start is called before the first frame update

    void Start()
    {
        this.RegisterListener(EventID.OnEnemyDead, (param) => OnEnemyDead());
        this.RegisterListener(EventID.OnPlayerDead, (param) => OnPlayerDead());
        this.RegisterListener(EventID.OnLoadNewGame, (param) => OnLoadNewGame());
        this.RegisterListener(EventID.OnLoadMainMenu, (param) => OnLoadMainMenu());
        size = Resolution.screenInWorldPoint - offset;
    }

    void OnLoadNewGame()
    {
        enabled = true;
        if (spawn != null)
        {
            StopCoroutine(spawn);
        }
        currentEnemyCount = 0;
        turn = 0;
        SpawnEnemy();
    }

    void OnLoadMainMenu()
    {
        if (spawn != null)
        {
            StopCoroutine(spawn);
        }
        currentEnemyCount = 0;
        turn = 0;
        enabled = false;
    }

    void OnPlayerDead()
    {
        currentEnemyCount = 0;
        turn = 0;
        if (spawn != null)
        {
            StopCoroutine(spawn);
        }
        enabled = false;
    }

    void OnEnemyDead()
    {
        currentEnemyCount--;
        if(currentEnemyCount <= 0)
        {
            // Turn rises only while it is at most 5, so it stops at 6 and turns needs at least
            // seven entries.
            if(turn <= 5)
            {
                turn++;
            }
            StopCoroutine(spawn);
            SpawnEnemy();
        }
    }

    void SpawnEnemy()
    {
        spawn = StartCoroutine(StartNewTurn());
    }

    IEnumerator StartNewTurn()
    {
        yield return new WaitForSeconds(1f);
        currentEnemyCount += turns[turn].enemyCount;
        // The loop count is the whole live total at wave start, including any enemies left from
        // before.
        int count = currentEnemyCount;
        for (int i = 0; i < count; ++i)
        {
            EnemyFactory.instance.GetObject(turns[turn]);
            yield return new WaitForSeconds(turns[turn].maxTime);
        }
    }
}
