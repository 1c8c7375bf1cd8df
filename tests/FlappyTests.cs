/*
 * Tests the activity and game together. The static constructor launches three activities, each
 * closed by a timer, while capturing their console output. Each test reads the private game field
 * by reflection and drives FlappyGame.Step directly with chosen time steps, taps and back presses,
 * then checks the state, events and printed lines. Launched serves the launch, resume, ad and
 * destroy tests, Played a full round, and Ruled the menu and crash rules.
 */
using System.Reflection;
using Android.Gms.Ads;
using Android.Widget;
using Flappy.Android;
using FlappyMonkey;
using Microsoft.Xna.Framework;
using Xunit;

namespace Flappy.Tests;

/// <summary>
/// MonoGame starts no game after one is disposed, so all activities start before any test.
/// </summary>
public class FlappyTests
{
    static readonly FieldInfo GameField = typeof(MainActivity).GetField("game", BindingFlags.NonPublic | BindingFlags.Instance);
    static readonly StringWriter LaunchOutput = new();
    static readonly MainActivity Launched, Played, Ruled;
    readonly StringWriter output = new();

    static FlappyTests()
    {
        Console.SetOut(LaunchOutput);
        Launched = Start();
        Played = Start();
        Ruled = Start();
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so output holds only that test's prints.
    /// </summary>
    public FlappyTests() => Console.SetOut(output);

    // A timer closes the window, so Create returns; it reads locals, as statics wait for the initialiser.
    static MainActivity Start()
    {
        var activity = new MainActivity();
        var gameField = GameField;
        using (new Timer(_ => ((Game)gameField.GetValue(activity))?.Exit(), null, 1000, 200))
            activity.Create(null);
        return activity;
    }

    static FlappyGame Game(MainActivity activity) => (FlappyGame)GameField.GetValue(activity);

    static AdView Banner => (AdView)((LinearLayout)Launched.ContentView).Children[0];

    [Fact]
    public void Launch()
    {
        Assert.Equal(Orientation.Vertical, ((LinearLayout)Launched.ContentView).Orientation);
        Assert.StartsWith("BANNER_AD_UNIT_ID_", Banner.AdUnitId);
        Assert.Equal(new[] { "TEST_DEVICE_ID_1", "TEST_DEVICE_ID_2" }, Banner.Request.TestDevices);
        // (?s) lets .* cross line breaks, so the three prints need only appear in this order.
        Assert.Matches("(?s)3 Banner.*3 Intstitial.*StoreReview requested", LaunchOutput.ToString());
    }

    [Fact]
    public void Play()
    {
        var game = Game(Played);
        var points = 0;
        game.PointScored += (sender, e) => points++;
        game.Step(0, Vector2.Zero, false);
        // Flap through the first gap, then fall.
        while (game.State == GameState.Playing)
            game.Step(1 / 60f, points == 0 && game.Pipes.Count > 0 && game.Y > game.Pipes[0].Y + 30 ? Vector2.Zero : null, false);
        // Tapping the share button raises Share but stays on Score. The first back press returns
        // to Menu, and the second, from Menu, raises GoBack.
        game.Step(0, game.ShareButton.Center.ToVector2(), false);
        game.Step(0, null, true);
        Assert.False(Played.IsFinishing);
        game.Step(0, null, true);
        Assert.True(Played.IsFinishing);
        Assert.Equal(1, points);
        Assert.Matches("(?s)Vibrate 100 ms.*I just scored 1 Points", output.ToString());
    }

    [Fact]
    public void Resume()
    {
        Launched.Resume();
        Assert.Contains("3 Intstitial", output.ToString());
    }

    [Fact]
    public void AdEvents()
    {
        Banner.AdListener.OnAdOpened();
        Assert.Contains("Analytics OnAdOpened Banner", output.ToString());
    }

    [Fact]
    public void Destroy()
    {
        Launched.Destroy();
        Game(Launched).Step(0, null, true);
        Assert.Contains("AdView destroyed", output.ToString());
        Assert.False(Launched.IsFinishing);
    }

    [Fact]
    public void Rules()
    {
        var game = Game(Ruled);
        game.Step(0, Vector2.Zero, false);
        game.Step(0, null, true);
        Assert.Equal(GameState.Menu, game.State);
        game.Step(0, Vector2.Zero, false);
        while (game.State == GameState.Playing)
            game.Step(1 / 60f, Vector2.Zero, false);
        // Constant taps hold the speed at -500 px/s, so the round ends through the top, where Y -
        // 20 < 0.
        Assert.True(game.Y < 20);
        // (0, 0) lies outside ShareButton, so the tap returns to Menu without sharing.
        game.Step(0, Vector2.Zero, false);
        Assert.Equal(GameState.Menu, game.State);
        Assert.False(Ruled.IsFinishing);
        Assert.DoesNotContain("Share", output.ToString());
    }
}
