/*
 * Builds the game's whole scene in code and wires it into the scripts' fields. An inactive
 * "Prefabs" root holds the templates: characters, bracelets, two enemies and four road patterns.
 * Live roots hold the level, spawn points, player, enemy slots, chased enemies and blocks, camera
 * rig, canvas panels and shop room. Build creates everything and then assigns it to Player,
 * GameManager and LevelCompleteShopManager, so it must run before those scripts look anything up;
 * Game.Open passes it to Engine.Open for that reason. Every other builder goes through Obj, so all
 * offsets are relative to the parent's world position.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Builds the game's one scene in code, with the objects and fields the scripts look up. Art is blank.
public static class Scene
{
    /// <summary>
    /// PlayerSpeed and EnemySpeed go into Player.Speed and Enemy.Speed. Mass and Drag go into every
    /// racer's Rigidbody, including the enemy templates.
    /// </summary>
    public const float PlayerSpeed = 900f, EnemySpeed = 550f, Mass = 1f, Drag = 1.5f;

    /// <summary>
    /// Offsets are added to the parent's world position, not to the origin. For example, a Spot
    /// made with (0, 2.5, 0) under Block 1 at (6, 0, 22) lands at (6, 2.5, 22). Passing active
    /// false hides the object and everything later built under it.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        go.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y, z);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// A collider-only object used for roofs, walls and obstacles. Scripts and tests tell obstacle
    /// kinds apart by trigger and layer: Slide 12, JumpBoost 11, MeshCollider 13, FinishLine 14.
    /// </summary>
    public static GameObject Box(string name, GameObject parent, float x, float y, float z, float width, float height, float depth, bool trigger = false, int layer = 0)
    {
        GameObject go = Obj(name, parent, x, y, z);
        go.layer = layer;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(width, height, depth);
        box.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// The text defaults to empty, which is what the scripts fill in later.
    /// </summary>
    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Each name becomes a child of the previous one, prefixed "mixamorig:", and the deepest object
    /// is returned. So Hips, Spine, Spine1, Spine2 returns Spine2, four levels down.
    /// </summary>
    static GameObject Chain(GameObject parent, params string[] names)
    {
        foreach (string n in names) parent = Obj("mixamorig:" + n, parent);
        return parent;
    }

    /// <summary>
    /// An Animator on the root plus a bone tree. Both arm chains hang from Spine2 and end in
    /// LeftHand and RightHand.
    /// </summary>
    static GameObject Character(string name, GameObject parent, float x = 0)
    {
        GameObject ch = Obj(name, parent, x);
        ch.AddComponent<Animator>();
        GameObject spine = Chain(ch, "Hips", "Spine", "Spine1", "Spine2");
        Chain(spine, "LeftShoulder", "LeftArm", "LeftForeArm", "LeftHand");
        Chain(spine, "RightShoulder", "RightArm", "RightForeArm", "RightHand");
        return ch;
    }

    // A racer: body, box and layer 8; child 0 holds the crown and the character.
    static GameObject Racer(string name, GameObject parent, float x, float y, float z, bool active = true)
    {
        // Child order under Model matters. Crown is child 0 (hidden) and Character is child 1.
        // Game.Animator reads GetChild(0).GetChild(1), and the ranking test reads
        // GetChild(0).GetChild(0) for the crown.
        GameObject racer = Obj(name, parent, x, y, z, active);
        racer.layer = 8;
        Rigidbody body = racer.AddComponent<Rigidbody>();
        body.mass = Mass;
        body.drag = Drag;
        racer.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1f, 0.6f);
        GameObject model = Obj("Model", racer);
        Obj("Crown", model, active: false);
        Character("Character", model);
        return racer;
    }

    /// <summary>
    /// Used both for the prefab templates and for the chased enemies. After Model (child 0) come
    /// Shadow (child 1) and Label (child 2), whose texts are Rank (0) and Name (1); the tests read
    /// exactly these indices.
    /// </summary>
    public static GameObject Enemy(string name, GameObject parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject enemy = Racer(name, parent, x, y, z, active);
        enemy.AddComponent<Enemy>().Speed = EnemySpeed;
        Obj("Shadow", enemy);
        GameObject label = Obj("Label", enemy);
        Label("Rank", label);
        Label("Name", label);
        return enemy;
    }

    // Two roofs of a pattern, 16 long with gaps of 4; END is where the next pattern starts.
    static GameObject Pattern(string name, GameObject parent, float secondRoof)
    {
        // Worked numbers: Building 1 is centred at z 8 with depth 16, so it spans z 0 to 16 with
        // its top at y 0. Building 2 spans z 20 to 36 with its top at secondRoof. The respawn
        // points sit 1 above each roof, and END at z 40 is where the next pattern is attached.
        GameObject pattern = Obj(name, parent);
        Box("Building 1", pattern, 0, -10, 8, 20, 20, 16);
        Box("Building 2", pattern, 0, secondRoof - 10, 28, 20, 20, 16);
        GameObject respawn = Obj("Respawn", pattern);
        // Only this parent is tagged; the fog test expects a fallen racer at its child Point 2,
        // (0, 1, 22).
        respawn.tag = "Respawn";
        Obj("Point 1", respawn, 0, 1, 2);
        Obj("Point 2", respawn, 0, secondRoof + 1, 22);
        Obj("END", pattern, 0, 0, 40);
        return pattern;
    }

    public static void Build()
    {
        // An inactive root keeps every template out of the active hierarchy. A copy made with
        // Instantiate keeps the template's own active flag, which is true, so it becomes live
        // under an active parent.
        GameObject prefabs = Obj("Prefabs", null, active: false);
        // The template index is what the "Selected" pref picks; a test with Selected 2 expects
        // "Character 2" on the player.
        GameObject[] characters = Enumerable.Range(0, 3).Select(i => Character("Character " + i, prefabs)).ToArray();
        GameObject[] bracelets = Enumerable.Range(0, 2).Select(i => Obj("Bracelet " + i, prefabs)).ToArray();
        GameObject[] enemyPrefabs = { Enemy("Enemy Red", prefabs), Enemy("Enemy Blue", prefabs) };
        // Patterns 0 and 2 have a flat second roof; 1 and 3 raise it by 1. The tests expect level
        // 0 to use Pattern 0, level 2 to use Pattern 1, and later levels to draw from Patterns 2
        // and 3.
        GameObject[] patterns = { Pattern("Pattern 0", prefabs, 0), Pattern("Pattern 1", prefabs, 1), Pattern("Pattern 2", prefabs, 0), Pattern("Pattern 3", prefabs, 1) };
        // Obstacles are placed relative to their pattern. Slide sits over the first roof at z 10,
        // billboard_mesh over the second roof at z 24. On Pattern 3, JumpBoost sits at z 12 and
        // MeshCollider at z 31, 1.5 up, above the raised roof whose top is at y 1.
        Box("Slide", patterns[2], 0, 0.6f, 10, 20, 0.4f, 1, true, 12);
        Box("billboard_mesh", patterns[2], 0, 0.5f, 24, 20, 2, 0.2f, true);
        Box("JumpBoost", patterns[3], 0, 0.5f, 12, 20, 1, 1, true, 11);
        Box("MeshCollider", patterns[3], 0, 1.5f, 31, 20, 1, 0.2f, true, 13);

        GameObject level = Obj("Level", null);
        GameObject patternPosition = Obj("PatternPosition", level);
        // Centred at z 400 and 1000 deep, so it spans z -100 to 900 with its top at y -7.5. That
        // puts it under every roof, where falling racers meet it.
        Box("VerticalFog", level, 0, -8, 400, 60, 1, 1000);
        // Starts at the origin; the tests expect GameManager to move it to 40 per pattern, so z 40
        // for one pattern and z 80 for two.
        GameObject finishLine = Box("FinishLine", level, 0, 0, 0, 30, 10, 1, true, 14);
        GameObject finishBuildings = Obj("FinishLineBuildings", level);
        Box("Building Finish", finishBuildings, 0, -10, 10, 20, 20, 20);
        Box("FinishWall", finishBuildings, 0, 5, 20.5f, 20, 10, 1);
        GameObject spawns = Obj("Spawns", null);
        // Ten points at y 1, 20 apart along z: 2, 22, and so on up to 182.
        for (int i = 0; i < 10; i++) Obj("Spawn " + i, spawns, 0, 1, 2 + 20 * i);

        // Starts at z 2, the value the tests check stays unchanged until the play button.
        GameObject player = Racer("Player", null, 0, 0.5f, 2);
        Player p = player.AddComponent<Player>();
        p.Speed = PlayerSpeed;
        p.players = characters;
        p.Breclets = bracelets;
        GameObject effects = Obj("Effects", player);
        // All eight particle systems share the Effects object. Each AddComponent returns a
        // separate system, so one can be checked by its isPlaying flag.
        p.Run = effects.AddComponent<ParticleSystem>();
        p.jump = effects.AddComponent<ParticleSystem>();
        p.land = effects.AddComponent<ParticleSystem>();
        p.jumpleft = effects.AddComponent<ParticleSystem>();
        p.jumpright = effects.AddComponent<ParticleSystem>();
        p.Speedup = effects.AddComponent<ParticleSystem>();
        p.speedlines = effects.AddComponent<ParticleSystem>();
        p.bigjump = effects.AddComponent<ParticleSystem>();

        GameObject enemies = Obj("Enemies", null);
        // One slot per lane, all at z 2. Each Placeholder's EnemyChange replaces itself with a
        // copy of one enemy template at the slot's position.
        float[] lanes = { -4.5f, -2, 2.5f, 4 };
        for (int i = 0; i < lanes.Length; i++)
        {
            GameObject slot = Obj("Slot " + (i + 1), enemies, lanes[i], 0.5f, 2);
            Obj("Placeholder", slot).AddComponent<EnemyChange>().Enemies = enemyPrefabs;
        }
        GameObject chased = Obj("ChasedEnemies", null);
        GameObject blocks = Obj("Blocks", null);
        // Chased 1 and 2 start hidden. Block 1 is at (6, 0, 22) and Block 2 at (-6, 0, 42), each
        // with a Spot 2.5 above it; a test expects Chased 1 to reach Block 1's spot.
        for (int i = 0; i < 2; i++)
        {
            Enemy("Chased " + (i + 1), chased, active: false);
            Obj("Spot", Obj("Block " + (i + 1), blocks, 6 - 12 * i, 0, 22 + 20 * i), 0, 2.5f, 0);
        }

        // Starts at the same offset that CameraFollow keeps from the player. The rig's Animator is
        // added disabled.
        GameObject rig = Obj("CameraRig", null, 0, 3, -6);
        CameraFollow follow = rig.AddComponent<CameraFollow>();
        follow.target = player.transform;
        follow.offset = new Vector3(0, 3, -6);
        rig.AddComponent<Animator>().enabled = false;
        GameObject mainCamera = Obj("Main Camera", rig);
        // The tag is what Camera.main looks for.
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>();

        GameObject canvas = Obj("Canvas", null);
        GameObject gamePanel = Obj("GamePanel", canvas);
        // WinPanel and LosePanel sit inside EndPanel and all three start hidden, so showing a
        // result needs both the panel and EndPanel turned on.
        GameObject endPanel = Obj("EndPanel", canvas, active: false);
        GameObject winPanel = Obj("WinPanel", endPanel, active: false);
        GameObject chestBox = Obj("ChestBox", winPanel);
        chestBox.AddComponent<Animator>();
        Obj("Open", chestBox, active: false);
        // Each key has Frame (child 0), Key (child 1) and Glow (child 2); the last two start
        // hidden.
        GameObject[] keys = Enumerable.Range(1, 3).Select(i => Obj("Key " + i, winPanel)).ToArray();
        foreach (GameObject key in keys)
        {
            key.AddComponent<Animator>();
            Obj("Frame", key);
            Obj("Key", key, active: false);
            Obj("Glow", key, active: false);
        }
        GameObject managerObject = Obj("GameManager", null);
        GameManager gm = managerObject.AddComponent<GameManager>();
        gm.FinishLine = finishLine;
        gm.FinishLineBuildings = finishBuildings;
        gm.canvas = canvas;
        gm.GamePanel = gamePanel;
        gm.EndPanel = endPanel;
        gm.WinPanel = winPanel;
        // These four panels are created right here and are reachable only through GameManager's
        // fields. All start hidden.
        gm.LosePanel = Obj("LosePanel", endPanel, active: false);
        gm.PausePanel = Obj("PausePanel", canvas, active: false);
        gm.RatePanel = Obj("RatePanel", canvas, active: false);
        gm.CompleteGame = Obj("CompleteGamePanel", canvas, active: false);
        gm.PatternPosition = patternPosition;
        gm.Enemies = enemies;
        gm.ChasedEnemy = chased;
        gm.WinInstantLootButton = Obj("InstantLootButton", winPanel);
        gm.WinLootButton = Obj("LootButton", winPanel, active: false);
        gm.WinChestBox = chestBox;
        gm.WinContinueButton = Obj("ContinueButton", winPanel);
        gm.playeButton = Obj("PlayButton", gamePanel);
        gm.StageText = Label("Stage", gamePanel);
        gm.PlayerPositiontext = Label("Position", gamePanel);
        gm.coinstext = Label("Coins", gamePanel);
        gm.ProgressImage = Obj("Progress", gamePanel).AddComponent<Image>();
        gm.CompletepanelStageText = Label("CompleteStage", endPanel);
        gm.FinatPositionText = Label("FinalPosition", endPanel);
        gm.FinalThText = Label("FinalTh", endPanel);
        gm.FinalPlaceText = Label("FinalPlace", endPanel);
        gm.completeparticle = Obj("Confetti", canvas).AddComponent<ParticleSystem>();
        gm.Patterns = patterns;
        gm.Keys = keys;

        // Placed at x 100, away from the course. The nine previews stand 3 apart, at x 100, 103,
        // and so on up to 124.
        GameObject room = Obj("ShopRoom", null, 100);
        GameObject shopObject = Obj("LevelCompleteShop", canvas);
        LevelCompleteShopManager shop = shopObject.AddComponent<LevelCompleteShopManager>();
        shop.players = Enumerable.Range(0, 9).Select(i => Character("Preview " + i, room, 3 * i)).ToArray();
        shop.Camera = Obj("ShopCamera", room, 0, 2, -5);
        GameObject loot = Obj("LootPanel", canvas, active: false);
        shop.subShopPanel = loot;
        // Nine chest buttons, each built by Chest.
        shop.Buttons = Enumerable.Range(1, 9).Select(i => Chest("Chest " + i, loot)).ToArray();
        shop.keys = Enumerable.Range(1, 3).Select(i => Obj("ShopKey " + i, loot)).ToArray();
        // Ten bare sprites named Trail 0 to Trail 9. They are created directly, not attached to
        // any object.
        shop.trais = Enumerable.Range(0, 10).Select(i => new Sprite { name = "Trail " + i }).ToArray();
        shop.Get3xButton = Obj("Get3xButton", loot, active: false);
        shop.chooseText = Obj("ChooseText", loot);
        shop.BestSkin = Obj("BestSkin", loot, active: false);
        shop.BestTrail = Obj("BestTrail", loot, active: false);
        shop.BestTrail.AddComponent<Image>();
        shop.Coinstext = Label("ShopCoins", loot);
        shop.FinishLine = finishLine;
        shop.FinishLineBuildings = finishBuildings;
        shop.canvas = canvas;
        shop.GamePanel = gamePanel;
        shop.EndPanel = endPanel;
    }

    // A chest button: 0 lock, 1 coins (amount, animator, canvas group), 2 skin, 3 trail.
    static GameObject Chest(string name, GameObject parent)
    {
        // Only Lock starts visible; Coins, Skin and Trail are hidden until a chest is opened.
        GameObject chest = Obj(name, parent);
        chest.AddComponent<Button>();
        Obj("Lock", chest).AddComponent<Animator>();
        GameObject coins = Obj("Coins", chest, active: false);
        Label("Amount", coins);
        coins.AddComponent<Animator>();
        coins.AddComponent<CanvasGroup>();
        Obj("Skin", chest, active: false);
        GameObject trail = Obj("Trail", chest, active: false);
        trail.AddComponent<Image>();
        trail.AddComponent<Animator>();
        return chest;
    }
}
