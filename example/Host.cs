// The example host: it plays Unity's part for this game and no more. It builds the menu scene (build
// index 1) and the level scene (2) in code, as the scenes would hold them, runs frames and takes
// typed commands. Art and sound are blank placeholders.
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds this game's menu and level scenes in code and drives them from typed commands, one frame
/// of 0.02 s real time at a time. Start registers a builder for each scene under its build index
/// and asks for the menu. Run turns one command into a click, key press, field change or wait, and
/// then advances frames. Screen reports what is live afterwards. The builders create objects, fill
/// the scripts' public fields and connect each button to a script method.
/// </summary>
public static class Host
{
    // Registers both scenes and opens the menu.
    public static void Start()
    {
        SceneManager.scenes[1] = Menu;
        SceneManager.scenes[2] = Level;
        Application.LoadLevel(1);
        // The first frame still updates whatever scene was loaded before, if any, and swaps scenes
        // at its end. The second frame gives the new scene's components Awake, Start and Update.
        Engine.Frame(0.02f);
        Engine.Frame(0.02f);
    }

    // click NAME, key NAME, wait SECONDS or set OBJECT FIELD VALUE; then at least one frame runs.
    public static void Run(string command)
    {
        // Words are split on spaces, so names used in commands cannot contain one. A command
        // missing a word throws IndexOutOfRangeException.
        var w = command.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        var frames = 1;
        // Only live buttons are searched, and the first match by name wins. Back exists in two
        // menu panels, and only the one in the open panel is found. A locked button or an unknown
        // name does nothing.
        if (w[0] == "click" && Find<Button>().FirstOrDefault(b => b.gameObject.name == w[1]) is Button button && button.interactable)
            button.onClick();
        if (w[0] == "key")
            Input.Press(System.Enum.Parse<KeyCode>(w[1]));
        if (w[0] == "wait")
            frames = System.Math.Max(1, (int)System.Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / 0.02f));
        if (w[0] == "set")
            foreach (var c in GameObject.Find(w[1]).GetComponents<Component>())
                if (c.GetType().GetField(w[2]) is { } field)
                    field.SetValue(c, System.Convert.ChangeType(w[3], field.FieldType, CultureInfo.InvariantCulture));
        // Every command, a wait included, advances at least one frame, so a click's effects show
        // in the next screen.
        for (int i = 0; i < frames; i++)
            Engine.Frame(0.02f);
    }

    public static string Screen()
    {
        var s = new StringBuilder($"scene {Application.loadedLevel}, time x{Time.timeScale}{(AudioListener.pause ? ", audio paused" : "")}\nbuttons:");
        foreach (var b in Find<Button>())
            s.Append(" " + b.gameObject.name + (b.interactable ? "" : "(locked)"));
        foreach (var t in Find<Text>())
            s.Append($"\n{t.gameObject.name}: {t.text}");
        foreach (var i in Find<Image>())
            s.Append($"\n{i.gameObject.name}: {i.sprite?.name}");
        foreach (var c in Find<DragonAI>().Concat<Component>(Find<Civilenanim>()))
            s.Append($"\n{c.gameObject.name} at {c.transform.position}");
        return s.ToString();
    }

    /// <summary>
    /// Live means active in the hierarchy and not under a prefab root, so buttons of hidden panels
    /// and prefab parts are left out everywhere here.
    /// </summary>
    static T[] Find<T>() => UnityEngine.Object.FindObjectsOfType<T>();

    static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.SetParent(parent?.transform);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// A panel starts hidden, and its buttons become its children in the order given, which the
    /// GetChild indexes below rely on.
    /// </summary>
    static GameObject Panel(string name, params (string name, System.Action click)[] buttons)
    {
        var panel = Make(name, null, false);
        foreach (var b in buttons)
            Make(b.name, panel).AddComponent<Button>().onClick = b.click;
        return panel;
    }

    /// <summary>
    /// Placeholder assets that carry only a name, which Screen and the tests read.
    /// </summary>
    static T[] Named<T>(params string[] names) where T : UnityEngine.Object, new() =>
        names.Select(n => new T { name = n }).ToArray();

    static void Menu()
    {
        var m = Make("MainMenu").AddComponent<MainMenu>();
        m.audiosource = m.gameObject.AddComponent<AudioSource>();
        m.sounds = Named<AudioClip>("click");
        m.SoundOn = Named<Sprite>("SoundOn")[0];
        m.SoundOff = Named<Sprite>("SoundOff")[0];
        m.mainPanel = Panel("mainPanel", ("Play", m.playMain), ("Settings", m.Settings), ("Rate", m.Rateus),
            ("Privacy", m.PrivacyPolicy), ("More", m.more), ("Rewarded", m.RewardedVideo), ("Quit", m.Quit));
        m.mainPanel.SetActive(true);
        // Level buttons pass zero-based indexes, so Level1 calls LevelSelection(0). Back is
        // appended after the five, so children 0 to 4 are the level buttons only.
        m.LevelSelectionPanel = Panel("LevelSelectionPanel",
            Enumerable.Range(0, 5).Select(i => ("Level" + (i + 1), (System.Action)(() => m.LevelSelection(i)))).Append(("Back", m.Back)).ToArray());
        m.LevelsButton = Enumerable.Range(0, 5).Select(i => m.LevelSelectionPanel.transform.GetChild(i).GetComponent<Button>()).ToArray();
        m.SettingsPanel = Panel("SettingsPanel", ("Sound", m.SoundsFtn), ("Back", m.Back));
        // The Sound button is the settings panel's first child, and the Image added to it holds
        // the sound sprite that Screen shows.
        m.SoundBtn = m.SettingsPanel.transform.GetChild(0).gameObject;
        m.SoundBtn.AddComponent<Image>();
        m.loadingPanel = Panel("loadingPanel");
        m.QuitPanal = Panel("QuitPanal", ("Yes", m.YasQuit), ("No", m.NoQuit));
    }

    static void Level()
    {
        var g = Make("gamemanager").AddComponent<gamemanager>();
        g.audiosource = g.gameObject.AddComponent<AudioSource>();
        g.sound = Named<AudioClip>("click")[0];
        g.FailPanl = Panel("FailPanl", ("Restart", g.ReStart), ("Home", g.Home));
        g.CompletPanal = Panel("CompletPanal", ("Next", g.NextLevel), ("Home", g.Home));
        g.Pusepanal = Panel("Pusepanal", ("Resume", g.Resume), ("Home", g.Home));
        g.InstractionPanl1 = Panel("InstractionPanl1", ("OK", g.OKButten));
        Panel("Buttons", ("Pause", g.Puse), ("Rewarded", g.Rewarded)).SetActive(true);
        g.Timer = Make("Timer").AddComponent<Text>();
        g.DIecount = Make("DIecount").AddComponent<Text>();
        g.Levels = Make("Levels");
        // Each level holder starts inactive, so its PlayerPos child is not live and tag lookups
        // miss it until that holder is activated. PlayerPos i sits at (10i, 2, -40), so Level2's
        // is at (10, 2, -40).
        for (int i = 0; i < 5; i++)
            Make("PlayerPos", Make("Level" + (i + 1), g.Levels, false), true, "playerpos").transform.position = new Vector3(10 * i, 2, -40);
        g.Player = Make("Player");
        g.Targetpoint = Make("Targetpoint");
        for (int i = 0; i < 5; i++)
            Make("WayPoint" + i, null, true, "waypoint").transform.position = new Vector3(30 * (i % 2), 0, 30 * (i / 2));
        for (int i = 0; i < 2; i++)
            Make("SpawnPoint" + i, null, true, "intantiate").transform.position = new Vector3(120 * i - 60, 60, 100);
        g.metirals = Named<Texture>("Green", "Red");
        g.TimeLeft = 2;
        g.Timeintentiate = 30;

        var dragon = Make("Dragon");
        // As a prefab, the dragon and its children are skipped by the frame loop and by every find
        // until Instantiate copies them into the scene as Dragon(Clone).
        dragon.prefab = true;
        var ai = dragon.AddComponent<DragonAI>();
        ai.attack = ai.dragon = true;
        ai.speed = 20;
        ai.AttackingDistance = 45;
        ai.audiosource = dragon.AddComponent<AudioSource>();
        ai.sounds = Named<AudioClip>("Die", "Flame", "FlameEnd");
        dragon.AddComponent<playerControlTB>();
        dragon.AddComponent<Animation>();
        // Body is child 0 and Fire is child 1. Fire starts hidden.
        Make("Body", dragon).AddComponent<SkinnedMeshRenderer>();
        ai.ParticalFir = Make("Fire", dragon, false);
        g.Dragon = new[] { dragon };

        var civilian = Make("Civilian", null, true, "Human");
        // The civilian is kept out of the scene in the same way. Burning is its child 0 and starts
        // hidden.
        civilian.prefab = true;
        civilian.AddComponent<Civilenanim>();
        civilian.AddComponent<Animation>();
        civilian.AddComponent<DamageManager>();
        Make("Burning", civilian, false);
        g.Civilen = new[] { civilian };
    }
}
