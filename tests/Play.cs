using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays a fresh world with the example's Game scene, through the example's
/// commands. Static fields keep their values across scenes, as in Unity, so a test starts them as
/// a freshly started game has them; the random numbers are seeded.</summary>
public abstract class Play : IDisposable
{
    protected readonly Game game;

    protected Play()
    {
        GameManager.gameMode = 0;
        SceneControl.reStart = false;
        DontDestroy.instance = null;
        UnityEngine.Random.InitState(1);
        game = new Game();
    }

    protected GameManager gm => game.Find<GameManager>();
    protected PlayerControl ball => game.Find<PlayerControl>();
    protected CameraControl cam => game.Find<CameraControl>();
    protected UIManager ui => game.Find<UIManager>();
    protected Camera view => cam.GetComponent<Camera>();
    protected Rigidbody body => ball.GetComponent<Rigidbody>();

    protected void Do(params string[] commands)
    {
        foreach (var command in commands) Assert.Null(game.Do(command));
    }

    /// <summary>Chooses the mode, presses start and waits for the launch.</summary>
    protected void StartRun(int mode) =>
        Do("call GameManager.ModeNumSet " + mode, "call GameManager.ModeNumCheck " + mode, "wait 7");

    /// <summary>The ball reaches the next rail box, then the pin box it made, with that many pins down.</summary>
    protected void Roll(int pins) => Do("touch RailBox", "wait 0.2", "touch PinBox " + pins);

    protected int Said(string line) => game.log.Count(l => l == line);

    public void Dispose() => Assert.DoesNotContain(game.log, l => l.Contains("Exception") || l.Contains("couldn't"));
}
