/*
 * Tests the event dispatcher that a MonoBehaviour reaches through RegisterListener, PostEvent and
 * RemoveEvent, each test starting from World.Reset and a fresh listener object. They check that a
 * post calls only the callbacks of its id with its parameter, that a removed callback stays
 * silent, and that removing one mid-post keeps that post intact.
 */
using System.Collections.Generic;
using DemoObserver;
using UnityEngine;
using Xunit;

public class EventDispatcherTests
{
    readonly MonoBehaviour listener;

    public EventDispatcherTests()
    {
        World.Reset();
        listener = new GameObject("Listener").AddComponent<TestIAP>();
    }

    [Fact]
    public void PostReachesTheListenersOfThatIdWithTheParameter()
    {
        var got = new List<object>();
        listener.RegisterListener(EventID.OnHitApple, param => got.Add(param));
        listener.RegisterListener(EventID.OnHeadShot, param => got.Add("wrong id"));

        listener.PostEvent(EventID.OnHitApple, 7);
        // With no parameter given, the callback receives null, the second expected entry.
        listener.PostEvent(EventID.OnHitApple);

        Assert.Equal(new object[] { 7, null }, got);
    }

    [Fact]
    public void RemovedListenerIsNotCalledAgain()
    {
        int calls = 0;
        // The delegate is kept in a variable so RemoveEvent can be handed the same instance that
        // was registered.
        System.Action<object> callback = _ => calls++;
        listener.RegisterListener(EventID.OnLose, callback);
        listener.PostEvent(EventID.OnLose);

        listener.RemoveEvent(EventID.OnLose, callback);
        listener.PostEvent(EventID.OnLose);

        Assert.Equal(1, calls);
    }

    [Fact]
    public void ListenerRemovedDuringAPostDoesNotBreakIt()
    {
        var got = new List<string>();
        System.Action<object> second = _ => got.Add("second");
        listener.RegisterListener(EventID.OnEnemyDead, _ =>
        {
            got.Add("first");
            listener.RemoveEvent(EventID.OnEnemyDead, second);
        });
        listener.RegisterListener(EventID.OnEnemyDead, second);
        listener.RegisterListener(EventID.OnEnemyDead, _ => got.Add("third"));

        listener.PostEvent(EventID.OnEnemyDead);
        listener.PostEvent(EventID.OnEnemyDead);

        // In the first post "second" still runs after "first" removed it, so that post keeps the
        // listeners it began with; only the next post skips it.
        Assert.Equal(new[] { "first", "second", "third", "first", "third" }, got);
    }
}
