/*
 * Builds the game's half of the scene in code. BuildGame first makes the shared bounce material
 * and the camera. It then makes an inactive "Prefabs" holder whose children are the pool
 * originals, and hands them to one pool-manager object per manager type under "Gameplay". Last, it
 * makes one object per controller under "Game", each given its inspector values. String hashes tie
 * these parts together: every pool name appears exactly once in the level data, and some also
 * appear in the puck weights or as the edge or background hash. BuildGameUi adds game nodes to a
 * canvas whose main menu already exists.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The game's part of the scene: the camera, the singletons with their inspector values, the pools
/// with their prefabs and the clips' animation events, and the game's own UI nodes (the HUD, the
/// first tutorial, the mode buttons, the puck bar). Initializator is made last, so it starts last.
/// </summary>
public static partial class Scene
{
    /// <summary>The scores a puck can have; each has its sprite and colour.</summary>
    static readonly int[] sScores = { 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024, 2048, 4096 };

    /// <summary>
    /// Assigned at the start of BuildGame, before any prefab is built. PuckPrefab and ZeroPrefab
    /// put this one instance on their colliders, and PucksPerkController gets it as BounceMaterial.
    /// A change to its bounciness therefore reaches all of them at once.
    /// </summary>
    static PhysicsMaterial2D sBounce;

    static partial void BuildGameUi(GameObject canvas)
    {
        // Transform.Find looks among the canvas's children, so "Menu.Main" must already be there,
        // as BuildMenus makes it. If it is absent, Find gives null and reading gameObject throws.
        GameObject main = canvas.transform.Find("Menu.Main").gameObject;
        // Gives the main menu five more buttons, named "Button.Mode.Normal" through
        // "Button.Mode.TimeGenerating".
        foreach (string mode in new[] { "Normal", "Timer", "Blitz", "LimitMove", "TimeGenerating" })
            Button(main, "Button.Mode." + mode);

        GameObject hud = Menu(canvas, "Menu.Hud");
        Text(hud, "Text.Score");
        Text(hud, "Text.BestScore");
        Text(hud, "Text.Debug");
        Text(Menu(hud, "Panel.Crown"), "Text.Crowns");
        Text(Menu(hud, "Panel.Praise"), "Text.Praise");

        GameObject tutorial = Menu(canvas, "Dialog.FirstTutorial");
        Button(tutorial, "Button.Tutorial.Play");

        // The puck bar: three circles of four states each, and the pucks-left label.
        GameObject bar = Node(canvas, "Bar", typeof(BarController));
        var barController = bar.GetComponent<BarController>();
        // Curve(1, 1.2, 1) puts keys at 0, 0.5 and 1 second, so the label swells to 120% at half a
        // second and is back to normal size at one.
        barController.AnimatePuxLeft = Curve(1f, 1.2f, 1f);
        // Makes the children Bar.Circle0, Bar.Circle1 and Bar.Circle2, each with its own Bar
        // component and curves.
        for (int i = 0; i < 3; i++)
        {
            var circle = Node(bar, "Bar.Circle" + i, typeof(Image), typeof(Bar)).GetComponent<Bar>();
            // An empty circle is white at 30% opacity.
            circle.EmptyColor = new Color(1, 1, 1, 0.3f);
            // Four colours, one per state: white, yellow, orange and red.
            circle.StateColors = new[] { Color.white, new Color(1, 1, 0, 1), new Color(1, 0.5f, 0, 1), new Color(1, 0, 0, 1) };
            circle.Anim = Curve(1f, 1.3f, 1f);
            circle.AnimAlmostFull = Curve(1f, 1.1f, 1f);
            circle.AnimFull = Curve(1f, 1.2f, 1f);
            circle.AnimFullForPuxLeft = Curve(1f, 1.2f, 1f);
        }
        Text(Node(bar, "PuxLeft", typeof(Image), typeof(PuxLeftController)), "Text.PuxLeft");

        GameObject runAnimators = Node(canvas, "RunAnimators", typeof(RunAnimators));
        var run = runAnimators.GetComponent<RunAnimators>();
        // An empty array, not null: the component starts with no animators to run.
        run.Animators = new Animator[0];
        // The three canvas groups are children of RunAnimators, each a node with only a
        // CanvasGroup.
        run.GroupButtons = Node(runAnimators, "GroupButtons", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        run.BorderGameplay = Node(runAnimators, "BorderGameplay", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        run.ShadowGameplay = Node(runAnimators, "ShadowGameplay", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
    }

    static partial void BuildGame()
    {
        // Must be set before the prefab builders below read it. A bounciness of 0.8 is below 1, so
        // contacts using this material alone do not return full speed.
        sBounce = new PhysicsMaterial2D { bounciness = 0.8f };

        GameObject camera = Root("Main Camera");
        camera.tag = "MainCamera";
        // Placed at z -50 so the play plane at z 0 is in front of it. With an orthographic size of
        // 10 the view is 20 units tall, from y -10 to y 10.
        camera.transform.position = new Vector3(0, 0, -50);
        var cam = camera.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 10f;
        var cameraController = camera.AddComponent<MainCameraController>();
        cameraController.GameplayCamera = cam;
        // Four values give keys at 0, 1/3, 2/3 and 1 second: the offset rises to 0.3, swings to
        // -0.3 and settles at 0.
        cameraController.animCamera = Curve(0f, 0.3f, -0.3f, 0f);

        // The pools' originals, as assets are: never active in the scene.
        var prefabs = new GameObject("Prefabs");
        // Because the holder is inactive, every prefab under it is inactive in the hierarchy.
        // Their components' Awake therefore does not run while they are built here.
        prefabs.SetActive(false);

        GameObject gameplay = Root("Gameplay");
        // Each Pools call makes one object named after the manager type under Gameplay and sets
        // its Pools array directly.
        Pools<PoolManagerEdge>(gameplay, Pool("Edge", EdgePrefab(prefabs)));
        Pools<PoolManagerBackground>(gameplay, Pool("Background", Prefab(prefabs, "Background", typeof(BackgroundGeneric))));
        // These nine hashes are the names the generator's PucksData weights below refer to, apart
        // from UndoDummyPuck.
        Pools<PoolManagerPuck>(gameplay,
            Pool("X4", MultiplyPrefab(prefabs, "X4", 4)),
            Pool("X3", MultiplyPrefab(prefabs, "X3", 3)),
            Pool("X2", MultiplyPrefab(prefabs, "X2", 2)),
            Pool("Puck2", PuckPrefab(prefabs, "Puck2", 2)),
            Pool("Puck4", PuckPrefab(prefabs, "Puck4", 4)),
            Pool("Coin", CoinPrefab(prefabs)),
            Pool("Zero", ZeroPrefab(prefabs)),
            Pool("Rock", RockPrefab(prefabs)),
            Pool("UndoDummyPuck", UndoDummyPrefab(prefabs)));
        // The collision effect's original carries a Part and a ParticleSystem but no sprite.
        Pools<PoolManagerPart>(gameplay, Pool("CollisionEdge", Prefab(prefabs, "CollisionEdge", typeof(Part), typeof(ParticleSystem))));
        Pools<PoolManagerCombo>(gameplay, Pool("Combo", ComboPrefab(prefabs)));
        Pools<PoolManagerCrown>(gameplay, Pool("Crown", CrownPrefab(prefabs)));

        GameObject game = Root("Game");
        Single<GUIWrapper>(game);
        var gui = Single<GUIController>(game);
        // The four phrases are in rising order of PercentOfScore: 30, 60, 90, 100.
        gui.AllPhrases = new[]
        {
            new PhrasesForLoose { PercentOfScore = 30, Phrase = "TRY AGAIN!" },
            new PhrasesForLoose { PercentOfScore = 60, Phrase = "NOT BAD!" },
            new PhrasesForLoose { PercentOfScore = 90, Phrase = "GOOD!" },
            new PhrasesForLoose { PercentOfScore = 100, Phrase = "SO CLOSE!" }
        };
        // Timer gets a reference to the Gameplay root that holds the pool managers.
        Single<Timer>(game).Gameplay = gameplay;
        // The types are only known as Type values here, so Obj builds each one by name instead of
        // the generic Single. Each pause controller gets its own object, named, for example,
        // "PucksPauseController".
        foreach (Type pause in new[] { typeof(PucksPauseController), typeof(OtherPauseController), typeof(WithoutIgnoringPauseController),
            typeof(SavePauseController), typeof(GeneratorPauseController), typeof(EdgePauseController) })
            Obj(game, pause.Name, pause);

        var level = Single<LevelGenerator>(game);
        // Every one of the fourteen pool hashes appears once here. UndoDummyPuck is the only one
        // with a pool size of 0.
        level.LevelsGenerationData = new LevelGenerationData
        {
            Objects = new[]
            {
                // Hash, first board from CountMin to CountMax, pool size
                Level("Puck2", 3, 4, 16), Level("Puck4", 2, 3, 12), Level("Coin", 0, 1, 2), Level("Zero", 0, 0, 1),
                Level("Rock", 0, 1, 2), Level("X2", 0, 0, 1), Level("X3", 0, 0, 1), Level("X4", 0, 0, 1), Level("UndoDummyPuck", 0, 0, 0),
                Level("Edge", 0, 0, 4), Level("Background", 0, 0, 1), Level("CollisionEdge", 0, 0, 4), Level("Combo", 0, 0, 4), Level("Crown", 0, 0, 1)
            }
        };
        Single<PoolsInit>(game);
        Single<EnvironmentGenerator>(game);
        Single<FieldGenerator>(game);
        var edges = Single<EdgeGenerator>(game);
        // Must equal the name of the edge pool built above.
        edges.HashEdge = "Edge";
        // A single XPlus entry, for camera aspect 0.6.
        edges.XPlus = new[] { new CameraThickness { CameraAspect = 0.6f, XPlus = 1f } };
        // Edge thickness is 4% along x and 6% along y.
        edges.ThicknessInPercentX = 4f;
        edges.ThicknessInPercentY = 6f;
        Single<UndoTimeMovingController>(game);
        // The extra type puts a SpriteRenderer on the same "EdgeSpriteController" object. Shadow
        // is a second SpriteRenderer on a child.
        var edgeSprite = Single<EdgeSpriteController>(game, typeof(SpriteRenderer));
        edgeSprite.Shadow = Obj(edgeSprite.gameObject, "Shadow", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // A single aspect entry, for aspect 0.7, whose Border covers the whole unit rectangle.
        edgeSprite.CameraAspects = new[] { new MainCameraAspect { CameraAspect = 0.7f, Border = new Rect(0, 0, 1, 1) } };
        // Must equal the name of the background pool.
        Single<BackgroundGenerator>(game).BackgroundHash = "Background";
        var background = Single<BackgroundGame>(game);
        background.center = Obj(background.gameObject, "Center").transform;
        background.bot = Obj(background.gameObject, "Bot").transform;
        // Sets a world position, not a local one. With the camera at y 0 and half-height 10, y -9
        // lies one unit above the bottom of the view.
        background.bot.position = new Vector3(0, -9, 0);

        Single<InputController>(game);
        var pucks = Single<PuckController>(game);
        pucks.GameMode = GameMode.NormalMode;
        // Force runs from MinForse 1 to MaxForse 7.
        pucks.MinForse = 1f;
        pucks.MaxForse = 7f;
        pucks.MaxCountOfPucks = 12;
        // One entry per score, in sScores order. The sprite comes from Resources at "Sprites/Puck"
        // plus the score, and Resources.Load gives null if no such sprite exists. Red stays 1
        // while green falls by i/12 and blue rises by i/12: score 2 (i = 0) is (1, 1, 0), and
        // score 4096 (i = 11) is (1, 1/12, 11/12).
        pucks.MSprite = sScores.Select((score, i) => new StepSprite
        {
            score = score,
            sprite = Resources.Load<Sprite>("Sprites/Puck" + score),
            color = new Color(1f, 1f - i / 12f, i / 12f, 1f)
        }).ToArray();
        var perks = Single<PucksPerkController>(game);
        perks.BounceMaterial = sBounce;
        // A separate material with bounciness 1, not shared with any prefab.
        perks.SuperBounceMaterial = new PhysicsMaterial2D { bounciness = 1f };
        var generator = Single<GamePlayObjectsGenerator>(game);
        // Each hash must match a pool of PoolManagerPuck. Among the regular pieces, Puck4's weight
        // of 30 is half of Puck2's 60.
        generator.FreeDistance = 2.6f;
        generator.PucksData = new[]
        {
            // The three x-bonus pieces first (ResetProbabalityOfXBonus), then the weights of the rest.
            Weight("X4", 1), Weight("X3", 2), Weight("X2", 3),
            Weight("Puck2", 60), Weight("Puck4", 30), Weight("Coin", 4), Weight("Zero", 2), Weight("Rock", 2)
        };
        Single<ScoreController>(game);
        Single<CrownCoinsController>(game);
        Single<StatsController>(game);
        var audio = Single<AudioController>(game);
        // Each hash doubles as the clip name under "Sounds/". A clip that is absent loads as null.
        // Every entry has a volume of 1.
        audio.Audios = new[] { "Money", "Appearence", "FinalMerge", "OnPress", "Clash", "Release", "EdgeColl", "Cash", "Kombo" }
            .Select(hash => new AudioGeneric { Hash = hash, Clip = Resources.Load<AudioClip>("Sounds/" + hash), Volume = 1f }).ToArray();
        Single<MusicController>(game);
        var analytics = Single<AnaliticsController>(game);
        // The three analyzers are added to the AnaliticsController's own object, and each is
        // assigned directly to its field.
        analytics.PhantomPuxAnalyzer = analytics.gameObject.AddComponent<PhantomPuxAnalyzerController>();
        analytics.CrownAnalyzer = analytics.gameObject.AddComponent<CrownAnalyzerController>();
        analytics.UndoTimeAnalyzer = analytics.gameObject.AddComponent<UndoTimeDelayAnalyzer>();
        Single<AchievementsController>(game);
        // Three distinct DataSaver instances, not one instance shared three times.
        Single<Save2Controller>(game).Data_Saver = new[] { new DataSaver(), new DataSaver(), new DataSaver() };
    }

    /// <summary>
    /// Depends on the "Game" root that BuildGame makes.
    /// </summary>
    static partial void BuildStart() => Single<Initializator>(Find("Game"));

    #region Objects and prefabs

    /// <summary>A plain object of the game (no RectTransform).</summary>
    static GameObject Obj(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        // With worldPositionStays set to false, the child keeps its local origin and takes its
        // parent's placement, whatever world position the parent has.
        go.transform.SetParent(parent.transform, false);
        // Components are added in the given order. Callers rely on this, for example for which
        // collider comes first.
        foreach (Type type in components)
            go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// The object is named after T, and T is added before the extra types. For example,
    /// Single&lt;EdgeSpriteController&gt;(game, typeof(SpriteRenderer)) makes
    /// "EdgeSpriteController" carrying both components and returns the controller.
    /// </summary>
    static T Single<T>(GameObject parent, params Type[] more) where T : Component =>
        Obj(parent, typeof(T).Name, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();

    /// <summary>A pool original: inactive, so clones start inactive until the pool hands them out.</summary>
    static GameObject Prefab(GameObject holder, string name, params Type[] components)
    {
        // All components are added while the object is still active in itself, then it is switched
        // off.
        GameObject go = Obj(holder, name, components);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The Pools array is set in one step, in the argument order given.
    /// </summary>
    static void Pools<T>(GameObject gameplay, params Pool[] pools) where T : PoolManager =>
        Obj(gameplay, typeof(T).Name, typeof(T)).GetComponent<T>().Pools = pools;

    /// <summary>
    /// Every pool has exactly one prefab.
    /// </summary>
    static Pool Pool(string hash, GameObject prefab) => new Pool { Hash = hash, Prefabs = new[] { prefab } };

    static LevelObjectsData Level(string hash, int min, int max, int pool) =>
        new LevelObjectsData { Hash = hash, CountMin = min, CountMax = max, CountPool = pool };

    static PuckData Weight(string hash, float probability) => new PuckData { Hash = hash, Probability = probability };

    /// <summary>A curve through the values at even steps of a second.</summary>
    static AnimationCurve Curve(params float[] values) =>
        new AnimationCurve(values.Select((v, i) => new Keyframe(i / (float)(values.Length - 1), v)).ToArray());

    /// <summary>
    /// The strings are read as flat triples, so events.Length must be a multiple of 3 or the
    /// indexing throws. Each delay is parsed with the invariant culture, so "0.4" means 0.4
    /// whatever the device locale is.
    /// </summary>
    static Animator AnimatorWith(GameObject go, params string[] events)
    {
        var animator = go.AddComponent<Animator>();
        // trigger, delay, method: the event at the end of the trigger's clip
        for (int i = 0; i < events.Length; i += 3)
            AnimationEvents.Register(animator, events[i], float.Parse(events[i + 1], System.Globalization.CultureInfo.InvariantCulture), events[i + 2]);
        return animator;
    }

    static SpriteRenderer SpriteChild(GameObject parent, string name) => Obj(parent, name, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();

    /// <summary>
    /// A puck: a solid circle that bounces (the first collider, the one the code switches) and a
    /// slightly larger trigger circle through which same-score pucks merge and pieces are taken.
    /// </summary>
    static GameObject PuckPrefab(GameObject holder, string name, int startScore)
    {
        GameObject go = Prefab(holder, name);
        var puck = go.AddComponent<PuckGeneric>();
        puck.StartScore = startScore;
        // Gravity is off and drag is 1.5, so a pushed puck slides and slows to a stop on the flat
        // board.
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.drag = 1.5f;
        var solid = go.AddComponent<CircleCollider2D>();
        // The solid circle has radius 1.1 and the trigger circle 1.2. The trigger therefore
        // reaches 0.1 units beyond the solid body and overlaps before the bodies touch.
        solid.radius = 1.1f;
        solid.sharedMaterial = sBounce;
        var trigger = go.AddComponent<CircleCollider2D>();
        trigger.radius = 1.2f;
        trigger.isTrigger = true;
        // The "Destroy" trigger calls Diactivate 0.4 seconds into its clip.
        Animator animator = AnimatorWith(go, "Destroy", "0.4", "Diactivate");
        go.AddComponent<PuxMergeAnimatorController>();
        var shaker = go.AddComponent<PuxShaker>();

        puck.MySprite = SpriteChild(go, "Sprite");
        // The shaker works on the same Animator and the same sprite as the puck.
        shaker.Anim = animator;
        shaker.Sprite = puck.MySprite;
        puck.CircleSprite = SpriteChild(go, "Circle");
        // The circle starts hidden, and Circle refers to its object.
        puck.CircleSprite.enabled = false;
        puck.Circle = puck.CircleSprite.gameObject;
        puck.AnimationCircle = Curve(1f, 1.2f, 1f);
        puck.AnimationXPux = Curve(1f, 1.3f, 1f);
        puck.Shining = Obj(go, "Shining");
        puck.Crown = Obj(go, "Crown");
        puck.Trail = Obj(go, "Trail", typeof(TrailController)).GetComponent<TrailController>();
        puck.Trail.Tail = Obj(puck.Trail.gameObject, "Tail", typeof(ParticleSystem));
        puck.TextOnCrown = Obj(go, "TextOnCrown", typeof(TextMesh), typeof(MeshRenderer)).GetComponent<TextMesh>();
        // The arrow's sprite starts disabled.
        Obj(go, "Arrow", typeof(ArrowController), typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().enabled = false;
        return go;
    }

    static GameObject CoinPrefab(GameObject holder)
    {
        GameObject go = Prefab(holder, "Coin");
        // A coin is worth 5 coins.
        go.AddComponent<ItemGeneric>().CoinsCount = 5;
        // The collider is solid and has no Rigidbody2D, so the coin is a static body.
        go.AddComponent<CircleCollider2D>().radius = 0.6f;
        // Both the "Merge" and "Destroy" clips end in ItemDiactivate after 0.3 seconds.
        AnimatorWith(go, "Merge", "0.3", "ItemDiactivate", "Destroy", "0.3", "ItemDiactivate");
        SpriteChild(go, "Sprite");
        return go;
    }

    static GameObject MultiplyPrefab(GameObject holder, string hash, int count)
    {
        GameObject go = Prefab(holder, hash);
        var multiply = go.AddComponent<MultiplyGeneric>();
        // The hash is the same string the pool is named by, for example "X4".
        multiply.Hash = hash;
        multiply.XBonusCount = count;
        var collider = go.AddComponent<CircleCollider2D>();
        collider.radius = 0.6f;
        // A trigger, so pucks pass through the bonus instead of bouncing off it.
        collider.isTrigger = true;
        AnimatorWith(go, "Merge", "0.3", "Diactivate", "Destroy", "0.3", "Diactivate");
        SpriteChild(go, "Sprite");
        return go;
    }

    static GameObject ZeroPrefab(GameObject holder)
    {
        GameObject go = Prefab(holder, "Zero");
        go.AddComponent<ZeroPuxGeneric>();
        // Moves like a puck, with no gravity and the same drag and bounce material, but has only
        // the solid circle and no trigger.
        var body = go.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.drag = 1.5f;
        var collider = go.AddComponent<CircleCollider2D>();
        collider.radius = 1.1f;
        collider.sharedMaterial = sBounce;
        AnimatorWith(go, "Destroy", "0.4", "Diactivate");
        SpriteChild(go, "Sprite");
        return go;
    }

    static GameObject RockPrefab(GameObject holder)
    {
        GameObject go = Prefab(holder, "Rock");
        go.AddComponent<RockGeneric>();
        // A static 2 by 0.6 box with no Rigidbody2D.
        go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 0.6f);
        // After 0.4 seconds the "Destroy" clip calls SetDestroyingState, not Diactivate.
        AnimatorWith(go, "Destroy", "0.4", "SetDestroyingState");
        SpriteChild(go, "Sprite");
        return go;
    }

    static GameObject UndoDummyPrefab(GameObject holder)
    {
        GameObject go = Prefab(holder, "UndoDummyPuck");
        // Has only a sprite: no collider, no body and no animator.
        go.AddComponent<PuckUndoBehaviour>().MySprite = SpriteChild(go, "Sprite");
        return go;
    }

    static GameObject EdgePrefab(GameObject holder)
    {
        GameObject go = Prefab(holder, "Edge", typeof(EdgeGeneric), typeof(BoxCollider2D), typeof(SpriteRenderer));
        // The prefab is tagged, so every clone from the edge pool carries the "Edge" tag.
        go.tag = "Edge";
        return go;
    }

    static GameObject ComboPrefab(GameObject holder)
    {
        GameObject go = Prefab(holder, "Combo");
        var combo = go.AddComponent<ComboTextGuiController>();
        // the text's clip plays on enable and ends by sending it back to the pool
        AnimatorWith(go, AnimationEvents.DefaultState, "1.0", "Deactivating");
        combo.ComboSprite = SpriteChild(go, "ComboSprite");
        combo.SpriteRenderer = SpriteChild(go, "Sprite");
        combo.Text = Obj(go, "Text", typeof(TextMesh)).GetComponent<TextMesh>();
        string[] praises = { "GOOD!", "GREAT!", "AWESOME!", "EXCELLENT!", "AMAZING!", "INCREDIBLE!", "FANTASTIC!", "UNBELIEVABLE!", "LEGENDARY!" };
        combo.Praises = praises;
        // One sprite per praise: indexes 0 to 8 load "Sprites/Combo2" through "Sprites/Combo10".
        combo.Sprites = praises.Select((p, i) => Resources.Load<Sprite>("Sprites/Combo" + (i + 2))).ToArray();
        // The keys at 0, 0.5 and 1 second have flat tangents, so the value holds at 1 for half a
        // second and then falls to 0 by one second.
        combo.AnimColor = Curve(1f, 1f, 0f);
        combo.color = Color.white;
        combo.TextColor = Color.white;
        return go;
    }

    static GameObject CrownPrefab(GameObject holder)
    {
        GameObject go = Prefab(holder, "Crown");
        var crown = go.AddComponent<SpriteCrown>();
        go.AddComponent<CrownGeneric>();
        // The crown object is the sprite child, and shade and shade_Sprite both refer to the
        // "Shade" child.
        crown.crown = SpriteChild(go, "CrownSprite").gameObject;
        crown.shade_Sprite = SpriteChild(go, "Shade");
        crown.shade = crown.shade_Sprite.gameObject;
        return go;
    }

    #endregion
}
