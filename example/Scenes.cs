// The host's part: builds in code what the game's scene and prefab files would hold, and wires each script's
// public fields as its code reads them. Art is a blank placeholder: sprites, clips and textures with a name only.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;
using Object = UnityEngine.Object;
using Type = System.Type;

/// <summary>
/// Builds every scene and prefab of the game in code and registers one builder per scene name with
/// the engine. Level scenes cycle through five layout builders by level index modulo five. Boot
/// creates the persistent Game object with its level table, troop, menu and level-end prefabs, HUD
/// and captions. It also stores the menu and cutscene prefabs in static fields that the MainMenu
/// builder and the Story layout read later, so Boot must be built before either of them. Small
/// helpers create objects at their parent's local origin, and Wire binds each button's click to a
/// script on that same button.
/// </summary>
public static class Scenes
{
    // Layers: the plane's rays see only Ground; troops, bombs and wrecks never touch the plane.
    public const int Ground = 0, Player = 8, Props = 9, Targets = 10, Checkpoints = 11;
    /// <summary>
    /// This is the height of the runway's top surface. The plane, cameras, gates and triggers are
    /// all placed relative to it.
    /// </summary>
    public const float Runway = 220f;

    /// <summary>
    /// Display names by level index modulo five, in the same order as the builders in Register. For
    /// example, index 7 becomes "Targets 2".
    /// </summary>
    public static readonly string[] Layouts = { "Taxi", "Air", "Targets", "Cargo", "Story" };

    /// <summary>
    /// Set in Boot and instantiated by the MainMenu scene, so it is null if MainMenu loads before
    /// Boot.
    /// </summary>
    static GameObject menuPrefab;
    /// <summary>
    /// Set in Boot and read by the Story layout for its cutscene gate.
    /// </summary>
    static GameObject cutscenePrefab;

    public static void Register()
    {
        Physics.IgnoreLayerCollision(Player, Props);
        Engine.AddScene("Boot", Boot);
        Engine.AddScene("MainMenu", () => Object.Instantiate(menuPrefab));
        Engine.AddScene("Loading", Loading);
        Engine.AddScene("World", World);
        Engine.AddScene("GameEnd", GameEnd);
        // The order matches Layouts, so index i uses builder layouts[i % 5]. For example, i = 5
        // registers "Level6" with Taxi.
        Action[] layouts = { Taxi, Air, TargetRange, Cargo, Story };
        for (int i = 0; i < Game.LEVEL_COUNT; i++)
        {
            Engine.AddScene("Level" + (i + 1), layouts[i % layouts.Length]);
        }
    }

    /// <summary>
    /// The object is parented first and then given a local position and identity rotation, so
    /// position is relative to the parent. A null parent makes it a scene root. With ui set, a
    /// RectTransform is added when the object is created.
    /// </summary>
    static GameObject Make(string name, Transform parent, Vector3 position = default(Vector3), bool ui = false)
    {
        GameObject go = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.identity;
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Make(name, parent, default(Vector3), true).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Scripts are added before the Button, so a Wire callback can find them on the finished
    /// object. A null click leaves onClick for Wire to fill.
    /// </summary>
    static GameObject Button(string name, Transform parent, Action click, params Type[] scripts)
    {
        GameObject go = Make(name, parent, default(Vector3), true);
        go.AddComponent<Image>();
        foreach (Type script in scripts) go.AddComponent(script);
        go.AddComponent<Button>().onClick = click;
        return go;
    }

    /// <summary>
    /// Setting active to false hides the group together with everything built under it.
    /// </summary>
    static GameObject Group(string name, Transform parent, bool active = true)
    {
        GameObject go = Make(name, parent, default(Vector3), true);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creates a blank asset that carries only a name.
    /// </summary>
    static T Named<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }

    static ParticleSystem Particles(string name, Transform parent, Vector3 position = default(Vector3))
    {
        return Make(name, parent, position).AddComponent<ParticleSystem>();
    }

    /// <summary>
    /// When trigger is true, the box reports overlaps instead of blocking bodies.
    /// </summary>
    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    // ---- The first scene: the persistent Game object with its HUD and captions, and the prefabs.

    static void Boot()
    {
        GameObject root = Make("Game", null);
        Game game = root.AddComponent<Game>();
        root.AddComponent<AudioSource>();
        // One Level per index: for example, index 0 gives "Taxi 1" with scene "Level1", and index
        // 5 gives "Taxi 2" with scene "Level6". The scene names match those added in Register, and
        // every level uses the World container.
        game.levels = Enumerable.Range(0, Game.LEVEL_COUNT).Select(i => new Level
        {
            levelName = Layouts[i % Layouts.Length] + " " + (i / Layouts.Length + 1),
            sceneName = "Level" + (i + 1),
            container = "World",
            image = Named<Sprite>("Level" + (i + 1)),
        }).ToArray();
        // Story reads this array by (int)CargoModule.TroopType.Jeep, so the order here must agree
        // with that enum's values.
        game.troops = new[] { TroopPrefab("Jeep"), TroopPrefab("Trooper"), TroopPrefab("Tank") };
        // The same prefab goes both to Game and to the static field that the MainMenu scene
        // builder uses.
        game.menuPrefab = menuPrefab = MenuPrefab();
        game.levelEndPrefab = LevelEndPrefab(game);
        game.hud = Hud(root.transform);
        // The prefab is kept for Story's CutsceneCheckpoint; it plays for 3 seconds.
        cutscenePrefab = Engine.Prefab("Cutscene");
        cutscenePrefab.AddComponent<Cutscene>().duration = 3f;

        CaptionManager captions = Make("Captions", root.transform, default(Vector3), true).AddComponent<CaptionManager>();
        captions.center = Label("CaptionCenter", captions.transform, "");
        captions.centerTop = Label("CaptionTop", captions.transform, "");
        captions.centerBottom = Label("CaptionBottom", captions.transform, "");
        // TipTouch is index 0 and TipTilt is index 1.
        captions.tips = new[] { "TipTouch", "TipTilt" }.Select(n => Make(n, captions.transform, default(Vector3), true).AddComponent<Image>()).ToArray();
        // Everything under Captions is disabled except the manager itself, so labels and tips
        // start hidden until the game enables them. Screen prints a tip only while it is enabled.
        foreach (Behaviour b in captions.GetComponentsInChildren<Behaviour>().Where(b => b != captions)) b.enabled = false;
    }

    static GameObject Hud(Transform parent)
    {
        GameObject go = Make("HUD", parent, default(Vector3), true);
        HUD hud = go.AddComponent<HUD>();
        Inputs inputs = go.AddComponent<Inputs>();
        // Wire binds Pause's click to the PauseButton component that Button has just added.
        Wire(Button("Pause", go.transform, null, typeof(PauseButton)), b => b.GetComponent<PauseButton>().Click);
        hud.targetsText = Label("Targets", go.transform, "");
        // Creates four helmet images, Helmet1 through Helmet4.
        hud.helmets = Enumerable.Range(1, 4).Select(i => Make("Helmet" + i, go.transform, default(Vector3), true).AddComponent<Image>()).ToArray();

        hud.controls = Group("Controls", go.transform);
        Transform controls = hud.controls.transform;
        // Positions given under Controls are local to that group.
        hud.joystick = Make("Joystick", controls, new Vector3(150f, 150f, 0f), true);
        hud.joystick.AddComponent<Image>();
        hud.joystick.AddComponent<Joystick>();
        hud.throttleSlider = Make("Throttle", controls, new Vector3(1180f, 200f, 0f), true).AddComponent<Slider>();
        hud.throttleImage = Make("ThrottleFill", controls, default(Vector3), true).AddComponent<Image>();
        // The brake sets the throttle to 0 through HUD's SetThrotte.
        hud.brake = Button("Brake", controls, () => hud.SetThrotte(0f));

        hud.shooting = Group("Shooting", controls);
        // Fire carries FireButton but no Button, so a tap cannot reach it; it reacts only to
        // pointer events such as press and release.
        Make("Fire", hud.shooting.transform, new Vector3(1100f, 100f, 0f), true).AddComponent<FireButton>();

        hud.bombing = Group("Bombing", controls);
        Transform bombing = hud.bombing.transform;
        // The three bombing buttons call methods on the HUD and Inputs components created above.
        hud.bombEnterButton = Button("BombMode", bombing, hud.EnterBombMode);
        hud.bombExitButton = Button("BombExit", bombing, hud.ExitBombMode);
        hud.bombDropButton = Button("Bomb", bombing, inputs.Bomb);
        hud.bombingSteerLeft = Make("SteerLeft", bombing, new Vector3(100f, 100f, 0f), true);
        // The left steer sets x to -1 and the right steer sets x to +1.
        hud.bombingSteerLeft.AddComponent<SteerButton>().idealSteer = new Vector2(-1f, 0f);
        hud.bombingSteerRight = Make("SteerRight", bombing, new Vector3(300f, 100f, 0f), true);
        hud.bombingSteerRight.AddComponent<SteerButton>().idealSteer = new Vector2(1f, 0f);
        return go;
    }

    static GameObject TroopPrefab(string name)
    {
        GameObject go = Engine.Prefab(name);
        go.layer = Props;
        go.AddComponent<Rigidbody>();
        // The box is raised by half its height, so with size 1 and centre 0.5 it spans 0 to 1
        // above the troop's origin.
        Box(go, Vector3.one, false).center = new Vector3(0f, 0.5f, 0f);
        Troop troop = go.AddComponent<Troop>();
        troop.parachute = Make("Parachute", go.transform, new Vector3(0f, 2f, 0f)).transform;
        // The parachute starts scaled to zero.
        troop.parachute.localScale = Vector3.zero;
        return go;
    }

    static GameObject MenuPrefab()
    {
        GameObject go = Engine.Prefab("Menu", typeof(RectTransform));
        Menu menu = go.AddComponent<Menu>();
        Transform t = go.transform;

        GameObject title = Group("Title", t);
        Label("GameTitle", title.transform, "MISSIONS").gameObject.AddComponent<UITransitionEnter>();
        MenuLink("Start", title.transform, MenuState.Home);

        GameObject home = Group("Home", t);
        HomeMenu homeMenu = home.AddComponent<HomeMenu>();
        homeMenu.mainMenu = Group("MainMenu", home.transform);
        MenuLink("Play", homeMenu.mainMenu.transform, MenuState.LevelSelect);
        MenuLink("Options", homeMenu.mainMenu.transform, MenuState.Options);
        MenuLink("Rate", homeMenu.mainMenu.transform, MenuState.Rate);
        Wire(Button("Quit", homeMenu.mainMenu.transform, null, typeof(QuitButton)), b => b.GetComponent<QuitButton>().Click);
        homeMenu.gameMenu = Group("GameMenu", home.transform);
        // Resume is a MenuButton with exitMenu set to true, unlike the MenuLink buttons, which set
        // a state instead.
        Wire(Button("Resume", homeMenu.gameMenu.transform, null, typeof(MenuButton)), b => b.GetComponent<MenuButton>().Click).GetComponent<MenuButton>().exitMenu = true;
        Wire(Button("Restart", homeMenu.gameMenu.transform, null, typeof(RestartButton)), b => b.GetComponent<RestartButton>().Click);
        Wire(Button("MainMenu", homeMenu.gameMenu.transform, null, typeof(MainMenuButton)), b => b.GetComponent<MainMenuButton>().Click);

        GameObject select = Group("LevelSelect", t);
        Label("SelectTitle", select.transform, "SELECT MISSION").gameObject.AddComponent<UITransitionEnter>();
        // One LoadLevelButton per level, named Level1 through LevelN, each with number and title
        // labels and a lock image that starts disabled.
        select.AddComponent<LevelPanel>().buttons = Enumerable.Range(1, Game.LEVEL_COUNT).Select(i =>
        {
            GameObject b = Wire(Button("Level" + i, select.transform, null, typeof(LoadLevelButton), typeof(LevelButton)), x => x.GetComponent<LoadLevelButton>().Click);
            LoadLevelButton level = b.GetComponent<LoadLevelButton>();
            level.levelNumber = Label("Number", b.transform, "");
            level.levelTitle = Label("LevelTitle", b.transform, "");
            level.lockImage = Make("Lock", b.transform, default(Vector3), true).AddComponent<Image>();
            level.lockImage.enabled = false;
            return level;
        }).ToArray();
        MenuLink("Back", select.transform, MenuState.Home);

        GameObject options = Group("Options", t);
        Wire(Button("Touch", options.transform, null, typeof(SetControlsButton)), b => b.GetComponent<SetControlsButton>().Click);
        // Tilt sets setUseTilt and Touch keeps the default. Likewise SensitivityDown sets
        // direction to -1 and SensitivityUp keeps the default.
        Wire(Button("Tilt", options.transform, null, typeof(SetControlsButton)), b => b.GetComponent<SetControlsButton>().Click).GetComponent<SetControlsButton>().setUseTilt = true;
        Wire(Button("SensitivityDown", options.transform, null, typeof(SetSensitivityButton)), b => b.GetComponent<SetSensitivityButton>().Click).GetComponent<SetSensitivityButton>().direction = -1;
        Wire(Button("SensitivityUp", options.transform, null, typeof(SetSensitivityButton)), b => b.GetComponent<SetSensitivityButton>().Click);
        Label("Sensitivity", options.transform, "").gameObject.AddComponent<SensitivityText>();
        MenuLink("Back", options.transform, MenuState.Home);

        GameObject rate = Group("Rate", t);
        Label("RateText", rate.transform, "Enjoying the missions? Rate the game!");
        MenuLink("Back", rate.transform, MenuState.Home);

        // The five menu groups are stored in this order.
        menu.menus = new[] { title, home, select, options, rate };
        return go;
    }

    /// <summary>
    /// The click delegate is built from the finished button, so it can bind a method of a script
    /// already added to it. The same object is returned so callers can chain GetComponent.
    /// </summary>
    static GameObject Wire(GameObject button, System.Func<GameObject, Action> click)
    {
        button.GetComponent<Button>().onClick = click(button);
        return button;
    }

    static void MenuLink(string name, Transform parent, MenuState state)
    {
        Wire(Button(name, parent, null, typeof(MenuButton)), b => b.GetComponent<MenuButton>().Click).GetComponent<MenuButton>().setState = state;
    }

    static GameObject LevelEndPrefab(Game game)
    {
        GameObject go = Engine.Prefab("LevelEnd", typeof(RectTransform));
        LevelEndScreen screen = go.AddComponent<LevelEndScreen>();
        screen.background = go.AddComponent<Image>();
        screen.levelText = Label("LevelText", go.transform, "");
        screen.victorySound = Named<AudioClip>("Victory");
        // Next calls game.NextLevel directly, without a button script.
        GameObject next = Button("Next", go.transform, game.NextLevel);
        screen.nextLevelText = Label("NextText", next.transform, "");
        GameObject mainMenu = Wire(Button("MainMenu", go.transform, null, typeof(MainMenuButton)), b => b.GetComponent<MainMenuButton>().Click);
        // Two stars, Next and MainMenu make up the activate list; all four start inactive.
        screen.activate = new[] { Make("Star1", go.transform, default(Vector3), true), Make("Star2", go.transform, default(Vector3), true), next, mainMenu };
        foreach (GameObject item in screen.activate) item.SetActive(false);
        return go;
    }

    // ---- The loading screen and the container scene: cameras, the plane and the airfield.

    static void Loading()
    {
        GameObject go = Make("LoadingScreen", null, default(Vector3), true);
        go.AddComponent<CanvasScaler>();
        go.AddComponent<AudioListener>();
        LoadingScreen screen = go.AddComponent<LoadingScreen>();
        screen.background = go.AddComponent<Image>();
        // Both curves run linearly from 1 at time 0 to 2 at time 1.
        screen.enterCurve = AnimationCurve.Linear(0f, 1f, 1f, 2f);
        screen.exitCurve = AnimationCurve.Linear(0f, 1f, 1f, 2f);
        Label("LoadingText", go.transform, "LOADING...");
    }

    static void World()
    {
        // The camera starts 5 units above the runway and 10 units behind the plane's start point.
        GameObject camera = Make("GameCamera", null, new Vector3(0f, Runway + 5f, -10f));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<GameCamera>();
        camera.AddComponent<SmoothFollow>().particles = Particles("SpeedParticles", camera.transform);
        // This listener starts disabled, while the loading screen adds an enabled one.
        camera.AddComponent<AudioListener>().enabled = false;

        GameObject map = Make("MapCamera", null, new Vector3(0f, Runway + 1000f, 0f));
        // The map camera starts disabled and sits 1000 units above the runway.
        map.AddComponent<Camera>().enabled = false;
        map.AddComponent<MapCamera>();

        Plane();

        Gradient gradient = new Gradient();
        gradient.colorKeys = new[] { new GradientColorKey(new Color(0f, 1f, 0f), 0f), new GradientColorKey(Color.red, 1f) };
        GameObject arrow = Make("Arrow", null);
        arrow.AddComponent<Renderer>();
        arrow.AddComponent<Arrow>().arrowGradient = gradient;
        Make("AirplaneMarker", null, new Vector3(0f, Runway + 500f, 0f)).AddComponent<AirplaneMarker>();

        // The runway box is centred at z 1450 and is 3100 long, so it spans z -100 to 3000. With
        // height 1 centred at Runway - 0.5, its top is exactly at Runway.
        GameObject runway = Make("Runway", null, new Vector3(0f, Runway - 0.5f, 1450f));
        runway.tag = "RUNWAY";
        Box(runway, new Vector3(60f, 1f, 3100f), false);
        // The ground is centred at Runway - 1.1 and is 2 thick, so its top sits at Runway - 0.1,
        // just below the runway surface.
        Box(Make("Ground", null, new Vector3(0f, Runway - 1.1f, 0f)), new Vector3(40000f, 2f, 40000f), false);

        EditFog fog = Make("Fog", null).AddComponent<EditFog>();
        fog.color = new Color(0.7f, 0.8f, 0.9f);
        fog.expFog = 0.002f;
    }

    static void Plane()
    {
        GameObject go = Make("Plane", null, new Vector3(0f, Runway, 0f));
        go.tag = "PLAYER";
        go.layer = Player;
        Transform t = go.transform;
        // Built-in gravity is off; the ConstantForce pushes the plane down with 30 units of force
        // instead.
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<ConstantForce>().force = new Vector3(0f, -30f, 0f);
        // The body box is 1.5 high and centred at 0.75, so its bottom rests at the plane's origin,
        // which is the runway surface.
        Box(go, new Vector3(4f, 1.5f, 6f), false).center = new Vector3(0f, 0.75f, 0f);
        go.AddComponent<AudioSource>();
        Make("WP", t, new Vector3(-3f, 0f, 0f)).AddComponent<TrooperWaypoint>();
        Make("CenterOfMass", t, new Vector3(0f, 0.5f, 0f));

        PlaneController plane = go.AddComponent<PlaneController>();
        GameObject body = Make("Body", t, new Vector3(0f, 0.75f, 0f));
        body.AddComponent<Renderer>();
        plane.body = body.transform;
        // Each wheel sits at y 0.3 with radius 0.3, so its lowest point is at the plane's origin.
        plane.frontWheels = new[] { Wheel("FrontWheelL", t, -1.5f, 1.5f), Wheel("FrontWheelR", t, 1.5f, 1.5f) };
        plane.rearWheels = new[] { Wheel("RearWheel", t, 0f, -2.5f) };
        plane.rudder = Make("Rudder", t, new Vector3(0f, 1.5f, -2.8f)).transform;
        plane.leftFlap = Make("LeftFlap", t, new Vector3(-2f, 0.8f, -0.5f)).transform;
        plane.rightFlap = Make("RightFlap", t, new Vector3(2f, 0.8f, -0.5f)).transform;
        plane.crashParticles = new[] { Particles("CrashParticles", t) };
        plane.crashedModel = Engine.Prefab("Wreck");
        plane.crashedModel.layer = Props;
        plane.crashedModel.AddComponent<Rigidbody>();
        Box(plane.crashedModel, new Vector3(4f, 1f, 6f), false);
        // The sounds are assigned below by their position in this list.
        AudioSource[] sounds = new[] { "TakeOffSound", "LandSound", "FlySound", "IdleSound", "StartSound" }.Select(n => Make(n, t).AddComponent<AudioSource>()).ToArray();
        plane.takeOffSound = sounds[0];
        plane.landSound = sounds[1];
        plane.flySound = sounds[2];
        plane.idleSound = sounds[3];
        plane.startSound = sounds[4];
        // Ground is layer 0, so the mask is 1 and the plane's rays see only Ground.
        plane.raycastMask = 1 << Ground;

        ShootingModule shooting = go.AddComponent<ShootingModule>();
        // The mask 1 << 10 matches the Targets layer that TargetRange gives its targets.
        shooting.enemyMask = 1 << Targets;
        shooting.firePoint = Make("FirePoint", t, new Vector3(0f, 0.75f, 3.5f)).transform;
        GameObject crosshair = Make("Crosshair", t, new Vector3(0f, 0.75f, 50f));
        crosshair.AddComponent<Renderer>();
        crosshair.AddComponent<AudioSource>();
        shooting.crosshair = crosshair.transform;
        shooting.effect = Particles("Tracers", t, new Vector3(0f, 0.75f, 3.5f));

        BombingModule bombing = go.AddComponent<BombingModule>();
        GameObject bomb = Engine.Prefab("Bomb");
        bomb.layer = Props;
        bomb.AddComponent<Rigidbody>();
        Box(bomb, new Vector3(0.5f, 0.5f, 1f), false);
        bombing.bombs = new[] { bomb };
        bombing.cam = Make("BombCam", t, new Vector3(0f, -1f, 0f)).AddComponent<Camera>();
        bombing.altCam = Make("BombAltCam", t, new Vector3(0f, -1f, 0f)).AddComponent<Camera>();
        bombing.firePoint = Make("BombPoint", t, new Vector3(0f, -0.5f, 0f)).transform;
        bombing.overlay = Named<Texture2D>("BombSight");
        bombing.camPos_in = Make("BombCamIn", t, new Vector3(0f, 0f, 0f)).transform;
        bombing.camPos_out = Make("BombCamOut", t, new Vector3(0f, -1.5f, 0f)).transform;
        bombing.animCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        bombing.doors = new[] { Make("BayDoorL", t).transform, Make("BayDoorR", t).transform };
        bombing.doorsOpen = new[] { Make("BayDoorLOpen", t).transform, Make("BayDoorROpen", t).transform };
        bombing.doorsClosed = new[] { Make("BayDoorLClosed", t).transform, Make("BayDoorRClosed", t).transform };
        // Open doors turn 80 degrees outward about z, while the closed positions keep identity
        // rotation.
        bombing.doorsOpen[0].localEulerAngles = new Vector3(0f, 0f, 80f);
        bombing.doorsOpen[1].localEulerAngles = new Vector3(0f, 0f, -80f);

        CargoModule cargo = go.AddComponent<CargoModule>();
        cargo.cam = Make("CargoCam", t, new Vector3(0f, 2f, -8f)).AddComponent<Camera>();
        cargo.door = Make("CargoDoor", t, new Vector3(0f, 0.2f, -3f)).transform;
        cargo.doorClosed = Make("CargoDoorClosed", t).transform;
        cargo.doorOpened = Make("CargoDoorOpened", t).transform;
        // The open cargo door is turned 60 degrees about x.
        cargo.doorOpened.localEulerAngles = new Vector3(60f, 0f, 0f);
        cargo.doorCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        cargo.pickCamPoints = new[] { Make("PickCam", t, new Vector3(-10f, 2f, 0f)).transform };
        cargo.dropCamPoints = new[] { Make("DropCam", t, new Vector3(0f, -2f, -6f)).transform };
        // The plane starts with no troops aboard.
        cargo.startTroops = new CargoModule.TroopType[0];

        PlaneBlades blades = go.AddComponent<PlaneBlades>();
        Transform propeller = Make("Propeller", t, new Vector3(0f, 0.75f, 3.2f)).transform;
        // Each blade set has a single child named Blade.
        blades.regularBlades = new[] { Make("Blade", Make("Blades", propeller).transform).transform };
        blades.blurBlades1 = new[] { Make("Blade", Make("Blur1", propeller).transform).transform };
        blades.blurBlades2 = new[] { Make("Blade", Make("Blur2", propeller).transform).transform };
        go.AddComponent<PlayRandomSound>().sounds = new[] { Named<AudioClip>("Chatter1"), Named<AudioClip>("Chatter2") };
        go.AddComponent<PauseSound>();
    }

    static WheelCollider Wheel(string name, Transform plane, float x, float z)
    {
        WheelCollider wheel = Make(name, plane, new Vector3(x, 0.3f, z)).AddComponent<WheelCollider>();
        wheel.radius = 0.3f;
        return wheel;
    }

    // ---- The level scenes: five layouts that the twenty levels repeat.

    static T Gate<T>(string name, Vector3 position, Vector3 size, string caption = "") where T : Checkpoint
    {
        GameObject go = Make(name, null, position);
        go.layer = Checkpoints;
        // The box is a trigger unless T is DamageCheckpoint or derives from it; damage targets get
        // a solid collider.
        Box(go, size, !typeof(DamageCheckpoint).IsAssignableFrom(typeof(T)));
        Renderer look = go.AddComponent<Renderer>();
        T checkpoint = go.AddComponent<T>();
        // The one Renderer serves as both the colour renderer and the switch renderer. The object
        // and particle lists are left empty.
        checkpoint.colorRends = new[] { look };
        checkpoint.switchRends = new[] { look };
        checkpoint.switchObjects = new GameObject[0];
        checkpoint.colorParticles = new ParticleSystem[0];
        checkpoint.normalColor = Color.white;
        checkpoint.activeColor = new Color(0f, 1f, 0f);
        checkpoint.inactiveColor = new Color(0.5f, 0.5f, 0.5f, 0.3f);
        checkpoint.caption = caption;
        return checkpoint;
    }

    static Checkpoint LandingZone(Vector3 position)
    {
        Checkpoint zone = Gate<Checkpoint>("LandingZone", position, new Vector3(60f, 30f, 400f));
        // The landing zone is a plain gate that sets requirePlayerToLand.
        zone.requirePlayerToLand = true;
        return zone;
    }

    /// <summary>Level 1: roll through the ring, read the briefing, then stop in the landing zone.</summary>
    static void Taxi()
    {
        // The flyby cutscene starts inactive; the dialog refers to it as its exitCutscene.
        GameObject flyby = Make("Flyby", null);
        flyby.AddComponent<Cutscene>().duration = 2f;
        flyby.SetActive(false);

        GameObject box = Make("Dialog", null, default(Vector3), true);
        GoalDialog dialog = box.AddComponent<GoalDialog>();
        dialog.texts = new[] { "Welcome, pilot. This runway is yours.", "Stop inside the landing zone ahead." };
        dialog.text = Label("DialogText", box.transform, "");
        dialog.exitCaption = "Throttle down inside the landing zone";
        dialog.exitTipTouch = 0;
        dialog.exitTipTilt = 1;
        dialog.exitCutscene = flyby.GetComponent<Cutscene>();
        Button("Next", box.transform, dialog.Next);
        Button("Skip", box.transform, dialog.Skip);
        // The dialog box starts inactive; the ring holds a reference to it.
        box.SetActive(false);

        // The ring is 400 units down the runway, and its landing zone is at z 1500, still on the
        // runway.
        Checkpoint ring = Gate<Checkpoint>("Ring", new Vector3(0f, Runway + 5f, 400f), new Vector3(60f, 30f, 20f), "Ring cleared");
        ring.next = LandingZone(new Vector3(0f, Runway + 5f, 1500f));
        ring.deactivateNext = true;
        ring.dialog = dialog;
        ring.music = Named<AudioClip>("Briefing");
        ring.exitTipTouch = 0;
        ring.exitTipTilt = 1;
    }

    /// <summary>Take off before the runway ends and fly through three tall gates.</summary>
    static void Air()
    {
        // The gates are 300 above the runway at z 2000, 4000 and 6000, and each is 400 wide and
        // 600 tall. Only the first two carry a caption.
        Checkpoint[] gates = Enumerable.Range(1, 3).Select(i =>
            Gate<Checkpoint>("Gate" + i, new Vector3(0f, Runway + 300f, 2000f * i), new Vector3(400f, 600f, 30f), i < 3 ? "Gate " + i + " cleared" : "")).ToArray();
        gates[0].next = gates[1];
        gates[1].next = gates[2];
        // Only the middle gate has isTerminator set, and each gate starts with a throttle of 0.8.
        gates[1].isTerminator = true;
        foreach (Checkpoint gate in gates) gate.startThrottle = 0.8f;
    }

    /// <summary>Shoot two targets down the runway, the nearer first.</summary>
    static void TargetRange()
    {
        // The targets sit 10 above the runway at z 300 and 600, on the Targets layer, each with
        // Health and an inactive Explosion.
        DamageCheckpoint[] targets = new[] { 300f, 600f }.Select((z, i) =>
        {
            DamageCheckpoint target = Gate<DamageCheckpoint>("Target" + (i + 1), new Vector3(0f, Runway + 10f, z), new Vector3(20f, 40f, 20f));
            target.gameObject.layer = Targets;
            target.gameObject.AddComponent<Health>();
            target.explosion = Particles("Explosion", target.transform).gameObject;
            target.explosion.SetActive(false);
            return target;
        }).ToArray();
        // Only the first target links to the second; the second has no next.
        targets[0].next = targets[1];
    }

    /// <summary>Load two troopers at the pickup, then drop them at the drop zone.</summary>
    static void Cargo()
    {
        CargoCheckpoint pickup = Gate<CargoCheckpoint>("Pickup", new Vector3(0f, Runway, 300f), new Vector3(60f, 30f, 40f), "Troops aboard: fly to the drop zone");
        // The pickup adds two Troopers as cargo, and the drop zone requires 2 and adds none.
        pickup.addCargo = new[] { (int)CargoModule.TroopType.Trooper, (int)CargoModule.TroopType.Trooper };
        CargoCheckpoint drop = Gate<CargoCheckpoint>("DropZone", new Vector3(0f, Runway, 1500f), new Vector3(60f, 30f, 100f));
        drop.requireCargo = 2;
        drop.addCargo = new int[0];
        pickup.next = drop;
    }

    /// <summary>Triggers along the runway, a cutscene gate, then the landing zone; a button calls in a jeep.</summary>
    static void Story()
    {
        GameObject warning = Make("Alarm", null, new Vector3(0f, Runway + 20f, 100f), true);
        Label("MissileWarning", warning.transform, "MISSILES INBOUND");
        // FindChild finds the label by name under the alarm group, and the missiles are parented
        // beneath it. The whole alarm starts inactive until AlarmTrigger at z 100 is reached.
        GameObject missiles = Make("Missiles", warning.transform.FindChild("MissileWarning"));
        missiles.AddComponent<ParticleSystem>();
        missiles.AddComponent<Missiles>();
        warning.SetActive(false);
        Trigger("AlarmTrigger", 100f).AddComponent<TriggerActivator>().toActivate = warning;

        GameObject barrier = Make("Barrier", null, new Vector3(40f, Runway + 2f, 150f));
        barrier.AddComponent<Renderer>();
        // The barrier's trigger is at z 150 and the crate's trigger is at z 200, lined up with the
        // objects they affect.
        Trigger("BarrierTrigger", 150f).AddComponent<TriggerDeactivator>().toActivate = barrier;
        GameObject crate = Make("Crate", null, new Vector3(40f, Runway + 1f, 200f));
        Box(crate, Vector3.one, false);
        Trigger("CrateTrigger", 200f).AddComponent<TriggerDestroyer>().toDestroy = crate;

        CutsceneCheckpoint gate = Gate<CutsceneCheckpoint>("CutsceneGate", new Vector3(0f, Runway + 5f, 300f), new Vector3(60f, 30f, 20f), "Cleared for landing");
        gate.cutscene = cutscenePrefab;
        gate.cutsceneOrigin = Make("CutsceneOrigin", null, new Vector3(0f, Runway + 50f, 250f)).transform;
        gate.next = LandingZone(new Vector3(0f, Runway + 5f, 1500f));
        GameObject flares = Make("Flares", null, new Vector3(0f, Runway + 5f, 1500f));
        flares.AddComponent<ParticleSystem>();
        flares.SetActive(false);
        // The flares sit at the landing zone and start inactive; the CheckpointActivator on the
        // zone holds them as toActivate.
        gate.next.gameObject.AddComponent<CheckpointActivator>().toActivate = flares;

        // The CallJeep button is a scene root with no parent.
        SpawnObjectButton call = Wire(Button("CallJeep", null, null, typeof(SpawnObjectButton)), b => b.GetComponent<SpawnObjectButton>().Click).GetComponent<SpawnObjectButton>();
        // This reads the troops array that Boot set on Game, so Boot must have been built first.
        call.spawnObject = Game.Instance.troops[(int)CargoModule.TroopType.Jeep];
        call.position = new Vector3(30f, Runway + 40f, 300f);
        call.rotation = Quaternion.identity;
    }

    static GameObject Trigger(string name, float z)
    {
        // Each trigger is centred 5 above the runway at the given z and is 10 deep, so
        // AlarmTrigger spans z 95 to 105.
        GameObject go = Make(name, null, new Vector3(0f, Runway + 5f, z));
        go.layer = Checkpoints;
        Box(go, new Vector3(60f, 30f, 10f), true);
        return go;
    }

    static void GameEnd()
    {
        GameObject go = Make("Ending", null, default(Vector3), true);
        Label("TheEnd", go.transform, "ALL MISSIONS COMPLETE");
        // The ending screen offers a single Menu button, bound to MainMenuButton.
        Wire(Button("Menu", go.transform, null, typeof(MainMenuButton)), b => b.GetComponent<MainMenuButton>().Click);
    }
}
