// The start: builds the game's one scene, as the engine's scene file would, with blank placeholder
// art: boxes of the right size and no meshes, textures or sounds.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Scene
{
    public const string Name = "Game";

    public const int WaterLayer = 4;
    public const int TreeLayer = 8;
    public const int BrainLayer = 9;
    public const int TrainLayer = 10;
    public const int CarLayer = 11;
    public const int LogLayer = 12;

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static RectTransform Rect(string name, Transform parent)
    {
        RectTransform rect = new GameObject(name).AddComponent<RectTransform>();
        rect.SetParent(parent, false);
        return rect;
    }

    static T Ui<T>(string name, Transform parent, string text = null) where T : Component
    {
        T component = Rect(name, parent).gameObject.AddComponent<T>();
        if (component is Text label)
        {
            label.text = text;
        }
        return component;
    }

    static Animation Animated(string name, Transform parent, string clip)
    {
        Animation animation = Ui<Animation>(name, parent);
        animation.AddClip(clip, 0.5f);
        return animation;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Prefab(GameObject go)
    {
        Engine.Prefab(go);
        return go;
    }

    static GameObject Character(string name)
    {
        GameObject go = Make(name);
        PlayerController player = go.AddComponent<PlayerController>();
        player.audioPlayer = go.AddComponent<AudioSource>();
        player.characterIcon = new Sprite { name = name };
        player.startSounds = new[] { new AudioClip() };
        player.deathSounds = new[] { new AudioClip() };
        player.jumpSound = new AudioClip();
        player.squeezeSize = 0.6f;
        player.scaleSpeed = 3;
        player.moveSpeed = 8;
        player.moveLength = 2;
        player.jumpHeight = 1;
        return Prefab(go);
    }

    /// <summary>
    /// A prop: a trigger box on its layer, with a Rigidbody where it moves.
    /// </summary>
    static SegmentProp Prop(string name, SegmentProp.PropType type, int layer, Vector3 size)
    {
        GameObject go = Make(name);
        go.layer = layer;
        Box(go, new Vector3(0, size.y / 2 - 0.5f, 0), size, true);
        if (type != SegmentProp.PropType.Static)
        {
            go.AddComponent<Rigidbody>().useGravity = false;
        }
        SegmentProp prop = go.AddComponent<SegmentProp>();
        prop.propType = type;
        prop.sFXPlayer = go.AddComponent<AudioSource>();
        prop.sfX = new AudioClip();
        return prop;
    }

    /// <summary>
    /// A segment: 26 wide and 10 long, its top face at y = 0, so the track reaches past the
    /// player's ±8 side limits.
    /// </summary>
    static Segment Segment(string name, Segment.SegmentType type, int layer, float density, params SegmentProp[] props)
    {
        GameObject go = Make(name);
        go.layer = layer;
        MeshRenderer art = go.AddComponent<MeshRenderer>();
        art.localBounds = new Bounds(Vector3.zero, new Vector3(26, 1, 10));
        Box(go, new Vector3(0, -0.5f, 0), new Vector3(26, 1, 10), false);
        Segment segment = go.AddComponent<Segment>();
        segment.segmentType = type;
        segment.mRenderer = art;
        segment.prop = props;
        segment.propsDesnsity = density;
        segment.unwalkableMask = 1 << TreeLayer;
        return segment;
    }

    /// <summary>
    /// The store's catalog, each product under the last part of its ID.
    /// </summary>
    static void Catalog()
    {
        UnityPurchasing.catalog = new Dictionary<string, ProductMetadata>
        {
            ["bride"] = new ProductMetadata("ZombieBride", "The bride, for good.", "$0.99"),
            ["cat"] = new ProductMetadata("ZombieCat", "The cat, for good.", "$0.99"),
            ["gold.50"] = new ProductMetadata("50 Brains", "A pack of 50 brains.", "$0.99"),
            ["gold.100"] = new ProductMetadata("100 Brains", "A pack of 100 brains.", "$1.99")
        };
    }

    public static void Build()
    {
        Screen.width = 640;
        Screen.height = 960;
        Catalog();

        // Prefabs.
        GameObject[] characters = { Character("ZombieClassic"), Character("ZombieBride"), Character("ZombieCat") };

        SegmentProp tree = Prop("Tree", SegmentProp.PropType.Static, TreeLayer, new Vector3(1.6f, 2, 1.6f));
        SegmentProp brain = Prop("Brain", SegmentProp.PropType.Static, BrainLayer, Vector3.one);
        brain.isBrain = true;
        Make("BrainArt", brain.transform).AddComponent<Brain>();
        SegmentProp car = Prop("Car", SegmentProp.PropType.Dynamic, CarLayer, new Vector3(1.6f, 1, 1.6f));
        SegmentProp log = Prop("Log", SegmentProp.PropType.Dynamic, LogLayer, new Vector3(1.8f, 1, 1.6f));
        SegmentProp train = Prop("Train", SegmentProp.PropType.Train, TrainLayer, new Vector3(8, 2, 1.6f));
        train.movementSpeed = 15;

        Segment start = Segment("Start", global::Segment.SegmentType.Start, 0, -1, tree);
        Segment grass = Segment("Grass", global::Segment.SegmentType.Static, 0, 30, tree, brain);
        Segment road = Segment("Road", global::Segment.SegmentType.Dynamic, 0, 70, car);
        Segment river = Segment("River", global::Segment.SegmentType.Dynamic, WaterLayer, 70, log);
        Segment rails = Segment("Railway", global::Segment.SegmentType.Rails, 0, 100, train);
        GameObject sign = Make("WarnSign", rails.transform, 9, 1, 4);
        sign.AddComponent<MeshRenderer>();
        sign.AddComponent<AudioSource>();
        rails.warnSign = sign.AddComponent<WarnSign>();
        rails.warnSign.textures = new[] { new Texture2D(1, 1, TextureFormat.RGB24, false), new Texture2D(1, 1, TextureFormat.RGB24, false) };
        foreach (Component prefab in new Component[] { tree, brain, car, log, train, start, grass, road, river, rails })
        {
            Prefab(prefab.gameObject);
        }

        ParticleSystem waterFX = Prefab(Make("WaterFX")).AddComponent<ParticleSystem>();
        ParticleSystem bloodFX = Prefab(Make("BloodFX")).AddComponent<ParticleSystem>();

        Item itemButton = Ui<Item>("ItemButton", null);
        itemButton.itemImage = Ui<Image>("Icon", itemButton.transform);
        itemButton.currencyImage = Ui<Image>("Currency", itemButton.transform);
        itemButton.buttonName = Ui<Text>("Name", itemButton.transform);
        itemButton.priceText = Ui<Text>("Price", itemButton.transform, "");
        itemButton.valuteText = Ui<Text>("Valute", itemButton.transform, "$");
        Prefab(itemButton.gameObject);

        // Scene objects: the selection camera first, since the managers' Awake asks it.
        Make("CharachterSelectionCamera").AddComponent<CharachterSelectionCamera>().defaultSprite = new Sprite();

        GameObject managers = Make("Game_Manager");
        Game_Manager game = managers.AddComponent<Game_Manager>();
        game.characters = characters;
        game.waterFX = waterFX;
        game.bloodFX = bloodFX;
        game.gameplayMusic = new[] { new AudioClip { name = "Menu" }, new AudioClip { name = "Run" } };
        game.gameplayMusicPlayer = managers.AddComponent<AudioSource>();
        game.effectSoundPlayer = managers.AddComponent<AudioSource>();
        game.waterSplashSound = new AudioClip();
        game.brainPickupSound = new AudioClip();
        game.pause = new Sprite();
        game.play = new Sprite();

        Segment_Controller segments = Make("Segment_Controller").AddComponent<Segment_Controller>();
        segments.startSegment = start;
        segments.segments = new[] { grass, road, river, rails };
        segments.segmentsCount = 8;
        segments.offsetDestroy = 2;

        Camera_Controller rig = Make("CameraRig").AddComponent<Camera_Controller>();
        rig.movementSpeed = 1;
        rig.endDistance = 4;
        rig.catchDistance = 6;
        rig.cameraT = Make("Main Camera", rig.transform, 0, 10, -6).AddComponent<Camera>();
        rig.cameraT.transform.localEulerAngles = new Vector3(55, 0, 0);

        game.eagle = Make("Eagle", null, 0, 6, -20);
        game.eagle.AddComponent<MeshRenderer>().localBounds = new Bounds(Vector3.zero, new Vector3(2, 1, 2));
        game.highScoreMesh = Make("BestScoreSign", null, 0, 0, 1).AddComponent<TextMesh>();

        // The interface.
        Transform canvas = Rect("Canvas", null);
        game.scoreTest = Ui<Text>("Score", canvas, "0000");
        game.scoreCounter = game.scoreTest.gameObject.AddComponent<Animation>();
        game.scoreCounter.AddClip("ScoreCounter_Animation", 0.5f);
        game.brainText = Ui<Text>("Brains", canvas, "0000");
        game.brainText.transform.localPosition = new Vector3(580, 920, 0);
        game.brainCounter = game.brainText.gameObject.AddComponent<Animation>();
        game.brainCounter.AddClip("BrainsCounter_Animation", 0.5f);
        game.shopButton = Animated("ShopButton", canvas, "ShopIcon_Animation");
        game.pauseButton = Ui<Image>("PauseButton", canvas);

        game.gameOverScreen = Animated("GameOverScreen", canvas, "GameOver_Animation");
        game.ScoreGO = Ui<Text>("Score", game.gameOverScreen.transform);
        game.BestScoreGO = Ui<Text>("BestScore", game.gameOverScreen.transform);
        game.UnityADObj = Make("AdButton", game.gameOverScreen.transform);
        game.UnityADObj.SetActive(false);
        game.gameOverScreen.gameObject.SetActive(false);

        game.pauseWindow = Animated("PauseWindow", canvas, "GameOver_Animation");
        game.pauseTimerText = Ui<Text>("Timer", game.pauseWindow.transform);
        game.pauseWindow.gameObject.SetActive(false);
        game.shareWindow = Make("ShareWindow", canvas);
        game.shareWindowText = Ui<Text>("Text", game.shareWindow.transform, "Share your score!");
        game.shareWindow.SetActive(false);

        Tutorial_Manager tutorial = Make("Tutorial_Manager").AddComponent<Tutorial_Manager>();
        tutorial.TutorialScreen = Make("TutorialScreen", canvas);
        tutorial.swipeIcons = new[] { Rect("TapIcon", tutorial.TutorialScreen.transform) };
        tutorial.gameTitle = Make("GameTitle", canvas).transform;

        Shop_Manager shop = Make("Shop_Manager").AddComponent<Shop_Manager>();
        shop.itemButton = itemButton.gameObject;
        shop.storeWindow = Make("Store", canvas);
        shop.itemsListingWindow = Make("Items", shop.storeWindow.transform);
        shop.charactersListingWindow = Make("Characters", shop.storeWindow.transform);
        shop.standardBrainsCount = Ui<Text>("StandardBrains", shop.storeWindow.transform, "0000");
        shop.goldBrainsCount = Ui<Text>("GoldBrains", shop.storeWindow.transform, "0000");
        Ui<ShopMouse>("ShopMouse", shop.storeWindow.transform).moveSpeed = 40;
        shop.storeWindow.SetActive(false);
        shop.notificationText = Ui<NotificationText>("Notification", canvas);
        shop.notificationText.gameObject.AddComponent<Text>();

        PrisonLight light = Ui<PrisonLight>("PrisonLight", canvas);
        light.lightImage = light.gameObject.AddComponent<Image>();
        light.idleColor = new Color(1, 0.8f, 0.4f);
        light.alarmColor = Color.red;

        Make("Items_Manager").AddComponent<Items_Manager>();
        Make("Ads_Manager").AddComponent<Ads_Manager>();
        Make("Ads_Counter").AddComponent<Ads_Counter>();
        Make("SoomlaChecker").AddComponent<SoomlaChecker>();
    }
}
