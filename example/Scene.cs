// The Epic or LAB scene as its objects and inspector values, the way Unity would load them from the
// scene file: built while inactive, then activated. Tap turns a typed command into the call of the
// button that it names.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Scene
{
    /// <summary>
    /// The Epic and LAB scripts are different types, so both are dynamic. Each member use on them,
    /// field assignments in Build included, is bound at run time, so a name the chosen type lacks
    /// fails only when that line runs.
    /// </summary>
    public dynamic select, game;
    public AdMob adMob;
    public RewardedVideoController rewards;
    public GyroChecker gyroChecker;
    public GameObject camera;
    /// <summary>
    /// Build fills both arrays so that items[i], a select entry, and prefabs[i], made by
    /// Firework(i), share an index.
    /// </summary>
    public GameObject[] items = new GameObject[5], prefabs = new GameObject[5];
    public TimeBasedItem free, video;

    GameObject root;
    List<UILabel> labels = new List<UILabel>();
    /// <summary>
    /// Names repeat: each of the three dialogs adds a yes and a no button, and Tap picks the first
    /// button of a name that is on screen.
    /// </summary>
    List<(string command, GameObject button, Action tap)> buttons = new List<(string, GameObject, Action)>();

    // inspector, if given, sets inspector values before the scene is activated.
    public static Scene Load(string name, Action<Scene> inspector = null)
    {
        // Destroys every parentless object, such as the last scene's root and any clones. Their
        // components leave Engine's list and get no more frames.
        Engine.Reset();
        TextWriter output = Console.Out;
        // Keeps the off lines printed while building, and any output of the inspector, off the
        // console. Activation comes after the restore, so its lines are printed.
        Console.SetOut(TextWriter.Null);
        Scene scene = new Scene();
        scene.Build(name);
        // Runs before any Awake or OnEnable, so what it sets is what the scripts first see, like
        // values saved in a scene.
        if (inspector != null) inspector(scene);
        Console.SetOut(output);
        scene.root.SetActive(true);
        // Activation gave each script on an active object Awake, and the enabled ones OnEnable.
        // This zero-length frame gives the live ones Start and a first Update before Load returns.
        Engine.Frame(0f);
        return scene;
    }

    void Build(string name)
    {
        bool lab = name == "LAB";
        root = new GameObject(name);
        root.SetActive(false);
        adMob = Make("AdMob", root).AddComponent<AdMob>();
        adMob.useRewardBasedVideo = true;
        AudioClip fuse = new AudioClip { name = "fuse" }, boom = new AudioClip { name = "boom" };
        Make("SoundPlayer", root).AddComponent<SoundPlayer>().clips.AddRange(new[] { fuse, boom });
        rewards = Make("RewardedVideoController", root).AddComponent<RewardedVideoController>();
        gyroChecker = Make("GyroChecker", root).AddComponent<GyroChecker>();
        GameObject scripts = Make("Scripts", root);
        select = lab ? scripts.AddComponent<LABSelect>() : (dynamic)scripts.AddComponent<EpicSelect>();
        game = lab ? scripts.AddComponent<LABGame>() : (dynamic)scripts.AddComponent<EpicGame>();

        // The 3D scene; the ground lies within 10 units ahead of the camera, on the masked layer 8.
        GameObject scene3D = Make("Scene3D", root, false);
        game.scene3D = scene3D;
        GameObject player = Make("Player", scene3D);
        game.player = player;
        camera = Make("MainCamera", player);
        // The camera sits 2 units up, pitched 30 degrees down. Its forward, (0, -0.5, 0.87), meets
        // the ground's top, y = 0, after 4 units, 3.46 ahead, which is where the tests expect a
        // first fire to land.
        camera.transform.localPosition = new Vector3(0, 2, 0);
        camera.transform.rotation = Quaternion.Euler(30, 0, 0);
        camera.AddComponent<Camera>();
        gyroChecker.gyroScript = camera.AddComponent<GyroController>();
        gyroChecker.gyroScript.enabled = false;
        gyroChecker.touchScript = camera.AddComponent<TouchPad>();
        gyroChecker.touchScript.enabled = false;
        GameObject ground = Make("Ground", scene3D);
        ground.layer = 8;
        ground.transform.localPosition = new Vector3(0, -0.5f, 0);
        // A centre of -0.5 and a height of 1 put the top face at y = 0; 40 by 40 spans 20 units
        // each way.
        ground.AddComponent<Collider>().size = new Vector3(40, 1, 40);
        game._layerMask = (LayerMask)(1 << 8);
        // Under an inactive holder the prefabs' scripts never wake. Instantiate's copies have no
        // parent, so they are active.
        GameObject holder = Make("Prefabs", root, false);
        for (int i = 0; i < prefabs.Length; i++) prefabs[i] = Firework(i, holder, fuse, boom);
        game.gameItemPrefabs = prefabs;

        // The select screen: item 0 is free, the others are locked, both lock types among them.
        GameObject ui = Make("UI", root);
        GameObject selectContainer = Make("SelectContainer", ui);
        for (int i = 0; i < items.Length; i++)
        {
            items[i] = Make("Item" + i, selectContainer, false);
            if (i == 0) continue;
            LockItem lockItem = items[i].AddComponent<LockItem>();
            // Items 1 and 3 get Shop locks, 2 and 4 Simple ones, and only item 4 the global lock.
            // lockItems holds items 1 to 4, so lockItems[0] is item 1.
            lockItem.typeLock = i % 2 == 1 ? TypeOfLock.Shop : TypeOfLock.Simple;
            lockItem.useGlobalLock = i == 4;
            rewards.lockItems.Add(lockItem);
        }
        select.selectItems = items;
        select.selectContainer = selectContainer;
        Button("left", selectContainer, () => select.SwitchLeft());
        Button("right", selectContainer, () => select.SwitchRight());
        Button("controls", selectContainer, () => select.ShowSelectControls());
        GameObject controlContainer = Make("ControlContainer", ui), gameContainer = Make("GameContainer", ui);
        select.controlContainer = controlContainer;
        gyroChecker.gyroObject = Button("gyro", controlContainer, gyroChecker.SelectGyro);
        gyroChecker.gyroLabel = Make("GyroLabel", controlContainer, false);
        Button("touch", controlContainer, gyroChecker.SelectTouch);
        Button("play", controlContainer, () => select.Load());
        select.gameContainer = gameContainer;
        Button("back", gameContainer, () => select.ShowSelect());
        Button("fire", gameContainer, () => game.SpawnFirework());
        GameObject joyStick = Make("JoyStick", ui);
        select.JoyStick = joyStick;
        Button("joystick-off", joyStick, () => select.JoyStickOff());

        // What RewardedVideoController drives, with its inspector defaults.
        rewards.autogenerateShopPrices = true;
        rewards.currencyLabel = Label("currency", ui);
        // The label is inside an inactive object, so Labels leaves it out until Multiplier is
        // shown.
        rewards.multiplierLabel = Label("multiplier", Make("Multiplier", ui, false));
        rewards.simpleLockUI = Make("SimpleLockUI", ui, false);
        Button("unlock", rewards.simpleLockUI, rewards.ShowSimpleLockDialog);
        rewards.simpleLockDialogUI = Dialog("SimpleLockDialog", ui, rewards.SimpleLockDialogYes, rewards.CloseSimpleLockDialog);
        rewards.shopLockUI = Make("ShopLockUI", ui, false);
        rewards.currentLockItemPriceLabel = Label("price", rewards.shopLockUI);
        Button("buy", rewards.shopLockUI, rewards.ShowShopLockDialog);
        rewards.shopLockDialogUI = Dialog("ShopLockDialog", ui, rewards.ShopLockDialogYes, rewards.CloseShopLockDialog);
        rewards.buyPriceLabel = Label("buy", rewards.shopLockDialogUI);
        rewards.rewardDialogUI = Dialog("RewardDialog", ui, rewards.RewardDialogYes, rewards.CloseRewardDialog);
        rewards.rewardAmountLabel = Label("reward", rewards.rewardDialogUI);
        rewards.successSound = new AudioClip { name = "success" };
        rewards.denySound = new AudioClip { name = "deny" };
        free = Reward("free", TypeOfReward.Free, 300, ui);
        video = Reward("video", TypeOfReward.Video, 600, ui);
    }

    // A Fuse3D with body, wick, sparks and effect; the wick's tween and the effect's particles.
    static GameObject Firework(int index, GameObject holder, AudioClip fuse, AudioClip boom)
    {
        GameObject prefab = Make("Firework" + index, holder);
        Fuse3D fuse3D = prefab.AddComponent<Fuse3D>();
        // Prefabs 0 and 3 are Firework, 1 and 4 FireworkOff, and 2 Petard.
        fuse3D.type = (PetardType)(index % 3);
        fuse3D.fuseSound = fuse;
        fuse3D.effectSound = boom;
        fuse3D.bodyObject = Make("Body", prefab);
        fuse3D.wickObject = Make("Wick", prefab);
        fuse3D.sparksObject = Make("Sparks", prefab, false);
        fuse3D.effectObject = Make("Effect", prefab, false);
        TweenPosition tween = fuse3D.wickObject.AddComponent<TweenPosition>();
        tween.from = new Vector3(0, 1, 0);
        // The wick slides from (0, 1, 0) to the default to, the origin. duration copies timer's
        // value now, so a later change to timer misses the tween.
        tween.duration = fuse3D.timer;
        fuse3D.effectObject.AddComponent<ParticleSystem>().startLifetime = 1.5f;
        fuse3D.effectObject.AddComponent<LevelResetter>().resetTime = 2;
        return prefab;
    }

    /// <summary>
    /// A new object is already active, so only active = false changes anything, and that prints an
    /// off line.
    /// </summary>
    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    // An NGUI button: an object with a collider, tapped by its command.
    GameObject Button(string command, GameObject parent, Action tap)
    {
        GameObject button = Make(command, parent);
        // Tap reads the collider's enabled flag, so every button needs one.
        button.AddComponent<Collider>();
        buttons.Add((command, button, tap));
        return button;
    }

    GameObject Dialog(string name, GameObject parent, Action yes, Action no)
    {
        GameObject dialog = Make(name, parent, false);
        Button("yes", dialog, yes);
        Button("no", dialog, no);
        return dialog;
    }

    UILabel Label(string name, GameObject parent)
    {
        UILabel label = Make(name, parent).AddComponent<UILabel>();
        labels.Add(label);
        return label;
    }

    TimeBasedItem Reward(string command, TypeOfReward type, float wait, GameObject parent)
    {
        // item is declared first so the lambda can capture it; the lambda runs only on a tap,
        // after the assignment.
        TimeBasedItem item = null;
        item = Button(command, parent, () => item.OnClick()).AddComponent<TimeBasedItem>();
        item.rewardType = type;
        item.waitTime = wait;
        item.timerLabel = Label(command + " in", item.gameObject);
        return item;
    }

    // One command, as the player taps it; returns what is said besides, or null.
    public string Tap(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        float number = 0f;
        // numbers holds the parsed words after the command, up to the first that is not an
        // invariant float. TryParse writes number and Select reads it for the same word, since
        // LINQ pulls one word through both steps at a time. "look 0 10" gives [0, 10]; "look 0 x
        // 5" gives [0].
        float[] numbers = words.Skip(1).TakeWhile(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
            .Select(w => number).ToArray();
        var named = buttons.Where(b => b.command == words[0]).ToList();
        // If no button of that name is active with an enabled collider, shown is the default tuple
        // and its button is null.
        var shown = named.FirstOrDefault(b => b.button.activeInHierarchy && b.button.GetComponent<Collider>().enabled);
        // "look 0 30" sets Euler(30, 0, 0), 30 degrees down, replacing any earlier turn.
        if (words[0] == "look" && numbers.Length == 2)
            camera.transform.rotation = Quaternion.Euler(numbers[1], numbers[0], 0);
        else if (words[0] == "wait" && numbers.Length == 1)
            for (int i = (int)Math.Round(numbers[0] * 10); i > 0; i--) Engine.Frame(0.1f);
        else if (named.Count == 0)
            return "unknown command: " + line;
        else if (shown.button == null || (words[0] == "play" && (rewards.simpleLockUI.activeSelf || rewards.shopLockUI.activeSelf)))
            return words[0] + " is not on screen";
        else
            shown.tap();
        // Lets scripts enabled by the command run Start and Update before the labels are read;
        // refused and unknown commands return before this.
        Engine.Frame(0f);
        return null;
    }

    public string Labels()
    {
        return string.Join(" | ", labels.Where(l => l.gameObject.activeInHierarchy).Select(l => l.gameObject.name + " " + l.text));
    }
}
