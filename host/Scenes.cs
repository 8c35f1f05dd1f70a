/*
 * Builds the loader and game scenes in code from GameObjects and components, wiring each manager's
 * fields to the UI, pools and prefabs it uses. Ui gives UI objects a RectTransform, while Window
 * and Button add the Animators whose Show flag Host.Visible reads. Button records each listener
 * key in Listeners, which Host.Click checks before invoking a method. Both builders clear
 * Listeners first, so it describes only the scene being built. Prefabs are inactive objects handed
 * to pools, and building prefabs share one child layout that Host.Show looks up by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's two scenes in code, wired the way the editor's inspector would wire them:
/// scene 0 is the loader, scene 1 the game. Art is a blank placeholder (empty sprites, clips and
/// meshes). Each button remembers the method its persistent listener calls.
/// </summary>
public static class Scenes
{
    /// <summary>"Type.Method" to the buttons whose click calls it.</summary>
    public static readonly Dictionary<string, List<Button>> Listeners = new Dictionary<string, List<Button>>();

    public static void BuildLoader()
    {
        Listeners.Clear();
        var canvas = Ui("Canvas", null);
        var loader = new GameObject("StageLoader").AddComponent<StageLoader>();
        // This gear image is the one Host.Show reports while scene 0 is loaded.
        loader.GearProgress = Ui("Gear", canvas).AddComponent<Image>();
    }

    public static void BuildGame()
    {
        // Clearing keeps Listeners limited to this scene's buttons, even when the game scene is
        // built again.
        Listeners.Clear();

        // The camera, on a rig that follows the player, and the ground and the scenery
        var rig = new GameObject("CameraRig").AddComponent<FollowMovement>();
        // The world is centred on (100, 100): the rig, the player and the grid all start there.
        rig.transform.position = new Vector3(100, 0, 100);
        rig.DampTime = 0.3f;
        rig.LockYAxis = true;
        var camera = Child("Main Camera", rig.gameObject);
        camera.tag = "MainCamera";
        // The camera sits 30 units above the rig. Its orthographic size of 15 gives Host.Show a
        // view 40 units across x and 30 across z.
        camera.transform.localPosition = new Vector3(0, 30, 0);
        camera.AddComponent<Camera>().orthographicSize = 15f;
        camera.AddComponent<CameraMovement>().PanSpeed = 20f;

        var ground = new GameObject("Ground");
        // A 200-unit box centred at 99.5 covers x and z from -0.5 to 199.5, with its top at y 0,
        // so whole-number tiles 0 to 199 lie on it.
        ground.transform.position = new Vector3(99.5f, -0.5f, 99.5f);
        ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);

        var water = new GameObject("Water");
        // The water lies at z 210, past the ground's far edge at 199.5.
        water.transform.position = new Vector3(100, -0.2f, 210);
        water.AddComponent<MeshRenderer>();
        water.AddComponent<TextureMovement>();

        var tile = new GameObject("Tile");
        var tileMesh = tile.AddComponent<MeshFilter>();
        // The mesh carries four UV slots, all zero, for UvOffset to work on.
        tileMesh.sharedMesh = new Mesh { name = "Tile", uv = new Vector2[4] };
        tile.AddComponent<UvOffset>().Target = tileMesh;

        // The player
        var player = new GameObject("Player") { tag = "Player" };
        // The player starts half a unit up on the centre tile, which Host.Show reports as (100,
        // 100).
        player.transform.position = new Vector3(100, 0.5f, 100);
        player.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        player.AddComponent<Animator>();
        // The player moves at 0.25, half a citizen's speed of 0.5.
        player.AddComponent<Movement>().MovementSpeed = 0.25f;
        var playerMovement = player.AddComponent<PlayerMovement>();
        player.AddComponent<Player>();
        Child("pivot", player).AddComponent<PivotMovement>();
        Child("Mesh", player).AddComponent<MeshRenderer>();

        var grid = new GameObject("Grid");
        grid.transform.position = new Vector3(100, 0.05f, 100);
        grid.AddComponent<FollowTarget>().TargetToFollow = player.transform;
        // The grid starts inactive; PlayerMovement is given the object through its Grid field.
        grid.SetActive(false);
        playerMovement.Grid = grid;

        rig.TargetToFollow = player.transform;

        // The pools and their prefabs
        var trees = MakePool("Trees", Tree(), 280);
        // Trees and stones get pools of 280 and 100. Every other pool is given size 0.
        var stones = MakePool("Stones", Stone(), 100);
        var citizens = MakePool("Citizens", Citizen(), 0);
        var trails = MakePool("Trails", Trail(), 0);
        var residence = MakePool("Residence", Residence(), 0);
        var greenExtractor = MakePool("GreenExtractor", Extractor("STRING_GREEN_EXTRACTOR", ResourceType.Green), 0);
        var greyExtractor = MakePool("GreyExtractor", Extractor("STRING_GREY_EXTRACTOR", ResourceType.Grey), 0);
        var materialsProducer = MakePool("MaterialsProducer", MaterialsProducer(), 0);
        var goodsProducer = MakePool("GoodsProducer", GoodsProducer(), 0);
        var monolith = MakePool("Monolith", Monolith(), 0);
        // This order is shared by PoolOfBuildings.Pools, the previews built from it, and
        // BuilderManager.PreviewLevels, so the three must change together.
        var buildingPools = new[] { residence, greenExtractor, greyExtractor, materialsProducer, goodsProducer, monolith };

        // The UI
        var canvas = Ui("Canvas", null);
        // All HUD elements are children of HUD, so they are hidden only if some window above them
        // is.
        var hud = Ui("HUD", canvas);
        var resourcesPanel = hud.AddComponent<ResourcesPanel>();
        // The resource labels go in the order green, grey, yellow.
        resourcesPanel.LabelResources = new[] { Label("LabelGreen", hud), Label("LabelGrey", hud), Label("LabelYellow", hud) };
        resourcesPanel.LabelBalance = Label("LabelBalance", hud);
        resourcesPanel.TaxProgress = Ui("TaxBar", hud).AddComponent<Image>();
        var popularityBar = Ui("PopularityBar", hud).AddComponent<Image>();
        var labelPopulation = Label("LabelPopulation", hud);
        var labelUnemployed = Label("LabelUnemployed", hud);
        var fps = Ui("FPS", hud).AddComponent<HudFPS>();
        fps.Text = Label("LabelFPS", hud);
        // A null key gives these buttons no text label. The on and off icons below are their
        // children.
        var audioButton = Button("AudioButton", hud, "SoundEffectsManager.SetAudioStatus", null);
        var audioIcons = new[] { Ui("AudioOnIcon", audioButton).AddComponent<Image>(), Ui("AudioOffIcon", audioButton).AddComponent<Image>() };
        var musicButton = Button("MusicButton", hud, "SoundEffectsManager.SetMusicStatus", null);
        var musicIcons = new[] { Ui("MusicOnIcon", musicButton).AddComponent<Image>(), Ui("MusicOffIcon", musicButton).AddComponent<Image>() };

        var pauseButton = Button("PauseButton", canvas, "GameManager.PauseGame", null);
        var pauseButtonAnimator = pauseButton.GetComponent<Animator>();
        // The pause button starts hidden. The action added to its Animator's Show event sets the
        // flag again, which is what reveals it.
        pauseButtonAnimator.SetBool("Show", false);
        pauseButtonAnimator.AddEvent("Show", () => pauseButtonAnimator.SetBool("Show", true));

        // The intro menu is the only window shown at the start.
        var intro = Window("IntroMenu", canvas, true);
        Label("LabelTitle", intro, "STRING_TITLE");
        var newGameButton = Button("NewGameButton", intro, "IntroMenu.NewGame", "STRING_NEW_GAME");
        var loadGameButton = Button("LoadGameButton", intro, "IntroMenu.LoadGame", "STRING_LOAD_GAME");
        var aboutButton = Button("AboutButton", intro, "IntroMenu.About", "STRING_ABOUT");
        var confirmWindow = Window("ConfirmNewGameWindow", canvas, false);
        Label("LabelConfirmNewGame", confirmWindow, "STRING_CONFIRM_NEW_GAME");
        Button("ConfirmButton", confirmWindow, "IntroMenu.ConfirmNewGame", "STRING_YES");
        Button("CancelButton", confirmWindow, "IntroMenu.CancelNewGame", "STRING_NO");
        var aboutWindow = Window("AboutWindow", canvas, false);
        Label("LabelAbout", aboutWindow, "STRING_ABOUT_TEXT");
        // The close button shares the About listener with AboutButton, so Host.Click accepts the
        // key while either of them is visible.
        Button("CloseAboutButton", aboutWindow, "IntroMenu.About", "STRING_CLOSE");
        var introMenu = intro.AddComponent<IntroMenu>();
        introMenu.Animator = intro.GetComponent<Animator>();
        introMenu.ConfirmNewGameWindow = confirmWindow.GetComponent<Animator>();
        introMenu.AboutWindow = aboutWindow.GetComponent<Animator>();
        introMenu.PauseButton = pauseButtonAnimator;
        introMenu.Buttons = new[] { newGameButton.GetComponent<Button>(), loadGameButton.GetComponent<Button>(), aboutButton.GetComponent<Button>() };
        // The menu's clips: "Play" hides the menu and ends by starting the player, "Load" ends by loading.
        introMenu.Animator.AddEvent("Play", () => introMenu.Animator.SetBool("Show", false));
        introMenu.Animator.AddEvent("Play", introMenu.StartPlayer);
        introMenu.Animator.AddEvent("Load", introMenu.StartLoadProcess);

        var pauseWindow = Window("PauseWindow", canvas, false);
        Label("LabelPaused", pauseWindow, "STRING_PAUSED");
        Button("ResumeButton", pauseWindow, "GameManager.PauseGame", "STRING_RESUME");
        Button("ExitButton", pauseWindow, "PlayerDataManager.ExitGame", "STRING_EXIT");
        var winWindow = Window("WinWindow", canvas, false);
        Label("LabelWin", winWindow, "STRING_WIN");
        Button("WinExitButton", winWindow, "PlayerDataManager.ExitGame", "STRING_EXIT");
        var loseWindow = Window("LoseWindow", canvas, false);
        Label("LabelLose", loseWindow, "STRING_LOSE");
        Button("LoseExitButton", loseWindow, "PlayerDataManager.ExitGame", "STRING_EXIT");

        var buildWindow = Window("BuildPanel", canvas, false);
        var buildPanel = buildWindow.AddComponent<BuildPanel>();
        buildPanel.LabelBuildingTitle = Label("LabelBuildingTitle", buildWindow);
        buildPanel.LabelBuildingDescription = Label("LabelBuildingDescription", buildWindow);
        buildPanel.LabelBuildingCost = Label("LabelBuildingCost", buildWindow);
        buildPanel.LabelBuildingYellow = Label("LabelBuildingYellow", buildWindow);
        buildPanel.LabelBuildingGreen = Label("LabelBuildingGreen", buildWindow);
        buildPanel.LabelBuildingGrey = Label("LabelBuildingGrey", buildWindow);

        // The delete, worker and upgrade buttons pass blockWhenPaused, which is handed to their
        // ButtonActions.BlockWhenPaused.
        var deleteButton = Button("DeleteBuildingButton", canvas, "DeleteBuildingButton.DeleteBuilding", "STRING_DELETE", true);
        // The delete button stays hidden by its Show flag until something turns the flag on.
        deleteButton.GetComponent<Animator>().SetBool("Show", false);
        deleteButton.AddComponent<DeleteBuildingButton>();

        var workersWindow = Window("WorkersPanel", canvas, false);
        workersWindow.AddComponent<WorkersPanel>().LabelWorkers = Label("LabelWorkers", workersWindow);
        Button("AddWorkerButton", workersWindow, "WorkerManager.AddWorker", "STRING_ADD_WORKER", true);
        Button("RemoveWorkerButton", workersWindow, "WorkerManager.RemoveWorker", "STRING_REMOVE_WORKER", true);

        var goodsWindow = Window("GoodsProducerPanel", canvas, false);
        var goodsPanel = goodsWindow.AddComponent<GoodsProducerPanel>();
        goodsPanel.MaterialsSprites = Sprites(typeof(MaterialType));
        goodsPanel.GoodsSprites = Sprites(typeof(GoodsType));
        goodsPanel.ProductIcon = Ui("ProductIcon", goodsWindow).AddComponent<Image>();
        goodsPanel.LabelProduct = Label("LabelGoodsProduct", goodsWindow);
        goodsPanel.LabelProgress = Label("LabelGoodsProgress", goodsWindow);
        goodsPanel.ProgressBar = Ui("GoodsProgressBar", goodsWindow).AddComponent<Image>();
        goodsPanel.Needs = new[] { Needs("NeedsIcon1", goodsWindow), Needs("NeedsIcon2", goodsWindow) };

        var materialsWindow = Window("MaterialsProducerPanel", canvas, false);
        var materialsPanel = materialsWindow.AddComponent<MaterialsProducerPanel>();
        materialsPanel.ProductIcon = Ui("MaterialIcon", materialsWindow).AddComponent<Image>();
        materialsPanel.LabelProduct = Label("LabelMaterialProduct", materialsWindow);
        materialsPanel.LabelProgress = Label("LabelMaterialProgress", materialsWindow);
        materialsPanel.ProgressBar = Ui("MaterialProgressBar", materialsWindow).AddComponent<Image>();

        // The name keeps the type's spelling, ExtratorPanel, which is also what Host.Click targets
        // must use.
        var extractorWindow = Window("ExtratorPanel", canvas, false);
        var extractorPanel = extractorWindow.AddComponent<ExtratorPanel>();
        extractorPanel.LabelProduct = Label("LabelExtractorProduct", extractorWindow);
        extractorPanel.LabelProgress = Label("LabelExtractorProgress", extractorWindow);
        extractorPanel.ProgressBar = Ui("ExtractorProgressBar", extractorWindow).AddComponent<Image>();

        var monolithWindow = Window("MonolithPanel", canvas, false);
        var monolithPanel = monolithWindow.AddComponent<MonolithPanel>();
        Label("LabelMonolithTitle", monolithWindow, "STRING_MONOLITH");
        monolithPanel.LabelProgress = Label("LabelMonolithProgress", monolithWindow);
        monolithPanel.ProgressBar = Ui("MonolithProgressBar", monolithWindow).AddComponent<Image>();

        var residenceWindow = Window("ResidencePanel", canvas, false);
        var residencePanel = residenceWindow.AddComponent<ResidencePanel>();
        residencePanel.LabelLevel = Label("LabelResidenceLevel", residenceWindow);
        var needs = new Text[5];
        // Five labels are named LabelNeeds followed by the GoodsType values 0 to 4.
        for (int i = 0; i < needs.Length; i++) needs[i] = Label("LabelNeeds" + (GoodsType)i, residenceWindow);
        residencePanel.LabelNeeds = needs;
        Button("UpgradeButton", residenceWindow, "Residence.Upgrade", "STRING_UPGRADE", true);

        var warningWindow = Window("WarningPanel", canvas, false);
        warningWindow.AddComponent<WarningPanel>().LabelMessage = Label("LabelWarning", warningWindow);

        var initialTutorialWindow = Window("InitialTutorialWindow", canvas, false);
        Label("LabelTutorialQuestion", initialTutorialWindow, "STRING_TUTORIAL_QUESTION");
        // Yes and No share one listener key, so Host.Click accepts the key while either button is
        // visible.
        Button("TutorialYesButton", initialTutorialWindow, "TutorialSystem.SetTutorial", "STRING_YES");
        Button("TutorialNoButton", initialTutorialWindow, "TutorialSystem.SetTutorial", "STRING_NO");
        var tutorialWindow = Window("TutorialWindow", canvas, false);
        var labelTutorial = Label("LabelTutorial", tutorialWindow);
        Button("TutorialNextButton", tutorialWindow, "TutorialSystem.NextTutorial", "STRING_NEXT");

        // The previews of the buildings
        var previews = new PreviewPoolLink[buildingPools.Length];
        // Previews are built in buildingPools order, so previews[i] matches Pools[i] and
        // PreviewLevels[i].
        for (int i = 0; i < buildingPools.Length; i++) previews[i] = Preview(buildingPools[i]);

        // The managers
        var gameManager = Manager<GameManager>();
        // The win, lose and pause windows reach GameManager as Animators, whose Show flag hides or
        // shows them.
        gameManager.WinWindow = winWindow.GetComponent<Animator>();
        gameManager.LoseWindow = loseWindow.GetComponent<Animator>();
        gameManager.PauseWindow = pauseWindow.GetComponent<Animator>();

        var inputManager = Manager<InputManager>();
        inputManager.PlayerMovement = playerMovement;
        inputManager.MainCamera = camera.transform;
        // The InputManager is given the player's movement, the camera transform and a
        // MinTimeToTouch of 0.3.
        inputManager.MinTimeToTouch = 0.3f;

        Manager<Pathfinder>();
        var worldManager = Manager<WorldManager>();
        worldManager.Trees = trees;
        worldManager.Stones = stones;

        var resourcesManager = Manager<ResourcesManager>();
        resourcesManager.ResourcesPanel = resourcesPanel;
        // The resources manager is given the tax interval, both resource pools and the colors for
        // positive and negative values.
        resourcesManager.TimeToProcessTaxes = 60f;
        resourcesManager.PoolOfTrees = trees;
        resourcesManager.PoolOfStones = stones;
        resourcesManager.PositiveValueColor = Color.green;
        resourcesManager.NegativeValueColor = Color.red;

        Manager<StructuresManager>();
        Manager<PopularityManager>().PopularityBar = popularityBar;
        // The load button handed over here is the intro menu's LoadGameButton.
        Manager<PlayerDataManager>().LoadGameButton = loadGameButton.GetComponent<Button>();

        var sound = Manager<SoundEffectsManager>();
        sound.gameObject.AddComponent<AudioSource>();
        sound.MusicSource = new GameObject("Music").AddComponent<AudioSource>();
        sound.MusicSource.clip = new AudioClip("Music");
        sound.AudioIcons = audioIcons;
        sound.MusicIcons = musicIcons;
        var clips = Enum.GetNames(typeof(AudioClipName));
        // One clip per AudioClipName, named after it, in the order Enum.GetNames returns the names
        // (by value).
        sound.AudioClips = Array.ConvertAll(clips, name => new AudioClip(name));

        Manager<UniqueIDSystem>();
        Manager<WorkerManager>();
        var builder = Manager<BuilderManager>();
        builder.Previews = previews;
        // The grey extractor comes with the second level, the monolith with the third.
        builder.PreviewLevels = new[] { 1, 1, 2, 1, 1, 3 };

        var citizenManager = Manager<CitizenManager>();
        citizenManager.CitizenPool = citizens;
        citizenManager.TrailPool = trails;
        citizenManager.LabelPopulation = labelPopulation;
        citizenManager.LabelUnemployed = labelUnemployed;

        // This is the same array, in the same order, that the previews and PreviewLevels follow.
        Manager<PoolOfBuildings>().Pools = buildingPools;

        var tutorial = Manager<TutorialSystem>();
        tutorial.InitialWindow = initialTutorialWindow.GetComponent<Animator>();
        tutorial.TutorialWindow = tutorialWindow.GetComponent<Animator>();
        tutorial.LabelTutorial = labelTutorial;
    }

    static T Manager<T>() where T : Component
    {
        // Each manager gets its own object named after its type, for example a GameObject called
        // GameManager.
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        // Passing false keeps the child's local position at zero, so localPosition values set
        // later are offsets from the parent.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static GameObject Ui(string name, GameObject parent)
    {
        // The RectTransform is what Host.IsUi tests to tell UI objects from world objects.
        var ui = new GameObject(name, typeof(RectTransform));
        if (parent != null) ui.transform.SetParent(parent.transform, false);
        return ui;
    }

    /// <summary>A label; with a key, its text is that key's string.</summary>
    static Text Label(string name, GameObject parent, string key = null)
    {
        var text = Ui(name, parent).AddComponent<Text>();
        // Without a key, the text is left empty for the owning panel to fill.
        if (key != null) text.text = LanguageLoader.GetString(key);
        return text;
    }

    /// <summary>A window or panel, shown and hidden by its Animator's "Show" flag.</summary>
    static GameObject Window(string name, GameObject parent, bool shown)
    {
        var window = Ui(name, parent);
        // The flag is set at creation, so Host.Show and Host.Visible see the right state before
        // any frame runs.
        window.AddComponent<Animator>().SetBool("Show", shown);
        return window;
    }

    static GameObject Button(string name, GameObject parent, string listener, string key, bool blockWhenPaused = false)
    {
        var button = Ui(name, parent);
        var component = button.AddComponent<Button>();
        // This Animator gets no Show flag, so only the windows above a button decide its
        // visibility. PauseButton and DeleteBuildingButton set Show afterwards and so can be
        // hidden themselves.
        button.AddComponent<Animator>();
        button.AddComponent<ButtonActions>().BlockWhenPaused = blockWhenPaused;
        // The text label is a child named Label plus the button name, for example
        // LabelNewGameButton.
        if (key != null) Label("Label" + name, button, key);
        // A shared key collects every button that registers it, in creation order.
        if (!Listeners.ContainsKey(listener)) Listeners[listener] = new List<Button>();
        Listeners[listener].Add(component);
        return button;
    }

    static NeedsIcon Needs(string name, GameObject parent)
    {
        var slot = Ui(name, parent);
        var needs = slot.AddComponent<NeedsIcon>();
        var names = Enum.GetNames(typeof(MaterialType));
        // Each icon is named after its material plus Icon, so Host.Show lists it as an icon. The
        // slider's Bar suffix makes Host.Show list it as a bar.
        needs.Icons = Array.ConvertAll(names, material => Ui(material + "Icon", slot).AddComponent<Image>());
        needs.Slider = Ui(name + "Bar", slot).AddComponent<Image>();
        // HideIcons runs only after Icons and Slider are assigned.
        needs.HideIcons();
        return needs;
    }

    static Sprite[] Sprites(Type kinds)
    {
        // One sprite per enum name, in value order.
        return Array.ConvertAll(Enum.GetNames(kinds), name => new Sprite(name));
    }

    static Pool MakePool(string name, GameObject prefab, int size)
    {
        var pool = new GameObject(name).AddComponent<Pool>();
        pool.Prefab = prefab.transform;
        // Size sets how many copies the pool is configured with.
        pool.Size = size;
        return pool;
    }

    /// <summary>A prefab: kept inactive, so only its pool's copies ever wake.</summary>
    static GameObject Prefab(string name, int layer = 0)
    {
        var prefab = new GameObject(name) { layer = layer };
        prefab.SetActive(false);
        // Each pooled object gets a PoolItem. Host.Show reads a building's pool name through it,
        // and the trail's clip event despawns through it.
        prefab.AddComponent<PoolItem>();
        return prefab;
    }

    static GameObject Tree()
    {
        var tree = Prefab("Tree");
        var resource = tree.AddComponent<Resource>();
        resource.ResourceType = ResourceType.Green;
        resource.Amount = 100;
        var collider = tree.AddComponent<BoxCollider>();
        // The tree's collider is 1 by 1 across and spans y 0 to 3.
        collider.center = new Vector3(0, 1.5f, 0);
        collider.size = new Vector3(1, 3, 1);
        Child("Mesh", tree).AddComponent<TreeWindEffect>();
        return tree;
    }

    static GameObject Stone()
    {
        var stone = Prefab("Stone");
        var resource = stone.AddComponent<Resource>();
        resource.ResourceType = ResourceType.Grey;
        resource.Amount = 100;
        var collider = stone.AddComponent<BoxCollider>();
        collider.center = new Vector3(0, 0.5f, 0);
        // The stone's collider is 1.5 units across each side and spans y 0 to 1.
        collider.size = new Vector3(1.5f, 1, 1.5f);
        Child("Mesh", stone).AddComponent<MeshRenderer>();
        return stone;
    }

    static GameObject Citizen()
    {
        var citizen = Prefab("Citizen");
        citizen.AddComponent<Citizen>();
        citizen.AddComponent<Movement>().MovementSpeed = 0.5f;
        citizen.AddComponent<Brain>();
        // Host.Show counts a citizen only while this Mesh child is active.
        Child("Mesh", citizen).AddComponent<MeshRenderer>();
        Child("pivot", citizen).AddComponent<PivotMovement>();
        return citizen;
    }

    static GameObject Trail()
    {
        var trail = Prefab("Trail");
        trail.AddComponent<Trail>();
        Child("Sprite", trail).AddComponent<SpriteRenderer>();
        // The trail's clip fades it out and gives it back to its pool.
        trail.AddComponent<Animator>().AddEvent("", trail.GetComponent<PoolItem>().Despawn, 2f);
        return trail;
    }

    /// <summary>A building's prefab: its collider on layer 12, the "Mesh", "Warnings" and
    /// "ProductionIcons" children, and the Building with its costs.</summary>
    static GameObject BuildingPrefab(string name, string key, BuildingType type, int green, int yellow, int grey, int expense)
    {
        // Every building prefab is on layer 12, while trees and stones stay on layer 0.
        var prefab = Prefab(name, 12);
        var building = prefab.AddComponent<Building>();
        building.BuildingName = key;
        building.Type = type;
        building.GreenValue = green;
        building.YellowValue = yellow;
        building.GreyValue = grey;
        building.YellowExpense = expense;
        prefab.AddComponent<Animator>();
        var collider = prefab.AddComponent<BoxCollider>();
        collider.center = new Vector3(0, 0.5f, 0);
        // A 5 by 5 footprint spanning y 0 to 1.
        collider.size = new Vector3(5, 1, 5);

        var mesh = Child("Mesh", prefab);
        mesh.AddComponent<MeshRenderer>();
        mesh.AddComponent<Animator>();
        // The particle system is added to the same Mesh child whose Animator Host.Show reads for
        // its working flag.
        mesh.AddComponent<ParticleControl>().ParticleSystem = mesh.AddComponent<ParticleSystem>();

        var signs = Child("Warnings", prefab);
        var warning = signs.AddComponent<Warning>();
        warning.Exclamation = Child("Exclamation", signs);
        // Both warning signs start inactive. Host.Show prints "!" and "upgrade" while they are
        // active.
        warning.Exclamation.SetActive(false);
        warning.Upgrade = Child("Upgrade", signs);
        warning.Upgrade.SetActive(false);

        var icons = Child("ProductionIcons", prefab);
        icons.AddComponent<Animator>();
        var icon = icons.AddComponent<ProductionIcon>();
        icon.Icon = Child("Icon", icons).AddComponent<Image>();
        // Host.Show prints this Amount text before the count of Show triggers.
        icon.AmountProduce = Child("Amount", icons).AddComponent<Text>();
        icon.Green = Color.green;
        icon.Blue = new Color(0.3f, 0.5f, 1f);
        icon.ResourceIcon = new Sprite("Resource");
        return prefab;
    }

    static GameObject Residence()
    {
        // Arguments run green, yellow, grey, then expense: a residence costs 50 green, 100 yellow
        // and 20 grey, with an expense of 0.
        var prefab = BuildingPrefab("Residence", "STRING_RESIDENCE", BuildingType.Residence, 50, 100, 20, 0);
        var consumer = prefab.AddComponent<GoodsConsumer>();
        consumer.UpdateTime = 45f;
        // One demand set per residence level, matching the three meshes below. Each asks only for
        // goods at index 1: 5, then 10, then 15.
        consumer.Demands = new[]
        {
            new NeedsDemands { GoodsDemands = new[] { 0, 5, 0, 0, 0 } },
            new NeedsDemands { GoodsDemands = new[] { 0, 10, 0, 0, 0 } },
            new NeedsDemands { GoodsDemands = new[] { 0, 15, 0, 0, 0 } },
        };
        // A residence is given a YellowProduction of 10, four citizen spawn points and its level
        // meshes.
        var residence = prefab.AddComponent<Residence>();
        residence.YellowProduction = 10;
        var spawnPoints = new Transform[4];
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            spawnPoints[i] = Child("SpawnPoint" + i, prefab).transform;
            // The four spawn points sit at the footprint's corners, half a unit up: i 0 is (-2,
            // -2), 1 is (-2, 2), 2 is (2, -2) and 3 is (2, 2).
            spawnPoints[i].localPosition = new Vector3(i < 2 ? -2 : 2, 0.5f, i % 2 == 0 ? -2 : 2);
        }
        residence.CitizensSpawnPoint = spawnPoints;
        var mesh = prefab.transform.FindChild("Mesh").gameObject;
        residence.ResidencesMesh = new[] { Child("Level1", mesh), Child("Level2", mesh), Child("Level3", mesh) };
        // Only the Level1 mesh starts active; the other two start inactive.
        residence.ResidencesMesh[1].SetActive(false);
        residence.ResidencesMesh[2].SetActive(false);
        // The upgrade clip swaps the mesh for the new level's.
        prefab.GetComponent<Animator>().AddEvent("UpgradeResidence", residence.ChangeResidenceMesh);
        return prefab;
    }

    static GameObject Extractor(string key, ResourceType type)
    {
        // The prefab is named from the resource type, GreenExtractor or GreyExtractor, and costs
        // 20 green, 50 yellow and 10 grey, with an expense of 2.
        var prefab = BuildingPrefab(type + "Extractor", key, BuildingType.Workshop, 20, 50, 10, 2);
        var extractor = prefab.AddComponent<Extractor>();
        extractor.MaxWorkers = 2;
        // Extracts an amount of 10 with an extraction time of 10, and takes up to 2 workers.
        extractor.ResourceToExtract = new ResourceToExtract { Type = type, Amount = 10, ExtractionTime = 10f };
        return prefab;
    }

    static GameObject MaterialsProducer()
    {
        var prefab = BuildingPrefab("MaterialsProducer", "STRING_MATERIALS_PRODUCER", BuildingType.Workshop, 40, 60, 20, 3);
        var producer = prefab.AddComponent<MaterialsProducer>();
        producer.MaxWorkers = 2;
        // Produces 5 Grain with a production time of 10, and takes up to 2 workers.
        producer.Production = new RawMaterialToProduce { Type = MaterialType.Grain, Amount = 5, ProductionTime = 10f };
        return prefab;
    }

    static GameObject GoodsProducer()
    {
        var prefab = BuildingPrefab("GoodsProducer", "STRING_GOODS_PRODUCER", BuildingType.Workshop, 60, 80, 40, 4);
        // Its demand asks for 5 of the first material and nothing of the others, indexed by
        // material.
        prefab.AddComponent<MaterialsConsumer>().MaterialsDemands = new[] { 5, 0, 0, 0, 0 };
        var producer = prefab.AddComponent<GoodsProducer>();
        producer.MaxWorkers = 2;
        producer.Production = new GoodsToProduce { Type = GoodsType.Drink, Amount = 5, ProductionTime = 15f };
        return prefab;
    }

    static GameObject Monolith()
    {
        // The monolith costs 500 of each resource, with an expense of 10, and is of the Scenario
        // type.
        var prefab = BuildingPrefab("Monolith", "STRING_MONOLITH", BuildingType.Scenario, 500, 500, 500, 10);
        var monolith = prefab.AddComponent<Monolith>();
        monolith.MaxWorkers = 4;
        monolith.MonolithMesh = Child("MonolithMesh", prefab).transform;
        return prefab;
    }

    /// <summary>The preview of a pool's building: its first child holds the tinted meshes.</summary>
    static PreviewPoolLink Preview(Pool pool)
    {
        // The preview is named after its pool, for example ResidencePreview, which is the name
        // Host.Show prints. It starts inactive.
        var preview = new GameObject(pool.name + "Preview");
        preview.SetActive(false);
        preview.AddComponent<Animator>();
        // Meshes must stay the first child, with Base as its first child, because Host.Show reads
        // the color at GetChild(0).GetChild(0).
        var meshes = Child("Meshes", preview);
        Child("Base", meshes).AddComponent<MeshRenderer>();
        Child("Roof", meshes).AddComponent<MeshRenderer>();
        var link = preview.AddComponent<PreviewPoolLink>();
        link.ToBuildPool = pool;
        link.BuildingPrefab = pool.Prefab;
        // Red has a green channel of 0, which Host.Show reports as blocked.
        link.BlockedColor = Color.red;
        return link;
    }
}
