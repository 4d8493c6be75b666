// The engine player's part: builds each scene's objects and prefabs from the game's own
// components, with every field the scripts read filled in. No engine scene files are written.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

public static class Scenes
{
    // What `show` prints and which method a slider or dropdown is wired to, for the loaded scene.
    public static readonly List<GameObject> shown = new List<GameObject>();
    public static readonly Dictionary<string, Action<string>> controls = new Dictionary<string, Action<string>>();
    static readonly List<GameObject> roots = new List<GameObject>();
    static List<Level> levels;

    public static void Register()
    {
        levels = new List<Level>
        {
            MakeLevel("Scores", LevelType.Scores, l => l.score = 6),
            MakeLevel("Survive", LevelType.Survive, l => l.time = 15),
            MakeLevel("Sticky", LevelType.SurviveAndScore, l => l.stickyMode = true),
        };
        Engine.scenes.Add(MenuScene);
        for (int i = 1; i <= levels.Count; i++) Engine.scenes.Add(LevelScene);
    }

    static Level MakeLevel(string name, LevelType type, Action<Level> set)
    {
        var level = ScriptableObject.CreateInstance<Level>();
        level.name = name;
        level.levelType = type;
        level.spawnRate = 3f;
        level.colorCount = 3;
        set(level);
        return level;
    }

    // A root is built inactive and woken once the whole scene is filled in.
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent == null) { go.SetActive(false); roots.Add(go); }
        else go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Hidden(GameObject go) { go.SetActive(false); return go; }

    static GameObject Shown(GameObject go) { shown.Add(go); return go; }

    static TextMeshProUGUI Text(string name, GameObject parent, string text = "")
    {
        var t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        t.gameObject.AddComponent<Animator>();
        return t;
    }

    static Material Mat(string name, Color color) => new Material(name) { color = color };

    static void Begin()
    {
        shown.Clear();
        controls.Clear();
        roots.Clear();
    }

    static void Wake(GameObject prefabs)
    {
        foreach (var r in roots) if (r != prefabs) r.SetActive(true);
    }

    static AudioManager Audio()
    {
        var mixer = new AudioMixer { groups = new[] { new AudioMixerGroup("Master") } };
        var sounds = new List<Sound>();
        foreach (var name in new[] { "BG", "1", "2", "3" })
            sounds.Add(new Sound { name = name, clip = new AudioClip(name, 120f), volume = 0.8f, loop = true, mix = Sound.Mixer.Music });
        foreach (var name in new[] { "bam", "ButtonClick", "effectVolume", "Rain", "Spawn", "SlowMo", "Tetrum", "TetrisPlace", "line",
                                     "Good", "Nice", "Amazing", "Super", "What", "Limitless" })
            sounds.Add(new Sound { name = name, clip = new AudioClip(name, 1f), volume = 1f, pitch = name == "bam" ? 0.6f : 1f, mix = Sound.Mixer.Effect });
        var audio = Obj("AudioManager").AddComponent<AudioManager>();
        audio.sounds = sounds.ToArray();
        audio.audioMixer = mixer;
        return audio;
    }

    static GameObject Camera(float x, float y)
    {
        var cam = Obj("Main Camera", null, x, y);
        var c = cam.AddComponent<Camera>();
        c.orthographicSize = 8f;
        cam.AddComponent<Animator>();
        return cam;
    }

    // Explosion: a holder that goes once its flying bits have left the camera.
    static GameObject Explosion(GameObject prefabs)
    {
        var holder = Obj("Explosion", prefabs);
        holder.AddComponent<OffScreenDestroyer>();
        for (int i = 0; i < 6; i++)
        {
            var bit = Obj("Bit", holder);
            bit.AddComponent<MeshRenderer>();
            bit.AddComponent<Rigidbody2D>();
            bit.AddComponent<ExplosionParticles>();
        }
        return holder;
    }

    public static void MenuScene()
    {
        Begin();
        var prefabs = Obj("Prefabs");
        var explosion = Explosion(prefabs);
        Camera(3, 6);
        var audio = Audio();
        Obj("Rain").AddComponent<RainSound>();
        Obj("Background", null, 0, 6).AddComponent<Paralax>();

        var canvas = Obj("Canvas");
        var titles = new List<TextMeshProUGUI> { Text("Title", canvas, "CUBES"), Text("Subtitle", canvas, "match three") };
        var continueButton = Shown(Obj("ContinueButton", canvas));
        var newGame = Shown(Obj("NewGameButton", canvas));
        var shake = newGame.AddComponent<Animator>();
        for (int i = 0; i < 3; i++) Obj("ButtonPiece", newGame, i - 1, 0).AddComponent<ExplodeMenu>().particle = explosion;
        var confirmation = Shown(Obj("ConfirmationPanel", canvas));
        confirmation.AddComponent<Particles>().pressedButton = newGame;
        Hidden(confirmation);
        var fade = Obj("Fade", canvas).AddComponent<Animator>();
        Shown(Obj("QuitButton", canvas));

        var optionsPanel = Obj("OptionsPanel", canvas);
        var options = optionsPanel.AddComponent<Options>();
        options.resoliutionDropdown = Obj("Resolution", optionsPanel).AddComponent<TMP_Dropdown>();
        options.effectSl = Obj("EffectVolume", optionsPanel).AddComponent<Slider>();
        options.musicSl = Obj("MusicVolume", optionsPanel).AddComponent<Slider>();
        options.effectSl.onValueChanged.AddListener(options.SetEffectVolume);
        options.musicSl.onValueChanged.AddListener(options.SetMusicVolume);
        options.resoliutionDropdown.onValueChanged.AddListener(options.SetResoliution);
        controls["Options.SetEffectVolume"] = v => options.effectSl.value = Parse(v);
        controls["Options.SetMusicVolume"] = v => options.musicSl.value = Parse(v);
        controls["Options.SetResoliution"] = v => options.resoliutionDropdown.value = int.Parse(v);

        var cubes = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            var cube = Obj("MenuCube", null, 1 + i * 1.5f, 9);
            cube.tag = "Cube";
            cube.AddComponent<MeshRenderer>().sharedMaterial = Mat("Cube", new ColorList().colors[i]);
            cubes.Add(cube);
        }

        var start = Obj("StartGame").AddComponent<StartGame>();
        start.continueButton = continueButton;
        start.pressedButton = newGame;
        start.confirmation = confirmation;
        start.animShake = shake;
        start.animFadeOut = fade;
        start.buttonCubes = cubes;
        start.textNames = titles;
        Wake(prefabs);
    }

    static float Parse(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    // A gamezone cube: collider, body, renderer, trail, animator, match logic, four side probes.
    static GameObject Cube(string name, GameObject parent, float x, float y, GameObject explosion, Type colorer, bool control)
    {
        var cube = Obj(name, parent, x, y);
        cube.tag = "Cube";
        cube.layer = LayerMask.NameToLayer("Cube");
        cube.AddComponent<BoxCollider2D>();
        // A waiting form floats; Control.Start gives it gravity once it is spawned.
        cube.AddComponent<Rigidbody2D>().gravityScale = control ? 0f : 1f;
        cube.AddComponent<MeshRenderer>().sharedMaterial = Mat("Cube", Color.white);
        cube.AddComponent<TrailRenderer>().enabled = false;
        cube.AddComponent<Animator>();
        if (colorer == typeof(DropSlowMo)) cube.AddComponent<DropSlowMo>();
        if (colorer == typeof(RandomColor)) cube.AddComponent<RandomColor>();
        var chainFx = Obj("ChainEffect", cube).AddComponent<ParticleSystem>();
        var collisions = cube.AddComponent<CubeCollisions>();
        collisions.particle = explosion;
        collisions.connectChainVisual = Obj("BreakEffect", cube).AddComponent<ParticleSystem>();
        collisions.hitR = Probe("ProbeRight", cube, 0.55f, 0, 0.1f, 0.5f);
        collisions.hitL = Probe("ProbeLeft", cube, -0.55f, 0, 0.1f, 0.5f);
        collisions.hitUp = Probe("ProbeUp", cube, 0, 0.55f, 0.5f, 0.1f);
        collisions.hitDown = Probe("ProbeDown", cube, 0, -0.55f, 0.5f, 0.1f);
        if (control) cube.AddComponent<Control>().enabled = false;
        var stick = cube.AddComponent<Stick>();
        stick.detonatorVisual = Hidden(Obj("Detonator", cube));
        stick.connectChainVisual = chainFx;
        stick.lineRenderer = cube.AddComponent<LineRenderer>();
        cube.AddComponent<SlowMotionPower>().specialParticles = Hidden(Obj("SlowMoParticles", cube));
        return cube;
    }

    static Collider2D Probe(string name, GameObject cube, float x, float y, float w, float h)
    {
        var probe = Obj(name, cube, x, y).AddComponent<BoxCollider2D>();
        probe.isTrigger = true;
        probe.size = new Vector2(w, h);
        return probe;
    }

    // A group of three cubes held together by fixed joints, coloured by CubeColorControl.
    static GameObject Form(string name, GameObject prefabs, GameObject explosion, Vector2[] cells)
    {
        var form = Obj(name, prefabs);
        var control = form.AddComponent<CubeColorControl>();
        control.cubes = new GameObject[cells.Length];
        for (int i = 0; i < cells.Length; i++)
        {
            control.cubes[i] = Cube("Cube", form, cells[i].x, cells[i].y, explosion, null, true);
            if (i > 0) control.cubes[i].AddComponent<FixedJoint2D>().connectedBody = control.cubes[i - 1].GetComponent<Rigidbody2D>();
        }
        return form;
    }

    static GameObject Wall(string name, float x, float y, float w, float h)
    {
        var wall = Obj(name, null, x, y);
        wall.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return wall;
    }

    public static void LevelScene()
    {
        Begin();
        var prefabs = Obj("Prefabs");
        var explosion = Explosion(prefabs);
        var camera = Camera(5, 6);
        Audio();

        // Gamezone forms.
        var line = Form("FormLine", prefabs, explosion, new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0) });
        var corner = Form("FormCorner", prefabs, explosion, new[] { new Vector2(0, 1), new Vector2(0, 0), new Vector2(1, 0) });
        var bomb = Obj("Bomb", prefabs);
        bomb.AddComponent<BoxCollider2D>();
        bomb.AddComponent<Rigidbody2D>().gravityScale = 0f;
        bomb.AddComponent<MeshRenderer>().sharedMaterial = Mat("Bomb", Color.black);
        bomb.AddComponent<Bomb>().particle = explosion;
        bomb.AddComponent<Control>().enabled = false;
        var slowMo = Cube("SlowMoCube", prefabs, 0, 0, explosion, typeof(DropSlowMo), true);
        var tetrum = Cube("GamezoneCube", prefabs, 0, 0, explosion, typeof(RandomColor), false);

        // Tetris mode: grid cube, grid cells, rows, the grid, forms and their spawner.
        var gridCube = Obj("GridCube", prefabs);
        gridCube.AddComponent<MeshRenderer>().sharedMaterial = Mat("Grid", Color.gray);
        gridCube.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
        gridCube.AddComponent<TetrisCube>().tetrum = tetrum;
        var cell = Obj("GridCell", prefabs);
        cell.AddComponent<TetrisGrid>().cube = gridCube;
        var cellArea = cell.AddComponent<BoxCollider2D>();
        cellArea.isTrigger = true;
        cellArea.size = new Vector2(0.1f, 0.1f);
        var row = Obj("GridRow", prefabs);
        row.AddComponent<RowGenerator>().element = cell;
        var grid = Obj("Grid", prefabs);
        grid.AddComponent<ColumnGenerator>().row = row;
        var tetrisForms = new List<GameObject>();
        foreach (var (name, cells) in new[]
        {
            ("TetrisI", new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0) }),
            ("TetrisL", new[] { new Vector2(-1, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) }),
            ("TetrisO", new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) }),
        })
        {
            var form = Obj(name, prefabs);
            form.AddComponent<TetrisControl>();
            foreach (var c in cells)
            {
                var piece = Obj("TetrisCube", form, c.x, c.y);
                piece.AddComponent<MeshRenderer>().sharedMaterial = Mat("Tetris", Color.magenta);
                piece.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
                piece.AddComponent<TetrisCube>().tetrum = tetrum;
            }
            tetrisForms.Add(form);
        }
        var tetrisSpawner = Obj("TetrisSpawner", prefabs, 3, 10);
        var spawnTetris = tetrisSpawner.AddComponent<SpawnTetris>();
        spawnTetris.forms = tetrisForms.ToArray();
        spawnTetris.preSpawnPosition = Obj("Next", tetrisSpawner, 8, -5).transform;

        // UI.
        var canvas = Obj("Canvas");
        var levelText = Text("Level", canvas);
        var goalText = Text("Goal", canvas);
        var scoreText = Text("Score", canvas);
        var bigScore = Text("BigScore", canvas, "0");
        var bonus = Text("Bonus", canvas);
        var bonusName = Text("BonusName", canvas);
        var bonusCounter = Text("BonusCounter", canvas, "0");
        var multiplier = Hidden(Text("Multiplier", canvas).gameObject);
        var completed = Hidden(Text("LevelCompleted", canvas, "Level completed").gameObject);
        var win = Shown(Obj("WinPanel", canvas));
        var oldHigh = Text("OldHighScore", win);
        var yourHigh = Text("YourHighScore", win);
        var newHigh = Hidden(Text("NewHighScore", win, "New high score!").gameObject);
        Hidden(win);
        var lost = Hidden(Shown(Obj("LosePanel", canvas)));
        var pausePanel = Hidden(Shown(Obj("PausePanel", canvas)));
        var tetrisCombo = Hidden(Text("TetrisCombo", canvas).gameObject);
        var powerFill = Obj("PowerFill", canvas).AddComponent<Image>();
        powerFill.fillAmount = 0f;
        var tetrisButton = Obj("TetrisButton", canvas).AddComponent<Button>();
        tetrisButton.enabled = false;

        // Play area: boundRow columns by boundHeight rows on whole units from (0,0).
        var floor = Wall("Floor", 3, -1, 9, 1);
        floor.AddComponent<BottomGamezoneParticles>().particles = floor.AddComponent<ParticleSystem>();
        Wall("LeftWall", -1, 6, 1, 30);
        Wall("RightWall", 7, 6, 1, 30);
        var preSpawn = Obj("PreSpawn", null, 11, 8);

        var rules = Obj("GameRules", null, 3, 11);
        var gameRules = rules.AddComponent<GameRules>();
        // A private [SerializeField] list, filled as the engine fills serialized fields.
        typeof(GameRules).GetField("levels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(gameRules, levels);
        gameRules.score = scoreText;
        gameRules.goalText = goalText;
        gameRules.level = levelText;
        gameRules.bigScore = bigScore;
        gameRules.oldHighScore = oldHigh;
        gameRules.yourHighScore = yourHigh;
        gameRules.newHighScore = newHigh;
        gameRules.gameWin = win;
        gameRules.gameLost = lost;
        var spawn = rules.AddComponent<Spawn>();
        spawn.forms = new[] { line, corner, line, corner, bomb, slowMo };
        spawn.preSpawnPosition = preSpawn.transform;
        var area = rules.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.offset = new Vector2(0, 0.6f);
        area.size = new Vector2(7, 2);

        var score = Obj("ScoreSystem").AddComponent<ScoreSystem>();
        score.bonus = bonus;
        score.bonusName = bonusName;
        score.bonusCounter = bonusCounter;
        score.multiplierUI = multiplier;
        score.levelCompletedGm = completed;

        var post = Obj("PostProcess");
        post.AddComponent<PostProcessVolume>().profile = Profile("Normal");
        var postManager = post.AddComponent<PostProcessingManager>();
        postManager.slowMoPP = Profile("SlowMo");
        postManager.tetrisModePP = Profile("Tetris");
        var power = Obj("PowerManager").AddComponent<PowerManager>();
        power.normalPostProcess = post;
        power.slowMoPP = postManager.slowMoPP;
        Obj("Assets").AddComponent<Assets>().assets = new List<GameObject> { powerFill.gameObject, tetrisButton.gameObject };

        var tetris = Obj("TetrisModeManager").AddComponent<TetrisModeManager>();
        tetris.tetrisSpawn = tetrisSpawner;
        tetris.gridManager = grid;
        tetris.destroyMaterial = Mat("Destroy", Color.white);
        tetris.comboGO = tetrisCombo;

        Obj("PauseMenu").AddComponent<PauseMenu>().pausePanel = pausePanel;
        Wake(prefabs);
    }

    static PostProcessProfile Profile(string name)
    {
        var p = ScriptableObject.CreateInstance<PostProcessProfile>();
        p.name = name;
        return p;
    }
}
