/*
 * Builds the MainGame scene in code and gives the host ways to drive and read it. Load registers
 * Build under the scene's name and requests the load. The frame it then runs clears the old scene,
 * calls Build while the engine is building so each new object joins the scene, and then wakes the
 * new objects. Build makes the player, ground, spike walls, camera, canvases and buttons, wires
 * each click to a script method, and fills script fields, reaching private ones through Serialize.
 * Clickable, Click, Hold, Clones and Status are what Program and the tests use to give input and
 * see the result.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The MainGame scene as a Unity scene file would hold it, built in code, and what is on screen.
/// </summary>
public static class MainGame
{
    /// <summary>
    /// Layer numbers go on objects as they are and into masks as bits: 1 &lt;&lt; 8 is 256 for
    /// platforms and 1 &lt;&lt; 9 is 512 for spikes, which is how Build sets the masks on the
    /// scripts.
    /// </summary>
    private const int platformsLayer = 8;
    private const int spikesLayer = 9;

    /// <summary>
    /// Prefabs are assets: made once, outside any scene, and kept across loads.
    /// </summary>
    public static readonly GameObject platform = Prefab("Platform", platformsLayer, new Vector2(2, 0.4f), 0);
    /// <summary>
    /// Each spikes clone carries two 1 by 1 boxes, 3.5 to the left and to the right of its
    /// position, so one clone makes a pair of walls. A platform is a single 2 by 0.4 box.
    /// </summary>
    public static readonly GameObject spikes = Prefab("Spikes", spikesLayer, new Vector2(1, 1), -3.5f, 3.5f);

    /// <summary>
    /// LoadScene only marks the scene as pending. The Frame call is what clears the old scene and
    /// runs Build, so without it the scene would stay empty until the host's next frame.
    /// </summary>
    public static void Load()
    {
        Engine.Register("MainGame", Build);
        SceneManager.LoadScene("MainGame");
        Engine.Frame();
    }

    public static void Build()
    {
        // The player's box bottom is 2.69 - 0.5 = 2.19, which is the top of the ground's 1-high
        // box at 1.69, so the player starts standing on the ground. It is on layer 0, outside both
        // masks.
        GameObject player = Place("Player", new Vector3(0, 2.69f), 0);
        player.AddComponent<Rigidbody2D>().gravityScale = 2;
        AddBox(player, new Vector2(0.8f, 1), 0);
        player.AddComponent<AudioSource>();
        Controls controls = player.AddComponent<Controls>();
        BigOOF bigOOF = player.AddComponent<BigOOF>();
        MenuBehav menu = player.AddComponent<MenuBehav>();

        menu.platformGame = Place("Ground", new Vector3(0, 1.69f), platformsLayer);
        AddBox(menu.platformGame, new Vector2(6, 1), 0);
        menu.spikesSide = Place("SideSpikes", new Vector3(0, 10), spikesLayer);
        // The side walls are two 1 by 20 boxes at x = -3.5 and 3.5 around a centre at y 10, so
        // they span y 0 to 20.
        AddBox(menu.spikesSide, new Vector2(1, 20), -3.5f);
        AddBox(menu.spikesSide, new Vector2(1, 20), 3.5f);
        menu.spikesBottom = Place("BottomSpikes", new Vector3(0, -4), spikesLayer);
        AddBox(menu.spikesBottom, new Vector2(10, 1), 0);
        menu.spikesBottom.AddComponent<BottomSpikesStuff>();

        // The camera sits at z -10, and CameraFollow keeps that depth while it takes the player's
        // x and y.
        GameObject camera = Place("Camera", new Vector3(0, 0, -10), 0);
        camera.AddComponent<Camera>();
        CameraFollowSetup cameraFollowSetup = camera.AddComponent<CameraFollowSetup>();
        // Unity's loader fills private serialized fields; so does this builder.
        Serialize(cameraFollowSetup, "cameraFollow", camera.AddComponent<CameraFollow>());
        Serialize(cameraFollowSetup, "followTransform", player.transform);
        Serialize(cameraFollowSetup, "zoom", 5f);

        menu.icon = Place("Icon", Vector3.zero, 0);
        menu.icon.AddComponent<SpriteRenderer>();
        // Only the intro canvas starts on. The exit dialog and game over canvases start off, so
        // their buttons fail OnScreen and Clickable skips them until the canvas is enabled.
        menu.introStuff = NewCanvas("Intro", true);
        menu.exitUI = NewCanvas("ExitDialog", false);
        bigOOF.gameOverStuff = NewCanvas("GameOver", false);

        // A button given no canvas sits at the root, so it takes clicks whenever it is active and
        // interactable.
        menu.game = NewButton("game", null, menu.OnClickGame);
        menu.shop = NewButton("shop", null, menu.OnClickShop);
        menu.exit = NewButton("exit", null, menu.OnClickExit);
        menu.webPage = NewButton("web", null, menu.OnClickWebPage);
        menu.gameIMG = menu.game.GetComponent<Image>();
        menu.shopIMG = menu.shop.GetComponent<Image>();
        menu.exitIMG = menu.exit.GetComponent<Image>();
        menu.gameLogo = NewUi<Image>("gameLogo", null);
        menu.DIGS = NewUi<Image>("DIGS", menu.introStuff);
        menu.blackBGIntro = NewUi<Image>("blackBGIntro", menu.introStuff);
        menu.platform = platform;
        menu.spikes = spikes;
        // The dialog's yes and no buttons are kept in no field, so they are reached only by name
        // through Clickable.
        NewButton("yes", menu.exitUI, menu.OnClickExitYes);
        NewButton("no", menu.exitUI, menu.OnClickExitNo);

        Canvas gameOver = bigOOF.gameOverStuff;
        bigOOF.spikes = 1 << spikesLayer;
        bigOOF.gameOverUI = gameOver.gameObject;
        bigOOF.gameOverImage = NewUi<Image>("gameOverImage", gameOver);
        bigOOF.blackBG = NewUi<Image>("blackBG", gameOver);
        bigOOF.tryAgain = NewButton("again", gameOver, bigOOF.Restart);
        // Button names repeat: shop appears here and in the menu, and menu appears here and in the
        // shop area. Clickable takes the first on-screen one in creation order, so this menu
        // button wins only while the game over canvas is on. Both buttons of each name call the
        // same handler.
        bigOOF.playMenu = NewButton("menu", gameOver, menu.OnClickMenu).GetComponent<Image>();
        bigOOF.shopMenu = NewButton("shop", gameOver, menu.OnClickShop).GetComponent<Image>();
        bigOOF.heightNow = NewUi<Text>("heightNow", gameOver);
        bigOOF.heightEver = NewUi<Text>("heightEver", gameOver);
        bigOOF.realSpikes = spikes;

        controls.platformsLayerMask = 1 << platformsLayer;
        controls.debugText = NewUi<Text>("debugText", null);
        controls.platform = platform;
        controls.spikes = spikes;

        Upgrades upgrades = Place("Shop", new Vector3(20, 0), 0).AddComponent<Upgrades>();
        upgrades.jumpButton = NewButton("buyjump", null, upgrades.BuyJumpHeight);
        upgrades.spikeButton = NewButton("buyspike", null, upgrades.BuySpikeSpeed);
        NewButton("menu", null, menu.OnClickMenu);
        upgrades.jumpIcon = NewUi<Image>("jumpIcon", null);
        upgrades.spikeIcon = NewUi<Image>("spikeIcon", null);
        // This makes jump1, spike1, jump2 and so on up to spike5, each hidden, and stores each one
        // in the Upgrades field of the same name. A missing field makes Serialize throw.
        for (int level = 1; level <= 5; level++)
        {
            foreach (string track in new[] { "jump", "spike" })
            {
                Image marker = NewUi<Image>(track + level, null);
                marker.gameObject.SetActive(false);
                Serialize(upgrades, track + level, marker);
            }
        }
        // The error texts are only recoloured, so they hold their words from the start, unseen.
        upgrades.jumpError = NewUi<Text>("jumpError", null);
        upgrades.spikeError = NewUi<Text>("spikeError", null);
        foreach (Text error in new[] { upgrades.jumpError, upgrades.spikeError })
        {
            // Each error text reads its object's name, jumpError or spikeError, at alpha 0, so
            // Status leaves it out until the alpha is raised.
            error.text = error.gameObject.name;
            error.color = new Color(1, 1, 1, 0);
        }
        upgrades.jumpPrice = NewUi<Text>("jumpPrice", null);
        upgrades.spikePrice = NewUi<Text>("spikePrice", null);
        upgrades.moneyLabel = NewUi<Text>("moneyLabel", null);
    }

    /// <summary>
    /// The first button of that name that takes a click: interactable, active, its canvas on.
    /// </summary>
    public static Button Clickable(string name)
    {
        // Returns null when no button fits. Click does not check for that, so callers test
        // Clickable first, as Program does.
        return Object.FindObjectsOfType<Button>().FirstOrDefault(button => button.gameObject.name == name && button.interactable && OnScreen(button));
    }

    public static void Click(string name)
    {
        Clickable(name).onClick.Invoke();
        // The extra frame lets Start and Update respond to the click before the scene is read.
        Engine.Frame();
    }

    // Holds the key for the given seconds of game time, at least one frame.
    public static void Hold(KeyCode key, float seconds)
    {
        // Input.Hold counts from the next frame, and Run always runs at least one frame, so
        // Hold(key, 0) gives exactly one frame in which the key is both held and newly down.
        Input.Hold(key);
        Engine.Run(seconds);
        Input.Release(key);
    }

    public static GameObject[] Clones(GameObject prefab)
    {
        // Clones are matched by name, for example Platform(Clone), and only on active objects.
        // Each object has one Transform, so each clone is counted once.
        return Object.FindObjectsOfType<Transform>().Select(transform => transform.gameObject).Where(clone => clone.name == prefab.name + "(Clone)").ToArray();
    }

    /// <summary>
    /// One line: the screen, player and camera, canvases on, texts shown, buttons that take clicks
    /// and clones.
    /// </summary>
    public static string Status()
    {
        // Controls.location indexes this array, so 0 is menu, 1 is game and 2 is shop; any other
        // value throws.
        string[] screens = { "menu", "game", "shop" };
        string canvases = string.Join(" ", Object.FindObjectsOfType<Canvas>().Where(canvas => canvas.enabled).Select(canvas => canvas.gameObject.name));
        string texts = string.Join(", ", Object.FindObjectsOfType<Text>().Where(text => text.color.a > 0 && text.text != "" && OnScreen(text)).Select(text => text.gameObject.name + " \"" + text.text + "\""));
        // A button is listed only if Clickable would pick it by its name, so of two on-screen
        // buttons sharing a name only the first appears.
        string buttons = string.Join(" ", Object.FindObjectsOfType<Button>().Where(button => Clickable(button.gameObject.name) == button).Select(button => button.gameObject.name));
        // The player is the first Controls and the camera the first Camera. If either is missing,
        // indexing [0] throws.
        return "[" + screens[Controls.location] + "] player " + Point(Object.FindObjectsOfType<Controls>()[0].transform)
            + " camera " + Point(Object.FindObjectsOfType<Camera>()[0].transform) + " | canvases: " + canvases + " | texts: " + texts
            + " | buttons: " + buttons + " | clones: Platform " + Clones(platform).Length + ", Spikes " + Clones(spikes).Length;
    }

    private static string Point(Transform transform)
    {
        // The invariant culture gives a dot as the decimal mark whatever the machine's settings,
        // so the start position prints as (0.00, 2.69).
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", transform.position.x, transform.position.y);
    }

    private static bool OnScreen(Component ui)
    {
        // GetComponentInParent checks the object itself first, then each parent, so UI with no
        // canvas above it counts as on screen.
        Canvas canvas = ui.GetComponentInParent<Canvas>();
        return canvas == null || canvas.enabled;
    }

    private static GameObject Prefab(string name, int layer, Vector2 size, params float[] offsetsX)
    {
        GameObject prefab = new GameObject(name) { layer = layer };
        foreach (float offsetX in offsetsX)
        {
            AddBox(prefab, size, offsetX);
        }
        return prefab;
    }

    private static GameObject Place(string name, Vector3 position, int layer)
    {
        GameObject placed = new GameObject(name) { layer = layer };
        placed.transform.position = position;
        return placed;
    }

    private static void AddBox(GameObject owner, Vector2 size, float offsetX)
    {
        BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
        box.size = size;
        // Offsets shift only x, so every box stays centred on its owner's y.
        box.offset = new Vector2(offsetX, 0);
    }

    private static Canvas NewCanvas(string name, bool on)
    {
        Canvas canvas = new GameObject(name).AddComponent<Canvas>();
        canvas.enabled = on;
        return canvas;
    }

    private static T NewUi<T>(string name, Canvas canvas) where T : Component, new()
    {
        GameObject ui = new GameObject(name);
        ui.transform.parent = canvas == null ? null : canvas.transform;
        return ui.AddComponent<T>();
    }

    private static Button NewButton(string name, Canvas canvas, UnityAction onClick)
    {
        Button button = NewUi<Button>(name, canvas);
        button.gameObject.AddComponent<Image>();
        button.onClick.AddListener(onClick);
        return button;
    }

    private static void Serialize(object target, string field, object value)
    {
        // Instance, Public and NonPublic together reach private serialized fields as well as
        // public ones. A wrong name makes GetField return null, and SetValue on that then throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
