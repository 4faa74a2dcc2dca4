// Plays the engine's part for the game: its scenes and prefabs, built as the engine would load
// them, and a player's touches, read as commands from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Example
{
    /// <summary>
    /// True from the first drag of a gesture until release; the first drag begins the gesture on
    /// the manager, and release only acts while this is set.
    /// </summary>
    static bool fingerDown;
    /// <summary>
    /// The knob offset given by the last drag, so each drag passes the stick only the change since
    /// the previous one.
    /// </summary>
    static Vector2 finger;

    public static void Main(string[] args)
    {
        // A second argument must name a RuntimePlatform member exactly, or Enum.Parse throws
        // before any scene is built; without one the game runs as on Android.
        Application.platform = args.Length > 1 ? Enum.Parse<RuntimePlatform>(args[1]) : RuntimePlatform.Android;
        Application.identifier = "com.example.ragdollfighters";
        // The first argument picks the opening scene by a name registered in start; an
        // unregistered name makes the scene lookup throw.
        start(args.Length > 0 ? args[0] : "Start");
        string line;
        // One command per input line until end of input, each followed by a tenth of a second of
        // frames.
        while ((line = Console.ReadLine()) != null)
            command(line);
    }

    public static void start(string scene)
    {
        // Registering by name replaces any earlier builder, so start can run again over the same
        // table.
        Engine.registerScene("Start", startScene);
        Engine.registerScene("CharacterSelect", characterSelectScene);
        Engine.registerScene("PrepareOne", prepareOneScene);
        Engine.registerScene("LevelSelect", levelSelectScene);
        Engine.registerScene("OneEndless", oneEndlessScene);
        // Options and the level scene build nothing, so loading either leaves a screen that show
        // reports as the scene name alone.
        Engine.registerScene("Options", delegate { });
        Engine.registerScene(OneLevelMode.getSceneName(), delegate { });
        // Every character's prefab path maps to the one fighter builder, so all characters share a
        // body and differ only in their Character data.
        foreach (Character c in CharacterManager.getAllCharacter())
            Engine.registerPrefab(c.prefab, fighter);
        Engine.registerPrefab("Prefabs/headKick", () => new GameObject("headKick", typeof(HeadKick)));
        Engine.registerPrefab("Prefabs/bodyKick", () => new GameObject("bodyKick", typeof(BodyKick)));
        Engine.registerPrefab("Prefabs/add_coin", () => new GameObject("add_coin"));
        Engine.registerPrefab("Prefabs/levelPage", levelPage);
        // The joystick goes with the old scene, so a half-finished drag must not carry over.
        fingerDown = false;
        // Engine.start destroys even objects kept across scenes before building this one; the
        // single frame after it runs every Start, so the first command finds the scene ready.
        Engine.start(scene);
        Engine.frame();
    }

    /// <summary>Carries out one command, then lets the game run a few frames.</summary>
    public static void command(string line)
    {
        // Empty entries are dropped, so "tap  back" still works; but key escape, release and show
        // are matched against the whole line and need single spaces and no padding.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0)
            return;
        if (w[0] == "tap" && w.Length == 2)
        {
            // A button matches by its GameObject name or by the text of its child named Text, and
            // the first match among active objects in creation order wins; level buttons are all
            // named level, so "tap 3" finds the one labelled 3.
            Button button = all<Button>().FirstOrDefault(b => b.gameObject.name == w[1] || b.transform.Find("Text")?.GetComponent<Text>().text == w[1]);
            // The implicit bool test is false both for no match and for a destroyed button.
            if (button)
                button.onClick.Invoke();
            else
                Console.WriteLine("no button " + w[1] + " on the screen");
        }
        else if (line == "key escape")
            Engine.pressKey(KeyCode.Escape);
        else if (w[0] == "drag" && w.Length == 3)
            drag(new Vector2(float.Parse(w[1]), float.Parse(w[2])));
        else if (line == "release" && fingerDown)
        {
            fingerDown = false;
            // The gesture ends on the manager before the knob is recentred, as when a finger
            // lifts.
            all<OneEndlessManGenManager>().First().dragEnd();
            // The scroll view springs the knob back to its centre.
            all<ScrollCircle>().First().content.anchoredPosition = Vector2.zero;
        }
        else if (w[0] == "hit" && w.Length == 3)
            hit(part(w[1]), part(w[2]));
        else if (w[0] == "wait" && w.Length == 2)
            Engine.run(float.Parse(w[1]));
        else if (line == "show")
            show();
        else
            Console.WriteLine("can't do: " + line);
        // Runs after every command, unknown or failed ones included, so "wait 1" advances about
        // 1.1 seconds.
        Engine.run(0.1f);
    }

    /// <summary>
    /// Only objects active in their hierarchy count, so hidden panels and the buttons on them can't
    /// be found or tapped.
    /// </summary>
    static IEnumerable<T> all<T>() => Engine.liveObjects.SelectMany(o => o.GetComponents<T>());

    static void drag(Vector2 to)
    {
        // Positions are absolute from where the finger went down: "drag 50 0" then "drag 80 0"
        // pass the stick deltas (50, 0) and then (30, 0).
        ScrollCircle stick = all<ScrollCircle>().FirstOrDefault();
        if (!stick)
        {
            Console.WriteLine("no joystick on the screen");
            return;
        }
        OneEndlessManGenManager manager = all<OneEndlessManGenManager>().First();
        if (!fingerDown)
        {
            fingerDown = true;
            finger = Vector2.zero;
            // The press is placed at the screen centre before dragBegin is called.
            Input.mousePosition = new Vector3(Camera.screenWidth / 2, Camera.screenHeight / 2, 0);
            manager.dragBegin();
        }
        stick.OnDrag(new PointerEventData { delta = to - finger });
        finger = to;
        // The manager gets the knob's transform after OnDrag has moved it.
        manager.drag(stick.content);
    }

    /// <summary>player.TAG, or ai.TAG for the living AI nearest the player.</summary>
    static GameObject part(string name)
    {
        // "player.head" splits into player and head; a name with no dot or with more than one
        // finds nothing.
        string[] w = name.Split('.');
        // Only enabled Man components count, since every fighter carries both ManAI and ManPlayer.
        Man[] men = all<Man>().Where(m => m.enabled).ToArray();
        Man player = men.FirstOrDefault(m => m.CompareTag("Player1"));
        // For ai, the living enabled ManAI closest to the player is picked; with no player every
        // distance is 0 and the first in creation order wins; any first word but player or ai
        // leaves man null.
        Man man = w[0] == "player" ? player : men.Where(m => m is ManAI && m.isAlive() && w[0] == "ai")
            .OrderBy(m => player ? Vector3.Distance(m.transform.position, player.transform.position) : 0).FirstOrDefault();
        // Only direct children are searched and the first with the tag is returned, so
        // "player.bodyAttack" gives the left arm.
        for (int i = 0; man && w.Length == 2 && i < man.transform.childCount; i++)
            if (man.transform.GetChild(i).CompareTag(w[1]))
                return man.transform.GetChild(i).gameObject;
        return null;
    }

    /// <summary>
    /// Engine.frame raises no collisions, so contacts between parts come only from here.
    /// </summary>
    static void hit(GameObject a, GameObject b)
    {
        if (!a || !b)
        {
            Console.WriteLine("nothing to hit");
            return;
        }
        // Both sides get the contact point halfway between the two parts' positions.
        Vector3 point = (a.transform.position + b.transform.position) / 2;
        // Each part receives the message with the other side, so each FightCollider decides on its
        // own between an attack and a push.
        a.SendMessage("OnCollisionEnter2D", new Collision2D(b, point));
        b.SendMessage("OnCollisionEnter2D", new Collision2D(a, point));
    }

    static void show()
    {
        Console.WriteLine("scene " + Engine.scene);
        foreach (GameObject go in Engine.liveObjects)
        {
            // Newlines are flattened so each item stays on one output line.
            foreach (Text t in go.GetComponents<Text>())
                Console.WriteLine("text " + go.name + ": " + t.text.Replace("\n", " "));
            foreach (Image i in go.GetComponents<Image>())
                Console.WriteLine("image " + go.name + ": " + ((i.overrideSprite ?? i.sprite)?.name ?? "none") + " fill " + i.fillAmount.ToString("0.00"));
            foreach (Button b in go.GetComponents<Button>())
                Console.WriteLine("button " + go.name);
            foreach (Man m in go.GetComponents<Man>().Where(m => m.enabled))
                Console.WriteLine("fighter " + go.tag + " " + m.character.name + " HP " + m.HP.ToString("0") + " at " + go.transform.position);
        }
    }

    // Scenes and prefabs, wired as the engine loads them.

    static GameObject obj(string name, Transform parent, params Type[] types)
    {
        // During a scene build Engine.building is raised, so no Awake runs here; it waits until
        // loadScene awakens the roots, by which time SetParent has placed every object.
        GameObject go = new GameObject(name, types);
        go.transform.SetParent(parent);
        return go;
    }

    static Image image(string name, Transform parent, string sprite)
    {
        Image i = obj(name, parent, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        // A null path leaves the image without a sprite.
        i.sprite = sprite == null ? null : Resources.Load<Sprite>(sprite);
        return i;
    }

    static Text text(string name, Transform parent)
    {
        return obj(name, parent, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
    }

    static GameObject button(string name, Transform parent, Action onClick)
    {
        Button b = obj(name, parent, typeof(RectTransform), typeof(Button)).GetComponent<Button>();
        // With no callback the button gets no listener; the store and Facebook buttons get only
        // the component added to them.
        if (onClick != null)
            b.onClick.AddListener(onClick);
        return b.gameObject;
    }

    /// <summary>
    /// The object is named after the type, holds only that script and sits at the root of the
    /// scene.
    /// </summary>
    static T script<T>() where T : Component => new GameObject(typeof(T).Name, typeof(T)).GetComponent<T>();

    static Transform canvas() => new GameObject("Canvas", typeof(RectTransform)).transform;

    static void startScene()
    {
        Transform ui = canvas();
        StartController start = script<StartController>();
        start.reward = obj("reward", ui, typeof(RectTransform), typeof(DailyReward));
        DailyReward daily = start.reward.GetComponent<DailyReward>();
        daily.collectedMarks = new List<GameObject>();
        // Five days, each with a DAY label and a collected mark; mark i is shown by
        // DailyReward.setDailyCount once the count exceeds i, so a count of 3 shows days 1 to 3.
        for (int day = 1; day <= 5; day++)
        {
            Transform d = obj("day" + day, start.reward.transform, typeof(RectTransform)).transform;
            text("Text", d).text = "DAY " + day;
            daily.collectedMarks.Add(image("collected", d, "UI/collected").gameObject);
        }
        button("collectReward", start.reward.transform, start.collectReward);
        // Hidden from the start, so the panel's scripts don't Awake until it is shown.
        start.reward.SetActive(false);
        button("onePlayer", ui, start.onePlayer);
        button("oneEndless", ui, start.oneEndless);
        button("onCharacter", ui, start.onCharacter);
        button("options", ui, start.options);
        button("OpenStorePage", ui, null).AddComponent<StoreButton>();
        button("OpenFacebook", ui, null).AddComponent<FacebookButton>();
    }

    static void characterSelectScene()
    {
        Transform ui = canvas();
        CharacterSelectManager m = script<CharacterSelectManager>();
        m.man = image("man", ui, null);
        m.manName = text("manName", ui);
        m.coins = text("coins", ui);
        m.attackValue = image("attackValue", ui, "UI/bar");
        m.defendValue = image("defendValue", ui, "UI/bar");
        m.complexValue = image("complexValue", ui, "UI/bar");
        m.unlockBtn = button("unlockCharacter", ui, m.unlockCharacter);
        // The Text child lets the unlock button carry a label and be tapped by it.
        text("Text", m.unlockBtn.transform);
        m.selectBtn = button("select", ui, m.select);
        button("leftCharacter", ui, m.leftCharacter);
        button("rightCharacter", ui, m.rightCharacter);
        button("back", ui, m.back);
        button("addCoin", ui, m.addCoin);
    }

    static void prepareOneScene()
    {
        Transform ui = canvas();
        PrepareOneController p = script<PrepareOneController>();
        p.man = image("man", ui, null);
        p.name = text("name", ui);
        button("continueGame", ui, p.continueGame);
        button("selectLevel", ui, p.selectLevel);
        button("changeCharacter", ui, p.changeCharacter);
        button("back", ui, p.back);
    }

    static void levelSelectScene()
    {
        Transform ui = canvas();
        LevelSelectController c = script<LevelSelectController>();
        // The path is the one registered to levelPage in start.
        c.levelPageItemPrefab = Resources.Load<GameObject>("Prefabs/levelPage").GetComponent<LevelPage>();
        c.pageView = obj("pageView", ui, typeof(RectTransform), typeof(ScrollRect));
        ((RectTransform)c.pageView.transform).sizeDelta = new Vector2(1280, 600);
        // It becomes the ScrollRect's content below, so scrolling moves this object and everything
        // placed under it.
        c.levelPageParent = obj("levelPageParent", c.pageView.transform, typeof(RectTransform)).transform;
        c.pageView.GetComponent<ScrollRect>().content = (RectTransform)c.levelPageParent;
        c.left = button("prePage", ui, c.prePage);
        c.right = button("nextPage", ui, c.nextPage);
        button("back", ui, c.back);
    }

    static GameObject levelPage()
    {
        // Built while an asset loads, so this object is not live, and only its copies wake.
        LevelPage page = obj("levelPage", null, typeof(RectTransform), typeof(LevelPage)).GetComponent<LevelPage>();
        ((RectTransform)page.transform).sizeDelta = new Vector2(1280, 600);
        page.levelButtons = new List<Button>();
        // Each button needs children named exactly Text, Star and Lock, because LevelPage.Start
        // looks them up by name.
        for (int i = 0; i < LevelSelectController.levelsCountInPage; i++)
        {
            GameObject b = button("level", page.transform, null);
            text("Text", b.transform);
            Star star = obj("Star", b.transform, typeof(RectTransform), typeof(Star)).GetComponent<Star>();
            star.valueSp = Resources.Load<Sprite>("UI/star");
            star.bgSp = Resources.Load<Sprite>("UI/star_empty");
            // Three images, star1 to star3, all starting on the empty star sprite.
            star.values = Enumerable.Range(1, 3).Select(n => image("star" + n, star.transform, "UI/star_empty")).ToList();
            image("Lock", b.transform, "UI/lock");
            page.levelButtons.Add(b.GetComponent<Button>());
        }
        return page.gameObject;
    }

    static void oneEndlessScene()
    {
        GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(CameraResize));
        // Tagged MainCamera and set back at z -10; CameraResize keeps that z and takes the
        // starting orthographic size as the smallest it will zoom to.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        Transform ui = canvas();
        OneEndlessManGenManager gen = script<OneEndlessManGenManager>();
        gen.HPSliderPlayer = image("HPSliderPlayer", ui, "UI/hp");
        gen.HPSliderAIObj = obj("HPSliderAIObj", ui, typeof(RectTransform));
        gen.HPSliderAI = image("HPSliderAI", gen.HPSliderAIObj.transform, "UI/hp");
        // The AI's bar stays hidden with its parent until something shows it.
        gen.HPSliderAIObj.SetActive(false);
        gen.headPlayer = image("headPlayer", ui, null);
        gen.namePlayer = text("namePlayer", ui);
        gen.comboTip = text("comboTip", ui);
        gen.comboTip.gameObject.SetActive(false);
        gen.contoller = image("contoller", ui, "UI/joystick");
        // The joystick image doubles as the stick; its dot is the content that OnDrag moves and
        // release puts back at the centre.
        ScrollCircle stick = gen.contoller.gameObject.AddComponent<ScrollCircle>();
        ((RectTransform)stick.transform).sizeDelta = new Vector2(200, 200);
        gen.contollerDot = image("contollerDot", stick.transform, "UI/joystick_dot");
        stick.content = (RectTransform)gen.contollerDot.transform;
        // Its Awake, which subscribes it to fighter deaths, runs only once the whole scene is
        // built and the roots are awakened.
        OneEndlessGameManager game = script<OneEndlessGameManager>();
        game.manGenManager = gen;
        game.relivePanel = obj("relive", ui, typeof(RectTransform), typeof(VideoTimeLimit));
        VideoTimeLimit relive = game.relivePanel.GetComponent<VideoTimeLimit>();
        relive.manager = game;
        relive.circle = image("circle", relive.transform, "UI/circle");
        button("onVideo", relive.transform, relive.onVideo);
        button("onDismiss", relive.transform, relive.onDismiss);
        relive.btns = obj("btns", ui, typeof(RectTransform));
        relive.btns.SetActive(false);
        // The relive panel stays hidden until showRelive, two seconds after a fighter not tagged
        // AI dies.
        game.relivePanel.SetActive(false);
    }

    static GameObject fighter()
    {
        // Both Man scripts start enabled; FightCollider.Start takes the last enabled one as owner,
        // so one must be switched off before the parts Start.
        GameObject root = new GameObject("man", typeof(Rigidbody2D), typeof(ManAI), typeof(ManPlayer));
        // Each part is a direct child with its own Rigidbody2D, the given script and tag, placed
        // by a local offset from the root.
        Func<string, string, Type, float, float, GameObject> part = (name, tag, type, x, y) =>
        {
            GameObject go = obj(name, root.transform, typeof(Rigidbody2D), type);
            go.tag = tag;
            go.transform.localPosition = new Vector3(x, y, 0);
            return go;
        };
        // The head takes damage at 1.5 times the default rate of 1.
        part("head", "head", typeof(Head), 0, 1.5f).GetComponent<Head>().damageRate = 1.5f;
        // The head and body tags are the ones AttackCoin pays for: 10 coins and 5.
        GameObject body = part("body", "body", typeof(Body), 0, 0);
        // Arms and legs share the bodyAttack tag, so a lookup by that tag finds the left arm
        // first.
        List<GameObject> limbs = new List<GameObject> {
            part("armLeft", "bodyAttack", typeof(BodyAttack), -0.8f, 0.4f), part("armRight", "bodyAttack", typeof(BodyAttack), 0.8f, 0.4f),
            part("legLeft", "bodyAttack", typeof(BodyAttack), -0.4f, -1.2f), part("legRight", "bodyAttack", typeof(BodyAttack), 0.4f, -1.2f) };
        GameObject shaft = part("weaponShaft", "weaponBody", typeof(WeaponBody), 1.2f, 0.6f);
        GameObject tip = part("weaponTip", "weaponAttack", typeof(WeaponAttack), 1.2f, 1.6f);
        // One weapon: the shaft's body, with the tip as its anchor.
        List<WeaponProp> weapons = new List<WeaponProp> { new WeaponProp { weapon = shaft.GetComponent<Rigidbody2D>(), anchor = tip.transform } };
        ManAI ai = root.GetComponent<ManAI>();
        ManPlayer player = root.GetComponent<ManPlayer>();
        // ManAI and ManPlayer get the same body and weapon list, so whichever stays enabled fights
        // with the same parts.
        ai.forceAnchor = player.forceAnchor = body;
        ai.weapons = player.weapons = weapons;
        ai.attackBodys = limbs;
        ai.players = new List<GameObject>();
        player.bodies = limbs.Select(l => l.GetComponent<Rigidbody2D>()).ToList();
        return root;
    }
}
