/*
 * Spawns heart pickups at random spots in two-player mode. OnLoad2Player starts spawning, and
 * OnWin2Player or OnLoadMainMenu stops it; only the main menu also destroys the latest heart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DemoObserver;

public class ItemSpawner : MonoBehaviour
{
    public GameObject heart;
    private Vector2 camSize;

    private GameObject heartGO;

    private Coroutine spawn;

    private void Start()
    {
        this.RegisterListener(EventID.OnLoadMainMenu, (param) => OnLoadMainMenu());
        this.RegisterListener(EventID.OnLoad2Player, (param) => OnLoad2P());
        this.RegisterListener(EventID.OnWin2Player, (param) => OnWin2P());
        camSize = Resolution.screenInWorldPoint;
    }

    void OnLoadMainMenu()
    {
        if (heartGO != null)
        {
            Destroy(heartGO);
        }
        if (spawn != null) StopCoroutine(spawn);
        this.enabled = false;
    }

    void OnWin2P()
    {
        if (spawn != null) StopCoroutine(spawn);
        this.enabled = false;
    }

    void OnLoad2P()
    {
        this.enabled = true;
        spawn = StartCoroutine(IESpawnItem());
    }

    IEnumerator IESpawnItem()
    {
        // After a 1.5 second delay, a heart appears every 6 to 8 seconds, within a quarter of
        // camSize.x either side of centre and at a height from 3 up to 4 below camSize.y.
        yield return new WaitForSeconds(1.5f);
        while (true)
        {
            float time = Random.Range(6f, 8f);
            yield return new WaitForSeconds(time);
            float x = Random.Range(-camSize.x / 4f, camSize.x / 4f);
            float y = Random.Range(3f, camSize.y - 4f);
            // heartGO keeps only the latest heart, so OnLoadMainMenu leaves earlier ones in place.
            heartGO = EffectFactory.instance.GetObjectInPos(EffectPrefabType.Heart, new Vector3(x, y, 0));
        }
    }
}
