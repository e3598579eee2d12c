/*
 * Removes a spawned object when the game loads a new game or returns to the main menu. Start
 * subscribes both events to the same handler through the DemoObserver extensions, and OnDestroy
 * unsubscribes them. Disabling the object also destroys it.
 */
using DemoObserver;
using System;
using UnityEngine;

public class Item : MonoBehaviour
{
    Action<object> A_OnLoadNewGame;
    Action<object> A_OnLoadMainMenu;

    // Start is called before the first frame update
    void Start()
    {
        A_OnLoadNewGame = delegate (object param)
        {
            OnLoadNewGame();
        };
        A_OnLoadMainMenu = delegate (object param)
        {
            OnLoadNewGame();
        };
        this.RegisterListener(EventID.OnLoadMainMenu, A_OnLoadMainMenu);
        this.RegisterListener(EventID.OnLoadNewGame, A_OnLoadNewGame);
    }

    void OnDestroy()
    {
        // The delegate instances stored in Start are passed back here so RemoveEvent can match the
        // ones that were registered.
        this.RemoveEvent(EventID.OnLoadMainMenu, A_OnLoadMainMenu);
        this.RemoveEvent(EventID.OnLoadNewGame, A_OnLoadNewGame);
    }
    void OnLoadNewGame()
    {
        if (this.gameObject.activeInHierarchy)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDisable()
    {
        Destroy(this.gameObject);
    }
}
