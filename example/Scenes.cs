// The host's part that Unity's scenes and prefabs did: what each of the game's three scenes holds, built in code,
// with blank sprites and silent sounds. Level 1's layout is drawn in README.md.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
    /// <summary>
    /// The order matters, because the game loads level 0 as the menu, 1 as the playing level and 2
    /// as the ending.
    /// </summary>
    public static void Register() {
        Host.AddLevel("MainMenu", Menu);
        Host.AddLevel("Level1", Level);
        Host.AddLevel("Ending", Ending);
    }

    /// <summary>
    /// Parents with worldPositionStays false and then sets localPosition, so x and y are relative
    /// to the parent, or world coordinates when there is no parent.
    /// </summary>
    static GameObject Make(string name, float x, float y, Transform parent = null) {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Ui(string name, GameObject parent) {
        GameObject g = new GameObject(name, typeof(RectTransform));
        g.transform.SetParent(parent.transform, false);
        return g;
    }

    /// <summary>
    /// Each renderer gets its own blank sprite with bounds extents of 0.5, so code that reads the
    /// sprite's size finds a 1 by 1 unit square.
    /// </summary>
    static SpriteRenderer Draw(GameObject g) {
        SpriteRenderer r = g.AddComponent<SpriteRenderer>();
        r.sprite = new Sprite();
        return r;
    }

    static Sprite[] Sprites(int n) {
        Sprite[] sprites = new Sprite[n];
        for (int i = 0; i < n; i++) sprites[i] = new Sprite();
        return sprites;
    }

    static BoxCollider2D Box(GameObject g, float width, float height, bool trigger) {
        BoxCollider2D c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(width, height);
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>
    /// Builds an object holding a particle system and returns whatever Host.Prefab gives back for
    /// it, which callers store as their effect.
    /// </summary>
    static GameObject Effect(string name) {
        GameObject g = new GameObject(name);
        g.AddComponent<ParticleSystem>();
        return Host.Prefab(g);
    }

    static void Menu() {
        GameObject menu = new GameObject("MainMenu");
        // Game.Run and Game.Status read activeSelf on resumeBtn and delDataBtn, so both must be
        // assigned here.
        MainMenu m = menu.AddComponent<MainMenu>();
        m.skin = new GUISkin();
        m.MainMenuGUI = menu.AddComponent<Canvas>();
        Make("NewGame", 0, 1, menu.transform).AddComponent<Selectable>();
        m.resumeBtn = Make("ResumeGame", 0, 0, menu.transform).AddComponent<Selectable>();
        m.delDataBtn = Make("DeleteSavedData", 0, -1, menu.transform).AddComponent<Selectable>();
    }

    static void Ending() {
        EndingManager e = new GameObject("Ending").AddComponent<EndingManager>();
        e.WinUI = Make("Win", 0, 0, e.transform);
        // Both outcomes start hidden, so the status shows an empty ending until one of them is
        // activated.
        e.WinUI.SetActive(false);
        e.LoseUI = Make("Lose", 0, 0, e.transform);
        e.LoseUI.SetActive(false);
        // This LoadMainMenu component is what the Load command finds and calls.
        Make("MainMenuButton", 0, -2, e.transform).AddComponent<LoadMainMenu>();
    }

    static void Wall(string name, float x, float y, float width, float height) {
        GameObject g = Make(name, x, y);
        g.tag = "World";
        g.layer = LayerMask.NameToLayer("ground");
        Box(g, width, height, false);
    }

    static void Level() {
        Make("Main Camera", 0, 3).AddComponent<Camera>().tag = "MainCamera";
        // Centred at y -0.5 and 1 high, the ground's top is at y 0, and it spans x -20 to 20.
        Wall("Ground", 0, -0.5f, 40, 1);
        // Each side wall is 0.5 wide at ±20.25, so its inner face is at ±20, and it rises from y 0
        // to 8.
        Wall("WallLeft", -20.25f, 4, 0.5f, 8);
        Wall("WallRight", 20.25f, 4, 0.5f, 8);
        // Spans y 0 to 2 at x 11, between FerretB's loop (x 3 to 9) and the goat at x 15.
        Wall("GoatWall", 11, 1, 0.5f, 2);
        // Covers x -7 to -1 with its top at y 3.75, where FerretC walks.
        Wall("Ledge", -4, 3.5f, 6, 0.5f);
        Owl();
        Trap<BoxTrap>("BoxLying", -12, 0, true);
        Trap<TubeTrap>("TubeLying", -14.5f, 0, true);
        Trap<HammockTrap>("HammockLying", -17, 0, true);

        // The posts' trigger is 1.5 by 2 around (-6, 1.2), and the arrow above them starts hidden.
        GameObject posts = Make("Posts", -6, 1.2f);
        posts.tag = "HammockPosts";
        Box(posts, 1.5f, 2, true);
        Draw(posts);
        posts.AddComponent<HammockPosts>().ActiveArrow = Make("PostsArrow", -6, 2.8f);
        Draw(posts.GetComponent<HammockPosts>().ActiveArrow).gameObject.SetActive(false);

        // Not placed in the level: it is one prefab shared by all ferrets, with three blank
        // present sprites.
        GameObject present = new GameObject("Present");
        Draw(present);
        present.AddComponent<PresentThrower>().presents = Sprites(3);
        Host.Prefab(present);
        GameObject hearts = Effect("Hearts");
        // FerretA walks a path that does not loop, starting at the safe node A0 and waiting at A1
        // with parameter "1".
        Ferret("FerretA", -4, 0.3f, false, 4, present, hearts, Node("A0", -9, 0.3f, PathNode.NodeAction.Walk, true),
            Node("A1", -7.5f, 0.3f, PathNode.NodeAction.Wait, false, "1"), Node("A2", -3.5f, 0.3f, PathNode.NodeAction.Walk));
        // FerretB and FerretD share this one node array and both loop; B1 at x 6 is a Climb node
        // leading up to B2 at y 4.
        PathNode[] loop = { Node("B0", 3, 0.3f, PathNode.NodeAction.Walk, true), Node("B1", 6, 0.3f, PathNode.NodeAction.Climb),
            Node("B2", 6, 4, PathNode.NodeAction.Walk), Node("B3", 9, 0.3f, PathNode.NodeAction.Walk) };
        Ferret("FerretB", 3, 0.3f, true, 4, present, hearts, loop);
        Ferret("FerretD", 2.4f, 0.3f, true, 4, present, hearts, loop);
        // Centred at y 4.05 with a 0.6-high collider, FerretC's bottom sits on the ledge top at
        // 3.75, as the ground ferrets at y 0.3 sit on y 0; it has maxScares 1 where the others
        // have 4.
        Ferret("FerretC", -4, 4.05f, false, 1, present, hearts, Node("C0", -6.5f, 4.05f, PathNode.NodeAction.Walk, true),
            Node("C1", -1.5f, 4.05f, PathNode.NodeAction.Walk));

        Goat();
        // Spans x -20 to -18.5 and y 0 to 0.5, flush against the left wall's inner face, as a
        // solid KillCollider.
        GameObject spikes = Make("Spikes", -19.25f, 0.25f);
        Box(spikes, 1.5f, 0.5f, false);
        spikes.AddComponent<KillCollider>();

        GameObject tutorial = Make("Tutorial", -10.5f, 1.5f);
        Box(tutorial, 1, 2, true);
        TutorialTrigger t = tutorial.AddComponent<TutorialTrigger>();
        t.helpImg = Draw(Make("HelpImage", 0, 2, tutorial.transform));
        t.textContainer = Make("HelpText", 0, 3, tutorial.transform).AddComponent<TextMesh>();
        // The C# literal holds a backslash followed by n, not a line break.
        t.helpText = "Walk beside a trap\\nand press Action";
        t.timeout = 3;

        Draw(Make("Cloud", -3, 7)).gameObject.AddComponent<Bobber>().offset = 0.5f;
        Draw(Make("Butterfly", 1, 2.5f)).gameObject.AddComponent<ButterflyController>().colors = new[] { Color.white, Color.yellow };
        Draw(Make("Sun", 17, 8)).gameObject.AddComponent<rotate_continuous>();
        // The rope runs from (-13, 6) to its anchor at (-10, 6) with smoothness 3, and the vine
        // runs from (8, 7) to (9, 4).
        GameObject rope = Make("Rope", -13, 6);
        rope.AddComponent<LineRenderer>();
        Rope r = rope.AddComponent<Rope>();
        r.externalAnchor = Make("RopeEnd", -10, 6).transform;
        r.smoothness = 3;
        GameObject vine = Make("Vine", 8, 7);
        vine.AddComponent<LineRenderer>();
        vine.AddComponent<SimpleRopeAnchor>().externalAnchor = Make("VineEnd", 9, 4).transform;
    }

    static void Owl() {
        // The owl starts at (0, 1), tagged Player on the Player layer; Game.Status and GameManager
        // find it by that tag.
        GameObject owl = Make("Owl", 0, 1);
        owl.tag = "Player";
        owl.layer = LayerMask.NameToLayer("Player");
        Draw(owl);
        owl.AddComponent<Animator>();
        owl.AddComponent<Rigidbody2D>();
        Box(owl, 1, 1.56f, false);

        PlayerMovement m = owl.AddComponent<PlayerMovement>();
        m.BoostFX = Effect("Boost");
        m.BoostSource = Make("BoostSource", 0, -0.5f, owl.transform);
        m.SmokeFX = Make("Smoke", 0, 0, owl.transform).AddComponent<ParticleSystem>();
        m.SmokeFX.emissionRate = 0;
        m.BoostSFX = new AudioClip();
        m.DeathFX = Effect("Feathers");
        m.DeathSFX = new AudioClip();
        m.DeathDebris = Sprites(3);
        // The foot sits 0.7 below the owl's centre, with a disabled circle collider of radius 0.2
        // and its own Rigidbody2D with gravity scale 0.
        GameObject foot = Make("player_foot", 0, -0.7f, owl.transform);
        Draw(foot);
        CircleCollider2D footCollider = foot.AddComponent<CircleCollider2D>();
        footCollider.radius = 0.2f;
        footCollider.enabled = false;
        foot.AddComponent<Rigidbody2D>().gravityScale = 0;

        owl.AddComponent<PlayerStats>().playerStatsUI = Hud();
        TrapLaying laying = owl.AddComponent<TrapLaying>();
        // The layable traps, in the order hammock, tube, box, are built with lying false so
        // destroyIfFound stays off, and each is handed to Host.Prefab.
        laying.traps = new[] { Trap<HammockTrap>("Hammock", 0, 0, false), Trap<TubeTrap>("Tube", 0, 0, false), Trap<BoxTrap>("Box", 0, 0, false) };
        foreach (GameObject trap in laying.traps) Host.Prefab(trap);
        laying.bouncingArrow = Draw(Make("BouncingArrow", 0, 1.5f, owl.transform)).gameObject;
        laying.bouncingArrow.SetActive(false);
        PlayerControlPopup popup = Make("PlayerControlPopup", 0, 1.5f, owl.transform).AddComponent<PlayerControlPopup>();
        Draw(popup.gameObject).color = Color.clear;
        Sprite[] keys = Sprites(4);
        popup.keyDown = keys[0];
        popup.keyZ = keys[1];
        popup.keyX = keys[2];
        popup.keyC = keys[3];
    }

    static GameObject Hud() {
        // The HUD holds the ferret-count and countdown Text objects that Game.Status reads, plus a
        // controls group of six images and a 300 by 40 bg.
        GameObject hud = new GameObject("HUD", typeof(RectTransform));
        hud.AddComponent<Canvas>();
        hud.AddComponent<AudioSource>();
        PlayerStatsUI ui = hud.AddComponent<PlayerStatsUI>();
        ui.txtFerretCountParent = Ui("FerretCount", hud);
        ui.txtFerretCountParent.AddComponent<Text>();
        ui.txtCountDownParent = Ui("CountDown", hud);
        ui.txtCountDownParent.AddComponent<Text>();
        GameObject controls = Ui("Controls", hud);
        controls.AddComponent<CanvasGroup>();
        foreach (string name in new[] { "Hammock", "Hammock_btn", "Box", "Box_btn", "Tube", "Tube_btn" }) Ui(name, controls).AddComponent<Image>();
        Ui("bg", controls).GetComponent<RectTransform>().sizeDelta = new Vector2(300, 40);

        // The map has a single map image at x index 0 and y offset 0, and a tile prefab holding
        // border and content images, a caught-count text, a player marker and a font.
        GameObject map = new GameObject("Map");
        Map m = map.AddComponent<Map>();
        m.mapImages = Sprites(1);
        m.xIndices = new[] { 0 };
        m.yOffsets = new[] { 0f };
        GameObject tile = new GameObject("MapTile", typeof(RectTransform));
        MapElement e = tile.AddComponent<MapElement>();
        e.playerMarker = new Sprite();
        e.font = new Font();
        foreach (string name in new[] { "Border", "Content" }) Ui(name, tile).AddComponent<Image>();
        Ui("ferretsCaught", tile).AddComponent<Text>();
        m.mapElement = Host.Prefab(tile);
        ui.mapManager = Host.Prefab(map);
        return Host.Prefab(hud);
    }

    static GameObject Trap<T>(string name, float x, float y, bool lying) where T : Trap {
        GameObject g = Make(name, x, y);
        g.tag = "Trap";
        g.layer = LayerMask.NameToLayer("Traps");
        Draw(g);
        Animator animator = g.AddComponent<Animator>();
        // Tube traps are 1.6 wide and 1.2 high, hammocks 1.2 by 2.2 and boxes 1.2 by 1.2, all of
        // them triggers.
        Box(g, typeof(T) == typeof(TubeTrap) ? 1.6f : 1.2f, typeof(T) == typeof(HammockTrap) ? 2.2f : 1.2f, true);
        T trap = g.AddComponent<T>();
        trap.destroyIfFound = lying;
        trap.collectSFX = new AudioClip();
        if (trap is HammockTrap) {
            ((HammockTrap)(Trap)trap).SnoozeFX = Effect("Snooze");
        } else if (trap is TubeTrap) {
            TubeTrap tube = (TubeTrap)(Trap)trap;
            // The entrances sit 1.5 on either side of the tube's centre, just outside its
            // collider's 0.8 half-width.
            tube.leftEntrance = Make("LeftEntrance", -1.5f, 0, g.transform).transform;
            tube.rightEntrance = Make("RightEntrance", 1.5f, 0, g.transform).transform;
            // In the stub Animator these triggers switch the state hash to the named state once
            // transitionTime, here 0.5 seconds, has passed.
            animator.states["EnteredFromLeft"] = "Base Layer.TubeTrapAnim_passFromLeft";
            animator.states["EnteredFromRight"] = "Base Layer.TubeTrapAnim_passFromRight";
            animator.transitionTime = 0.5f;
        }
        return g;
    }

    static PathNode Node(string name, float x, float y, PathNode.NodeAction action, bool safe = false, string parameters = "") {
        PathNode node = Make(name, x, y).AddComponent<PathNode>();
        node.action = action;
        node.safe = safe;
        node.parameters = parameters;
        return node;
    }

    /// <summary>
    /// The ferret root holds a 0.8 by 0.6 trigger, its Body child carries the animator, and the
    /// thought bubble sits 1 above.
    /// </summary>
    static void Ferret(string name, float x, float y, bool loop, int maxScares, GameObject present, GameObject hearts, params PathNode[] path) {
        GameObject f = Make(name, x, y);
        Box(f, 0.8f, 0.6f, true);
        f.AddComponent<AudioSource>();
        Draw(Make("Body", 0, 0, f.transform)).gameObject.AddComponent<Animator>();
        FerretController c = f.AddComponent<FerretController>();
        c.thoughtBubble = Draw(Make("ThoughtBubble", 0, 1, f.transform));
        c.thoughtIcons = Sprites(2);
        c.miss_SFX = new AudioClip();
        c.heart_FX = hearts;
        c.presentThrower = present;
        c.path = path;
        c.loop = loop;
        c.maxScares = maxScares;
    }

    static void Goat() {
        // The goat's root is at (15, 0); its Body is 0.8 up and its Head a further 0.8, so the
        // Goat component sits at world y 1.6.
        GameObject goat = Make("Goat", 15, 0);
        Make("Bling", 0, 2.2f, goat.transform);
        GameObject body = Make("Body", 0, 0.8f, goat.transform);
        Draw(body);
        Draw(Make("Horns", 0, 1, body.transform)).gameObject.SetActive(false);
        GameObject head = Make("Head", 0, 0.8f, body.transform);
        Draw(head);
        head.AddComponent<AudioSource>();
        Make("LaserTarget", 0, 0, head.transform);
        Make("LaserSource", -0.3f, 0, head.transform);
        Draw(Make("beam_end", 0, 0, head.transform)).gameObject.AddComponent<Animator>();
        Make("Beam", 0, 0, head.transform).AddComponent<LineRenderer>();
        Goat g = head.AddComponent<Goat>();
        g.speed = 30;
        // Sets one bit per layer: if ground were layer 8 and Player layer 9, the mask would be 256
        // | 512 = 768.
        g.layerMask = (1 << LayerMask.NameToLayer("ground")) | (1 << LayerMask.NameToLayer("Player"));
        g.body = body.transform;
        g.beamHitFX = Make("BeamHitFX", 15, 1);
        g.beamHitFX.AddComponent<ParticleSystem>();
        g.head_mouthClosed = new Sprite();
        g.head_mouthOpen = new Sprite();
        g.trophies = Sprites(8);
    }
}
