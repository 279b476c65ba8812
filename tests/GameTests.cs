/*
 * Drives the MainGame scene through the engine's frames and checks what the game's scripts do. The
 * tests cover the intro fade, moving between screens, jumping and building, rising spikes, game
 * over and retry, the shop, exit, the web button and the camera. Every test begins with
 * StartFresh, directly or through StartGame, which resets the scripts' public statics, input,
 * frame rate and random seed and then loads the scene, so results repeat from run to run. Input
 * goes in through MainGame.Hold and Click, time passes through Engine.Run, and checks find objects
 * by type or by clone name.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The game keeps its state in statics, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs through the MainGame scene as the start builds it, with input as a player gives it.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The player is the only object Build gives a Rigidbody2D, so the first one found is the
    /// player.
    /// </summary>
    private static Rigidbody2D Player => Find<Rigidbody2D>();
    private static int Platforms => MainGame.Clones(MainGame.platform).Length;
    private static int Walls => MainGame.Clones(MainGame.spikes).Length;

    /// <summary>
    /// Loads the scene with the scripts' statics as a fresh start sets them.
    /// </summary>
    private static void StartFresh()
    {
        // Public statics are set to null, which gives value-type fields their default, and then
        // the type initializer runs again so fields with initial values get them back. Without
        // this, money, levels and heights would carry over between tests.
        foreach (System.Type script in new[] { typeof(BigOOF), typeof(Controls), typeof(MenuBehav), typeof(Upgrades) })
        {
            foreach (FieldInfo field in script.GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                field.SetValue(null, null);
            }
            script.TypeInitializer?.Invoke(null, null);
        }
        // -1 brings back the 1/60 step, and seed 7 makes Random.Range results repeat.
        Application.targetFrameRate = -1;
        Input.acceleration = Vector3.zero;
        Random.InitState(7);
        MainGame.Load();
    }

    private static void StartGame()
    {
        StartFresh();
        // 5.2 seconds is when the intro test first finds the menu buttons taking clicks: 2.5 + 2.2
        // + 0.5.
        Engine.Run(5.2f);
        MainGame.Click("game");
    }

    private static void Press(KeyCode key) => MainGame.Hold(key, 0);

    private static void JumpAndWaitForTheSpikes()
    {
        Press(KeyCode.UpArrow);
        Engine.Run(4);
    }

    private static T Find<T>() where T : Object => Object.FindObjectsOfType<T>()[0];

    [Fact]
    public void IntroKeepsTheButtonsFromClicksUntilTheMenuHasFadedIn()
    {
        StartFresh();
        MenuBehav menu = Find<MenuBehav>();
        Assert.False(menu.game.gameObject.activeSelf);
        // By 4.7 s the DIGS image has faded to 0 and the game button is active, yet Clickable
        // still refuses it; since the button has no canvas, that means it is not yet interactable.
        Engine.Run(2.5f);
        Assert.True(menu.DIGS.color.a > 0.9f);
        Engine.Run(2.2f);
        Assert.Equal(0, menu.DIGS.color.a);
        Assert.True(menu.game.gameObject.activeSelf);
        Assert.Null(MainGame.Clickable("game"));
        Engine.Run(0.5f);
        Assert.All(new[] { "game", "shop", "exit", "web" }, name => Assert.NotNull(MainGame.Clickable(name)));
    }

    [Fact]
    public void ScreensMoveThePlayerAndTheCameraBetweenTheAreas()
    {
        StartGame();
        foreach ((string button, float x) in new[] { ("shop", 20f), ("menu", -20f), ("game", 0f) })
        {
            MainGame.Click(button);
            Assert.Equal(x, Player.position.x);
            Assert.Equal(x, Find<Camera>().transform.position.x);
        }
    }

    [Fact]
    public void GameOpensWithEightPlatformsAndWallsFromHeightZero()
    {
        StartGame();
        Assert.Equal(8, Platforms);
        Assert.Equal(18, Walls);
        Assert.Equal(0, MainGame.Clones(MainGame.spikes).Min(wall => wall.transform.position.y));
        Assert.Equal(2.69, Player.position.y, 0.01);
    }

    [Fact]
    public void UpArrowJumpsAndBuildsAheadAndSidewaysMovesOnlyAfterTheFirstJump()
    {
        StartGame();
        // Sideways keys do nothing before the first jump. After it, a tenth of a second of
        // RightArrow moves the player more than 0.2, and a tilt of -1 then moves it back more than
        // 0.5.
        MainGame.Hold(KeyCode.RightArrow, 0.2f);
        Assert.Equal(0, Player.position.x);
        Press(KeyCode.UpArrow);
        Assert.Equal(Controls.jumpVelocity, Player.velocity.y, 0.1);
        // One jump adds 4 platforms and 12 walls, taking the counts from 8 to 12 and from 18 to
        // 30.
        Assert.Equal((12, 30), (Platforms, Walls));
        MainGame.Hold(KeyCode.RightArrow, 0.1f);
        float x = Player.position.x;
        Assert.True(x > 0.2f);
        Input.acceleration = new Vector3(-1, 0, 0);
        Engine.Run(0.1f);
        Assert.True(Player.position.x < x - 0.5f);
    }

    [Fact]
    public void NoJumpWhileAirborneAndTheMouseJumpsOnceLanded()
    {
        StartGame();
        // The three presses come on back-to-back frames while airborne, so only the first one
        // jumps and the count stays at 12. After 1.2 s the mouse jumps and adds 4 more.
        Press(KeyCode.UpArrow);
        Press(KeyCode.Mouse0);
        Press(KeyCode.UpArrow);
        Assert.Equal(12, Platforms);
        Engine.Run(1.2f);
        Press(KeyCode.Mouse0);
        Assert.Equal(16, Platforms);
    }

    [Fact]
    public void FirstJumpBuildsOnFromTheMenusLastPlatform()
    {
        StartGame();
        float top = MainGame.Clones(MainGame.platform).Max(platform => platform.transform.position.y);
        Press(KeyCode.UpArrow);
        // Clones keep creation order, so Skip(8) leaves only the platforms built by the jump. The
        // lowest of them must be 2 to 3.5 above the highest menu platform.
        Assert.InRange(MainGame.Clones(MainGame.platform).Skip(8).Min(platform => platform.transform.position.y), top + 2, top + 3.5f);
    }

    [Fact]
    public void BottomSpikesRiseOnlyAfterTheFirstJumpFasterWithPeakHeightAndSlowerWithSpikeLevel()
    {
        StartGame();
        Transform bottom = Find<BottomSpikesStuff>().transform;
        Engine.Run(1);
        Assert.Equal(-4, bottom.position.y);
        Upgrades.spikeLevel = 5;
        Press(KeyCode.UpArrow);
        BigOOF.maxHeight = 200;
        float from = bottom.position.y;
        Engine.Run(1);
        // The expected rise in one second is 3 + 200 / 100 - 5 × 0.1 = 4.5, with peak height 200
        // and spike level 5.
        Assert.Equal(3 + 200 / 100 - 5 * 0.1, bottom.position.y - from, 0.05);
    }

    [Fact]
    public void SpikeContactPaysThePeakHeightAndOffersAnotherTry()
    {
        StartGame();
        JumpAndWaitForTheSpikes();
        BigOOF bigOOF = Find<BigOOF>();
        // The peak of 6 is paid as 6 money and shown in both texts, with the death sound playing
        // and the again button on screen.
        Assert.Equal(6, Upgrades.money);
        Assert.Equal("Height achieved: 6", bigOOF.heightNow.text);
        Assert.Equal("Best height: 6", bigOOF.heightEver.text);
        Assert.True(bigOOF.deathSFX.isPlaying);
        Assert.NotNull(MainGame.Clickable("again"));
    }

    [Fact]
    public void BestHeightKeepsAHigherEarlierRun()
    {
        StartGame();
        BigOOF.maxHeightEver = 50;
        JumpAndWaitForTheSpikes();
        Assert.Equal("Height achieved: 6", Find<BigOOF>().heightNow.text);
        Assert.Equal("Best height: 50", Find<BigOOF>().heightEver.text);
    }

    [Fact]
    public void AgainReloadsStraightIntoPlayWithTheOpeningThatControlsBuilds()
    {
        StartGame();
        JumpAndWaitForTheSpikes();
        MainGame.Click("again");
        Assert.False(Find<MenuBehav>().introStuff.enabled);
        // Nine calls of Controls.CreatePlatform, each building round(12 / 3) platforms; 18 + 24 walls.
        Assert.Equal((36, 42, 0f), (Platforms, Walls, MainGame.Clones(MainGame.spikes).Min(wall => wall.transform.position.y)));
        Press(KeyCode.UpArrow);
        Assert.True(Player.velocity.y > 11);
        MainGame.Click("menu");
        MainGame.Click("game");
        Assert.Equal(2.69, Player.position.y, 0.01);
    }

    [Fact]
    public void ShopShowsTheErrorForFiveSecondsWhenMoneyIsShortAndSellsWhenItIsNot()
    {
        StartGame();
        MainGame.Click("shop");
        Upgrades upgrades = Find<Upgrades>();
        MainGame.Click("buyjump");
        // With no money the error shows at full alpha and is back at 0 after 5.1 s. With 100, the
        // purchase buys level one, leaves 0 money and raises jump speed to 12.5.
        Assert.Equal(1, upgrades.jumpError.color.a);
        Engine.Run(5.1f);
        Assert.Equal(0, upgrades.jumpError.color.a);
        Upgrades.money = 100;
        MainGame.Click("buyjump");
        Assert.Equal(0, Upgrades.money);
        Assert.True(upgrades.jump1.gameObject.activeSelf);
        Assert.Equal(12.5f, Controls.jumpVelocity);
    }

    [Fact]
    public void EachTrackCostsThreeHundredMoreALevelAndStopsAtFive()
    {
        StartGame();
        Upgrades upgrades = Find<Upgrades>();
        MainGame.Click("buyspike");
        Assert.Equal((1, 0), (upgrades.spikeError.color.a, Upgrades.spikeLevel));
        // Each track costs 100, 400, 700, 1000 and 1300, which is 3500 per track, so 7000 buys all
        // ten levels and leaves 0.
        Upgrades.money = 2 * (100 + 400 + 700 + 1000 + 1300);
        for (int level = 0; level < 5; level++)
        {
            Assert.Equal(("$" + (100 + 300 * level), "$" + (100 + 300 * level)), (upgrades.jumpPrice.text, upgrades.spikePrice.text));
            MainGame.Click("buyjump");
            MainGame.Click("buyspike");
        }
        // Jump speed goes from 12.5 at level one to 14.5 at level five, which is 0.5 a level.
        Assert.Equal((0, 14.5f), (Upgrades.money, Controls.jumpVelocity));
        Assert.True(upgrades.jump5.gameObject.activeSelf && upgrades.spike5.gameObject.activeSelf);
        Assert.False(upgrades.jumpPrice.gameObject.activeSelf || upgrades.spikePrice.gameObject.activeSelf);
        Upgrades.money = 5000;
        MainGame.Click("buyjump");
        MainGame.Click("buyspike");
        // At level five the prices are hidden, and a buy, even with 5000, keeps the money and
        // shows the error.
        Assert.Equal((5000, 1f), (Upgrades.money, upgrades.jumpError.color.a));
    }

    [Fact]
    public void ExitAsksFirstNoClosesTheDialogAndYesQuits()
    {
        StartGame();
        bool quit = false;
        System.Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        MainGame.Click("exit");
        MainGame.Click("no");
        Assert.Null(MainGame.Clickable("yes"));
        MainGame.Click("exit");
        Assert.False(quit);
        MainGame.Click("yes");
        // The handler is removed again because the event is static and would otherwise outlive
        // this test.
        Application.quitting -= onQuit;
        Assert.True(quit);
    }

    [Fact]
    public void WebOpensTheMakersPage()
    {
        StartGame();
        TextWriter standardOutput = System.Console.Out;
        StringWriter output = new StringWriter();
        System.Console.SetOut(output);
        MainGame.Click("web");
        System.Console.SetOut(standardOutput);
        Assert.Contains("OpenURL http://www.daldelor.example/", output.ToString());
    }

    [Fact]
    public void CameraFollowsThePlayerAndWithNoTargetLogsAndHoldsAtTheOrigin()
    {
        StartGame();
        Camera camera = Find<Camera>();
        Assert.Equal((0f, 2.69f, -10f, 5f), (camera.transform.position.x, camera.transform.position.y, camera.transform.position.z, camera.orthographicSize));

        Engine.Register("NoTarget", () =>
        {
            MainGame.Build();
            // Find works inside the builder because the frame clears the old objects before
            // building, and each new object joins as it is made. Clearing followTransform leaves
            // the camera with nothing to follow.
            typeof(CameraFollowSetup).GetField("followTransform", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Find<CameraFollowSetup>(), null);
        });
        TextWriter standardError = System.Console.Error;
        StringWriter errors = new StringWriter();
        System.Console.SetError(errors);
        SceneManager.LoadScene("NoTarget");
        Engine.Run(1);
        System.Console.SetError(standardError);
        Assert.Contains("followTransform is null! Intended?", errors.ToString());
        Assert.Equal(new Vector3(0, 0, -10), Find<Camera>().transform.position);
    }
}
