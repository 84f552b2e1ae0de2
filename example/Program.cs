// The host's part, which Unity would play: builds the game's scene from a text map with the game's
// own scripts, runs frames, takes typed commands and prints what a player would see.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a game scene from a text map, drives it frame by frame from typed commands, and prints a
/// status line after each command. Run resets the engine and registers Build as the scene rebuild
/// for loads. It then builds once, runs one frame and enters the command loop. Build turns each map
/// block into a level of GameObjects with the game's scripts, then wires every field the
/// GameManager reads. Build also stores that manager and refills the panel list, and Status, Look
/// and the commands read both, so Build must run before any of them. A reload runs Build again and
/// replaces both.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by Build; after a scene load it points at the new scene's GameManager, not the destroyed
    /// one.
    /// </summary>
    static GameManager manager;
    /// <summary>
    /// Every UI panel of the current scene, made inactive; Status lists the active ones by name.
    /// </summary>
    static readonly List<GameObject> panels = new List<GameObject>();

    /// <summary>
    /// The map comes from the first argument, or from levels.txt beside the executable when none is
    /// given; commands come from the console.
    /// </summary>
    public static void Main(string[] args) => Run(File.ReadAllText(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "levels.txt")), Console.In);

    public static void Run(string map, TextReader input)
    {
        // Invariant culture makes float.Parse and the "0.00" formats use '.', so "drag 1.5 0"
        // reads 1.5 on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        // On a scene load the engine calls this, so the same map text is built again.
        Engine.Register("Game", () => Build(map));
        Build(map);
        // One frame runs before the first status line, so the scene's scripts have had Awake and
        // Start by then.
        Engine.Frame();
        Console.WriteLine(Status());
        // The loop stops at the end of input, or once Application.Quit has set Engine.quit.
        for (string line; !Engine.quit && (line = input.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                // A blank line skips the status print below.
                case null: continue;
                // Each frame is 1/60 s times timeScale, so "wait 60" at timeScale 1 advances one
                // second; it stops early if a frame quits.
                case "wait": for (int i = int.Parse(words[1]); i > 0 && !Engine.quit; i--) Engine.Frame(); break;
                // The key stays held across frames until "release"; its press counts only in the
                // next frame.
                case "hold": Input.Hold(words[1]); break;
                // A mouse held by "drag" also becomes a mouse-up that the next frame sees.
                case "release": Input.ReleaseAll(); break;
                // The mouse goes down at the screen's centre and stays there for one frame. It
                // then moves by the given pixels without another frame, so the game sees the move
                // on later frames. For example, "drag 0 -200" goes from (540, 960) to (540, 760).
                case "drag":
                    Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                    Input.HoldMouse();
                    Engine.Frame();
                    Input.mousePosition = new Vector3(Screen.width / 2 + float.Parse(words[1]), Screen.height / 2 + float.Parse(words[2]), 0);
                    break;
                // Escape is held for exactly one frame and let go, so that frame sees one press,
                // which is cleared at its end.
                case "esc": Input.Hold("escape"); Engine.Frame(); Input.Let("escape"); break;
                case "tap":
                    // Finds a GameManager method with no parameters by name; static ones are
                    // refused, and an exception inside it is printed instead of ending the run.
                    var button = typeof(GameManager).GetMethod(words[1], Type.EmptyTypes);
                    if (button == null || button.IsStatic) Console.WriteLine($"no button {words[1]}");
                    else try { button.Invoke(manager, null); } catch (TargetInvocationException e) { Console.WriteLine($"error: {e.InnerException.GetType().Name} in GameManager.{words[1]}"); }
                    break;
                // Any word other than "on" turns the toggle off; SetTutorial is then called so the
                // manager acts on the new value.
                case "toggle": manager.Tog.isOn = words[1] == "on"; manager.SetTutorial(); break;
                case "look": Look(); break;
                default: Console.WriteLine($"unknown command: {line}"); break;
            }
            Console.WriteLine(Status());
        }
    }

    static string Status()
    {
        var digger = manager.Player.transform.position;
        // Active panels by name, or "none" when no panel is active.
        var open = panels.Where(p => p.activeSelf).Select(p => p.name).DefaultIfEmpty("none");
        // The music shows as off while the first "Music off" object is active.
        return $"[{Engine.time:0.00}s] {manager.txtLevel.text} | diamonds {manager.txtDiamond.text} | dynamite {manager.txtDynamite.text} | digger ({digger.x:0.00}, {digger.y:0.00}) | game {(GameManager.IsGameOn ? "on" : "off")} | open: {string.Join(", ", open)} | music {(manager.MusicOfer[0].activeSelf ? "off" : "on")}";
    }

    /// <summary>Draws 11 x 9 cells around the digger with the map's characters: each object's name starts with its character.</summary>
    static void Look()
    {
        var digger = manager.Player.transform.position;
        // Cell coordinates match the map grid, since Build puts column c at x = c and row r at y =
        // -r.
        int cx = Cell(digger.x), cy = Cell(digger.y);
        var cells = new Dictionary<(int, int), char>();
        var fuses = new List<string>();
        // The radius of 8 covers the window's corners, which lie about 6.4 cells away. Sorting
        // puts the Player last, so it overwrites anything in its own cell.
        foreach (var col in Physics2D.OverlapCircleAll(digger, 8).OrderBy(c => c.name == "Player"))
        {
            // Nameless colliders are skipped, such as the edge trigger under each X block, and so
            // are objects whose sprite is switched off.
            if (col.name == "" || col.GetComponent<SpriteRenderer>()?.enabled == false) continue;
            cells[(Cell(col.transform.position.x), Cell(col.transform.position.y))] = col.name[0];
            if (col.GetComponent<DynamiteScript>() is DynamiteScript fuse && fuse.IsDynamite) fuses.Add($"dynamite {fuse.txt.text}");
        }
        Console.WriteLine($"camera y {Camera.main.transform.position.y:0.0}{string.Concat(fuses.Select(f => ", " + f))}");
        // Rows print from highest y down, which matches the map's top-to-bottom order.
        for (int y = cy + 4; y >= cy - 4; y--)
            Console.WriteLine(string.Concat(Enumerable.Range(cx - 5, 11).Select(x => cells.TryGetValue((x, y), out var c) ? c : '.')));
    }

    /// <summary>
    /// Halves round away from zero: 2.5 goes to 3 and -2.5 to -3.
    /// </summary>
    static int Cell(float v) => (int)Math.Round(v, MidpointRounding.AwayFromZero);

    /// <summary>
    /// The parent is set before localPosition, so x and y are relative to the parent.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        made.transform.parent = parent;
        made.transform.localPosition = new Vector3(x, y, 0);
        return made;
    }

    static GameObject Solid(string name, Transform parent, float x, float y, string tag = "Untagged")
    {
        var made = Make(name, parent, x, y, tag);
        made.AddComponent<BoxCollider2D>();
        return made;
    }

    /// <summary>
    /// Panels start inactive and are recorded for Status.
    /// </summary>
    static GameObject Panel(string name)
    {
        var panel = new GameObject(name);
        panel.SetActive(false);
        panels.Add(panel);
        return panel;
    }

    /// <summary>The scene Unity would load: levels stacked from the map's blocks (the last is the final level), prefabs under an inactive root.</summary>
    static void Build(string map)
    {
        // Children of this inactive root never get Awake, Start or Update. The levels are built
        // here too, so they stay dormant until a copy of one is instantiated.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var debris = Make("Part", prefabs.transform, 0, 0);
        debris.AddComponent<PartScript>();
        debris.AddComponent<Rigidbody2D>();
        var piece = Make("Piece", prefabs.transform, 0, 0);
        piece.AddComponent<Rigidbody2D>();
        // Named "*" so that Look draws a '*' for it.
        var dynamite = Make("*", prefabs.transform, 0, 0);
        var fuse = dynamite.AddComponent<DynamiteScript>();
        fuse.IsDynamite = true;
        fuse.txt = Make("Count", dynamite.transform, 0, 0).AddComponent<TextMesh>();
        var dynamiteBox = dynamite.AddComponent<BoxCollider2D>();
        dynamiteBox.size = new Vector2(0.5f, 0.5f);
        dynamiteBox.isTrigger = true;
        dynamite.AddComponent<Rigidbody2D>();
        var mine = Solid("M", prefabs.transform, 0, 0, "LandMine");
        mine.AddComponent<DynamiteScript>();

        // Removing '\r' lets Windows line endings work; blank lines separate the levels, and empty
        // rows are dropped.
        var blocks = map.Replace("\r", "").Split("\n\n", StringSplitOptions.RemoveEmptyEntries)
            .Select(b => b.Split('\n', StringSplitOptions.RemoveEmptyEntries)).ToList();
        var levels = new List<GameObject>();
        float top = 0;
        foreach (var rows in blocks)
        {
            // Each level sits below the previous one: a first level of 10 rows starts at y 0 and
            // the second at y -10.
            var level = Make("Level", prefabs.transform, 0, top);
            var manager = level.AddComponent<LevelManager>();
            manager.IsLastLevel = levels.Count == blocks.Count - 1;
            manager.DiamondMain = Make("Diamonds", level.transform, 0, 0).transform;
            manager.LandMinesTransform = Make("LandMines", level.transform, 0, 0).transform;
            // Just below the level's last row: with 10 rows the rows run from 0 to -9 and this
            // point is at -10.
            manager.NextLevelPos = Make("NextLevelPos", level.transform, 0, -rows.Length).transform;
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                {
                    // Characters not listed below, such as spaces or dots, place nothing.
                    char ch = rows[r][c];
                    switch (ch)
                    {
                        case '#': Solid("#", level.transform, c, -r, "Brick"); break;
                        case 'S': Solid("S", level.transform, c, -r, "Soil").AddComponent<SoilScript>().Part = debris; break;
                        case 'D':
                            var diamond = Solid("D", manager.DiamondMain, c, -r, "Diamond");
                            diamond.AddComponent<DiamondScript>();
                            diamond.AddComponent<Animator>();
                            diamond.AddComponent<SpriteRenderer>();
                            Make("Shine", diamond.transform, 0, 0);
                            diamond.AddComponent<Rigidbody2D>();
                            break;
                        case >= '1' and <= '9':
                            var box = Solid(ch.ToString(), level.transform, c, -r, "Box").AddComponent<BoxScript>();
                            // The digit's value, so '3' gives 3.
                            box.Say = ch - '0';
                            box.Taken = piece;
                            break;
                        case 'M': Make("MineSpot", manager.LandMinesTransform, c, -r); break;
                        case 'F': Solid("F", level.transform, c, -r, "Fire"); break;
                        case 'W': Solid("W", level.transform, c, -r, "Water").GetComponent<BoxCollider2D>().isTrigger = true; break;
                        case 'X':
                            var block = Solid("X", level.transform, c, -r, "Dash");
                            block.AddComponent<Rigidbody2D>();
                            // Left nameless so Look does not draw it; it sits half a cell below
                            // the block.
                            var edge = Make("", block.transform, 0, -0.5f);
                            var edgeBox = edge.AddComponent<BoxCollider2D>();
                            edgeBox.size = new Vector2(0.8f, 0.2f);
                            edgeBox.isTrigger = true;
                            edge.AddComponent<PaterScript>();
                            break;
                        case 'O': manager.Door = Solid("O", level.transform, c, -r); break;
                        // The name starts with 'E', so Look shows the map's letter.
                        case 'E': manager.Enter = Solid("Enter", level.transform, c, -r); break;
                        case 'P': manager.StartPoint = Make("StartPoint", level.transform, c, -r).transform; break;
                    }
                }
            top -= rows.Length;
            levels.Add(level);
        }

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<Rigidbody2D>().gravityScale = 0;
        var background = new GameObject("Background").AddComponent<SpriteRenderer>();
        // A 10 by 18 area handed to the player as its screen size.
        background.bounds.size = new Vector3(10, 18, 0);

        var player = new GameObject("Player");
        var digger = player.AddComponent<PlayerScript>();
        digger.Speed = 10;
        digger.objScreenSize = background;
        digger.Body = Make("Body", player.transform, 0, 0);
        digger.Body.transform.localScale = new Vector3(0.5f, 0.5f, 1);
        digger.Body.AddComponent<Animator>();
        var body = player.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        body.drag = 2;
        player.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.9f);
        var reach = player.AddComponent<BoxCollider2D>();
        reach.size = new Vector2(0.96f, 0.96f);
        reach.isTrigger = true;

        var audio = new GameObject("AudioManager");
        audio.AddComponent<AudioManager>();
        // One AudioSource per clip, added in this order; a clip is only a name that Play prints.
        foreach (var clip in new[] { "dig", "dash hit", "explosion", "diamond", "door", "huh1", "huh2" }) audio.AddComponent<AudioSource>().clip = clip;
        var music = new GameObject("Music");
        music.AddComponent<MusicScript>();
        foreach (var clip in new[] { "music", "game end music", "pause music" }) music.AddComponent<AudioSource>().clip = clip;

        // Cleared because Build runs again on every scene load.
        panels.Clear();
        var managerObject = new GameObject("Manager");
        manager = managerObject.AddComponent<GameManager>();
        managerObject.AddComponent<AudioSource>().clip = "click";
        var ads = managerObject.AddComponent<ReklamScript>();
        ads.IsReklamBanner = ads.IsReklamInterstitial = true;
        ads.BannerID = "ca-app-pub-3940256099942544/6300978111";
        ads.InterstitialID = "ca-app-pub-3940256099942544/1033173712";
        manager.LevelsOnGame = new GameObject[3];
        // All blocks but the last become the levels to create, and the last becomes FinalLevel.
        // With one block the list is empty; with no blocks, Last throws.
        manager.LevelsToCreate = levels.Take(levels.Count - 1).ToArray();
        manager.FinalLevel = levels.Last();
        manager.Player = player;
        manager.Dynamite = dynamite;
        manager.Expo = Make("Expo", prefabs.transform, 0, 0);
        manager.LandMine = mine;
        manager.Fire = Make("Fire", prefabs.transform, 0, 0);
        manager.txtDynamite = new GameObject("Dynamite text").AddComponent<Text>();
        manager.txtDiamond = new GameObject("Diamond text").AddComponent<Text>();
        manager.txtLevel = new GameObject("Level text").AddComponent<Text>();
        manager.pnlTutorial = Panel("tutorial");
        manager.pnlPause = Panel("pause");
        manager.pnlExit = Panel("exit");
        manager.pnlGameEnd = Panel("game end");
        manager.pnlLeaderBoard = Panel("leaderboard");
        manager.txtDoor = Panel("door text");
        manager.Tog = new GameObject("Tog").AddComponent<Toggle>();
        manager.TutPlayer = new GameObject("TutPlayer");
        manager.TutPlayer.AddComponent<Animator>();
        // Both objects are named "Music off"; Status reads only the first.
        manager.MusicOfer = new[] { new GameObject("Music off"), new GameObject("Music off") };
    }
}
