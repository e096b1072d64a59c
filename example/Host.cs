// The start: plays the engine host's part. Builds the menu (0) and game (1) scenes in code, takes one command a
// line from standard input, runs frames through the engine stand-in and prints the screen after each command.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds no state of its own: each command finds the managers afresh in the live scene through
/// Player, so it keeps working after a scene reload.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        string line;
        while (!Player.quit && (line = Console.ReadLine()) != null) Console.WriteLine(Do(line));
    }

    public static void Start()
    {
        // Resetting quit and the mouse lets Start be called again, as each test does, after a run
        // that quit or moved the pointer.
        Player.quit = false;
        Input.mousePosition = default;
        // Naming layer 8 lets LayerMask.GetMask("MapCube") give 1 << 8 = 256, the layer Level puts
        // the tiles on.
        LayerMask.names[8] = "MapCube";
        // Builders run only inside Player.Load while it is building, so the objects they make get
        // Awake only once the whole scene exists.
        Player.Register(0, () => Make("Menu").AddComponent<MenuManager>());
        Player.Register(1, Level);
        SceneManager.LoadScene(0);
        // LoadScene only records the index; this frame builds scene 0 at its end, and the scripts'
        // Start runs on the next frame.
        Player.Frame();
    }

    public static string Do(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A missing or non-numeric argument throws here (IndexOutOfRangeException or
        // FormatException), and Do does not catch it.
        float F(int i) => float.Parse(w[i]);
        var menu = Find<MenuManager>();
        var turrets = Find<TurretManager>();
        var game = Find<GameManager>();
        // Both flags are read before the command acts, so upgrade and remove need the upgrade menu
        // already open, and again and menu need the game-over panel already showing.
        bool upMenu = turrets != null && turrets.UpCanvas.activeSelf, over = game != null && game.GameOverUI.activeSelf;
        switch (w.FirstOrDefault())
        {
            case "play": menu?.PlayBuuton(); break;
            case "exit": menu?.ExitButton(); break;
            case "laser": turrets?.OnSelectLaserTurret(true); break;
            case "missile": turrets?.OnSelectMissileTurret(true); break;
            case "standard": turrets?.OnSelectStandardTurret(true); break;
            case "upgrade": if (upMenu && turrets.UpButton.interactable) turrets.OnUpTurret(); break;
            case "remove": if (upMenu) turrets.OnRemoveTurret(); break;
            case "again": if (over) game.AgainButton(); break;
            case "menu": if (over) game.MenuButton(); break;
            case "click" or "hover":
                Input.mousePosition = new Vector3(F(1), F(2), 0);
                // Player.Frame clears pressed at its end, so a click is a button-down for just the
                // one frame that Do runs below.
                Input.pressed = w[0] == "click";
                // A destroyed EventSystem left in current compares equal to null through Object's
                // operator, so outside scene 1 the flag is not set.
                if (EventSystem.current != null) EventSystem.current.pointerOverUI = w.Length > 3 && w[3] == "ui";
                break;
            case "keys":
                // The axes hold for F(4) seconds and are then cleared, so keys 1 1 0 0.5 keeps
                // Horizontal and Vertical at 1 for 25 frames only.
                Input.axes["Horizontal"] = F(1);
                Input.axes["Vertical"] = F(2);
                Input.axes["Mouse ScrollWheel"] = F(3);
                Run(F(4));
                Input.axes.Clear();
                return Screen();
            case "wait":
                Run(F(1));
                return Screen();
            default:
                return "unknown command: see README.md";
        }
        // The one frame lets Update read a click, and applies any scene load the command asked
        // for, since loads happen at a frame's end.
        Player.Frame();
        return Screen();
    }

    static void Run(float seconds)
    {
        // Runs round(seconds / deltaTime) frames, 45 for wait 0.9 at 0.02 s, and stops early if a
        // frame sets quit.
        for (int i = 0; i < Math.Round(seconds / Time.deltaTime) && !Player.quit; i++) Player.Frame();
    }

    static T Find<T>() => Player.Live<T>().FirstOrDefault();

    public static string Screen()
    {
        var s = new List<string> { Player.scene == 0 ? "scene 0: menu (play, exit)" : "scene 1" };
        var turrets = Find<TurretManager>();
        if (turrets != null)
        {
            s.Add($"money {turrets.moneyText.text} | camera {Camera.main.transform.position}");
            s.AddRange(Player.Live<MapCube>().Select(c => $"tile {c.transform.position}: {(c.Turret == null ? "empty" : c.Turret.name)}, " +
                (c.GetComponent<MeshRenderer>().material.color == Color.red ? "red" : "white")));
            if (turrets.UpCanvas.activeSelf)
                s.Add($"upgrade menu at {turrets.UpCanvas.transform.position}, upgrade button {(turrets.UpButton.interactable ? "on" : "off")}");
        }
        s.AddRange(Player.Live<EnemyMove>().Select(e => $"enemy {e.transform.position} health {e.gameObject.GetComponentInChildren<Slider>().value:0.##}"));
        // Player.Scene leaves out prefabs and activeInHierarchy leaves out hidden ones such as a
        // tower's inactive LaserEffect, so only effects and shots in play are counted, as in
        // BuildEffect x2.
        s.AddRange(Player.Scene.Where(o => o.activeInHierarchy && (o.name.EndsWith("Effect") || o.GetComponent<bullet>() != null))
            .GroupBy(o => o.name).Select(g => $"{g.Key} x{g.Count()}"));
        int lasers = Player.Live<LineRenderer>().Count(l => l.enabled);
        if (lasers > 0) s.Add($"laser lines on: {lasers}");
        // Triggers are printed and then cleared, so each screen lists only those fired since the
        // previous screen.
        var animators = Player.Scene.Select(o => o.GetComponent<Animator>()).Where(a => a != null).ToList();
        if (animators.Any(a => a.fired.Count > 0)) s.Add("triggers: " + string.Join(", ", animators.SelectMany(a => a.fired)));
        animators.ForEach(a => a.fired.Clear());
        var game = Find<GameManager>();
        if (game != null && game.GameOverUI.activeSelf) s.Add($"game over: {game.EndText.text} (again, menu)");
        return string.Join("\n", s);
    }

    static GameObject Make(string name, Vector3 at = default, GameObject parent = null)
    {
        var o = new GameObject(name);
        // The parent is set before the position, so at is relative to the parent: the HealthBar
        // sits 2 above its enemy.
        o.transform.SetParent(parent?.transform);
        o.transform.localPosition = at;
        return o;
    }

    static GameObject Effect(string name) => Player.Prefab(Make(name));

    // The game scene: the camera looks down, so screen point (x, y) meets world (x, 0, y) until it moves.
    static void Level()
    {
        var cam = Make("Camera", new Vector3(0, 50, 0));
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<CameraManager>();
        // From (0, 50, 0) this turns forward (0, 0, 1) to (0, -1, 0), a 90° tilt about x that also
        // maps screen (x, y, 0) to world offset (x, 0, y).
        cam.transform.LookAt(new Vector3(0, 0, 0));
        Make("EventSystem").AddComponent<EventSystem>();

        var path = Make("PathPos");
        path.AddComponent<PathPos>();
        foreach (var (x, z) in new[] { (0, 0), (30, 0), (30, 30), (60, 30) }) Make("Waypoint", new Vector3(x, 0, z), path);

        var enemy = Player.Prefab(Make("Enemy"));
        enemy.tag = "Enemy";
        enemy.AddComponent<EnemyMove>().dieEffectPre = Effect("DieEffect");
        enemy.AddComponent<Collider>().radius = 1;
        Make("HealthBar", new Vector3(0, 2, 0), enemy).AddComponent<Slider>().value = 1;

        var manager = Make("GameManager");
        var spawner = manager.AddComponent<CreatEnemy>();
        spawner.BronPos = path.transform.GetChild(0);
        // Two waves, of 2 and then 3 enemies, each with interval 1, starting from the first
        // waypoint.
        spawner.creatAttributes = new[] { 2, 3 }.Select(n => new CreatAttribute { Enemy = enemy, count = n, interval = 1 }).ToArray();
        var game = manager.AddComponent<GameManager>();
        game.GameOverUI = Make("GameOverUI");
        game.GameOverUI.SetActive(false);
        game.EndText = Make("EndText", default, game.GameOverUI).AddComponent<Text>();

        foreach (var (x, z) in new[] { (10, 10), (20, 10), (40, 20), (50, 20) })
        {
            var tile = Make("MapCube", new Vector3(x, 0, z));
            tile.layer = 8;
            tile.AddComponent<Collider>().radius = 4;
            tile.AddComponent<MeshRenderer>();
            tile.AddComponent<MapCube>().buildEffect = Effect("BuildEffect");
        }

        var turrets = Make("TurretManager").AddComponent<TurretManager>();
        turrets.laserTurret = Kind("LaserTurret", TurretType.LaserTurret, 400, 300);
        turrets.missileTurret = Kind("MissileTurret", TurretType.MissileTurret, 300, 250);
        turrets.standardTurret = Kind("StandardTurret", TurretType.StandardTurret, 200, 200);
        turrets.moneyText = Make("Money").AddComponent<Text>();
        turrets.moneyText.gameObject.AddComponent<Animator>();
        turrets.UpCanvas = Make("UpCanvas");
        turrets.UpCanvas.AddComponent<UpCanvas>();
        // When Hide is fired on this Animator, ClosUpCanvas is sent at once to the awake scripts
        // on the canvas object, as if the clip had ended.
        turrets.UpCanvas.AddComponent<Animator>().clipEndEvents["Hide"] = "ClosUpCanvas";
        turrets.UpCanvas.SetActive(false);
        turrets.UpButton = Make("UpButton", default, turrets.UpCanvas).AddComponent<Button>();
        // The standard toggle is on at load and reports it.
        turrets.OnSelectStandardTurret(true);
    }

    static TurretAttribute Kind(string name, TurretType type, int cost, int costUpgraded) => new()
    {
        Turret = Tower(name, type, 1),
        TurretUpgraded = Tower(name + "Upgraded", type, 2),
        cost = cost,
        costUpgraded = costUpgraded,
        turretType = type
    };

    // An upgraded turret fires twice as often and its laser burns twice as hard.
    static GameObject Tower(string name, TurretType type, int level)
    {
        var tower = Player.Prefab(Make(name));
        var range = tower.AddComponent<Collider>();
        // As a trigger the range is skipped by Physics.Raycast, so clicks reach the tile beneath,
        // and it still raises trigger messages with the enemies' solid colliders.
        range.isTrigger = true;
        range.radius = 15;
        var turret = tower.AddComponent<Turret>();
        turret.head = Make("Head", new Vector3(0, 2, 0), tower).transform;
        turret.firePos = Make("FirePos", new Vector3(0, 0, 1), turret.head.gameObject).transform;
        // Level 1 gives 1 s between shots and a laser rate of 60; level 2 gives 0.5 s and 120.
        turret.attackrate = 1f / level;
        turret.laserrate = 60 * level;
        turret.isLaser = type == TurretType.LaserTurret;
        if (turret.isLaser)
        {
            turret.line = tower.AddComponent<LineRenderer>();
            turret.LaserEffectPrefab = Make("LaserEffect", default, tower);
            turret.LaserEffectPrefab.SetActive(false);
            return tower;
        }
        var shot = Player.Prefab(Make(type == TurretType.MissileTurret ? "Missile" : "Bullet"));
        // Enemy colliders are not triggers, so the shot must be one for the pair to send trigger
        // messages.
        shot.AddComponent<Collider>().isTrigger = true;
        var b = shot.AddComponent<bullet>();
        b.hurt = type == TurretType.MissileTurret ? 100 : 50;
        b.boomEffectPre = Effect("BoomEffect");
        turret.bulletPrefab = shot;
        return tower;
    }
}
