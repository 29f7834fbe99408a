// The game's start, doing the Unity engine's part: it builds in code what the game's scene holds,
// with the game's own classes, starts the rank-server stand-in, runs frames and turns typed
// commands into touches and button clicks, printing what the screen shows after each.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 示例: 加载场景, 运行帧, 接收命令
/// </summary>
public class Example
{
    /// <summary>
    /// The game's level screen: the map, score and tip texts, a sprite for each element and the
    /// particle systems.
    /// </summary>
    public StageManager Stage;      //关卡管理
    public StartManager Menu;       //开始管理
    /// <summary>
    /// This is the first AudioSource on the Sound object, the looping one that SoundControl's Awake
    /// adds before its effect source, so its clip name is the music that is playing.
    /// </summary>
    public AudioSource Music;       //音乐声源

    /// <summary>
    /// Two buttons share the command "close". Run picks the first one that is shown and enabled, so
    /// only the open panel's close button answers.
    /// </summary>
    private List<(string command, GameObject go, Action click)> _buttons = new List<(string, GameObject, Action)>();  //按钮

    public static void Main()
    {
        // The rank server listens on the same address DataService asks, for as long as the session
        // runs, and is closed when input ends or "quit" arrives.
        using (new RankServer(GameConfig.RankUrl))
        {
            Example example = new Example();
            Console.WriteLine(example.Screen());
            // The loop stops at the end of input, where ReadLine gives null, or at "quit" with any
            // surrounding spaces.
            for (string line = Console.ReadLine(); null != line && "quit" != line.Trim(); line = Console.ReadLine())
            {
                Console.WriteLine(example.Run(line));
            }
        }
    }

    public Example()
    {
        // Static engine state outlives an instance, so a new Example first drops the objects,
        // resources and touches left by an earlier one.
        EngineHost.Clear();
        GameObject sound = this.Make("Sound", null);
        sound.AddComponent<SoundControl>();
        Music = sound.GetComponent<AudioSource>();
        this.Make("Admob", null).AddComponent<CallAdmob>();
        // SoundControl loads clips by "Sound/" plus a name, so each clip is registered under that
        // path.
        foreach (string name in new string[] { "bg1", "bg2", "click", "enemy1", "enemy2", "player1", "player2" })
        {
            EngineHost.Register("Sound/" + name, new AudioClip { name = name });
        }
        GameObject item = this.Make("Item", null);
        item.AddComponent<BoxCollider2D>().isTrigger = true;
        this.Make("Body", item).AddComponent<Image>();
        item.AddComponent<ItemController>();
        // Register takes the prefab out of the scene, so it gets no frames and is seen only
        // through the copies made from it.
        EngineHost.Register("Prefab/Item", item);

        // The scene is built inactive and then activated, so every Awake sees its fields set.
        GameObject canvas = this.Make("Canvas", null);
        canvas.SetActive(false);
        GameObject stage = this.Make("StagePanel", canvas);
        Stage = stage.AddComponent<StageManager>();
        Stage.MapPanel = this.Make("MapPanel", stage);
        // The map is 640 by 1136, so the swipe start of (320, 568) in Run is its centre.
        Stage.MapPanel.GetComponent<RectTransform>().sizeDelta = new Vector2(640, 1136);
        Stage.ScoreText = this.Make("ScoreText", stage).AddComponent<Text>();
        Stage.TipText = this.Make("TipText", stage).AddComponent<Text>();
        Stage.TipText.gameObject.SetActive(false);
        // There is one sprite for each ItemType value from 0 through Balk, named after that value.
        Stage.ItemSprites = new Sprite[(int)ItemType.Balk + 1];
        for (int i = 0; i < Stage.ItemSprites.Length; i++)
        {
            Stage.ItemSprites[i] = new Sprite { name = ((ItemType)i).ToString() };
        }
        // This array has one entry fewer than the sprites, covering values 0 through Balk minus 1.
        // The particles sit under MapPanel, but Items skips them because they have no
        // ItemController.
        Stage.ParticleSys = new ParticleSystem[(int)ItemType.Balk];
        for (int i = 0; i < Stage.ParticleSys.Length; i++)
        {
            Stage.ParticleSys[i] = this.Make("Particle" + (ItemType)i, Stage.MapPanel).AddComponent<ParticleSystem>();
        }

        GameObject start = this.Make("StartPanel", canvas);
        Menu = start.AddComponent<StartManager>();
        Menu.MsgText = this.Make("MsgText", start).AddComponent<Text>();
        Menu.TipText = this.Make("TipText", start).AddComponent<Text>();
        Menu.StartButton = this.Button("start", start, Menu.OnStartClick);
        Menu.RetryButton = this.Button("retry", start, Menu.OnRetryClick);
        Menu.ContiButton = this.Button("conti", start, Menu.OnContiClick);
        this.Button("help", start, Menu.OnHelpClick);
        this.Button("rank", start, Menu.OnRankClick);
        Menu.HelpPanel = this.Make("HelpPanel", start);
        this.Button("close", Menu.HelpPanel, Menu.OnHelpClose);
        Menu.HelpPanel.SetActive(false);
        Menu.RankPanel = this.Make("RankPanel", start);
        this.Make("RankText", Menu.RankPanel).AddComponent<Text>();
        this.Button("close", Menu.RankPanel, () => Menu.RankPanel.SetActive(false));
        Menu.RankPanel.SetActive(false);
        // Activating the canvas runs Awake for both managers with their fields already set. The
        // hidden help and rank panels stay unawakened.
        canvas.SetActive(true);
        // This first frame runs each live script's Start, so the first Screen shows the opening
        // state.
        EngineHost.Frame();
    }

    /// <summary>
    /// 执行一条命令, 返回屏幕内容
    /// </summary>
    public string Run(string command)
    {
        // Empty entries are dropped, so "  wait   5" reads as the two words wait and 5.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        int frames;
        if (0 == words.Length)
        {
            return this.Screen();
        }
        if ("left" == words[0] || "right" == words[0])
        {
            // A swipe: the press in one frame, the release further left or right in the next.
            EngineHost.Press(new Vector3(320, 568, 0));
            EngineHost.Frame();
            EngineHost.Release(new Vector3("left" == words[0] ? 220 : 420, 568, 0));
            EngineHost.Frame();
        }
        else if ("wait" == words[0] && words.Length > 1 && int.TryParse(words[1], out frames))
        {
            this.Wait(frames);
        }
        else
        {
            // As Unity's event system, a button takes a click only while it shows and is enabled.
            (string command, GameObject go, Action click) button = _buttons.Find(b => b.command == words[0]
                && b.go.activeInHierarchy && b.go.GetComponent<Button>().enabled);
            if (null == button.click)
            {
                // A known command whose buttons are all hidden or disabled gets its own message,
                // apart from an unknown word.
                return _buttons.Exists(b => b.command == words[0]) ? words[0] + " can't be clicked" : "unknown command: " + command;
            }
            // Requests started inside the click post their replies to the frame context. A rank
            // answer therefore shows only after later frames, such as after "wait".
            EngineHost.Dispatch(button.click);
        }
        return this.Screen();
    }

    //运行若干帧, 每帧约一毫秒
    private void Wait(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            EngineHost.Frame();
            // The sleep leaves real time between frames, so a rank reply can come in while frames
            // keep running.
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// 屏幕内容
    /// </summary>
    public string Screen()
    {
        List<string> lines = new List<string>();
        // The start panel being active decides which screen is shown. Otherwise the level screen
        // is printed.
        if (Menu.gameObject.activeSelf)
        {
            lines.Add("message: " + Menu.MsgText.text.Replace("\n", " / "));
            if (Menu.TipText.gameObject.activeSelf)
            {
                lines.Add("tip: " + Menu.TipText.text);
            }
            string buttons = "buttons:";
            foreach ((string command, GameObject go, Action click) in _buttons)
            {
                // Hidden buttons are left out, and shown but disabled buttons get "(disabled)"
                // appended.
                buttons += go.activeInHierarchy ? " " + command + (go.GetComponent<Button>().enabled ? "" : "(disabled)") : "";
            }
            lines.Add(buttons);
            if (Menu.HelpPanel.activeSelf)
            {
                lines.Add("help panel open");
            }
            if (Menu.RankPanel.activeSelf)
            {
                // The panel itself has no Text, so the search finds the RankText child.
                lines.Add("rank: " + Menu.RankPanel.GetComponentInChildren<Text>().text.Replace("\n", " "));
            }
        }
        else
        {
            ItemController player = this.Player();
            lines.Add(Stage.ScoreText.text + "  player: " + ItemRelation.GetName(player.Type) + " lane " + this.Lane(player));
            if (Stage.TipText.gameObject.activeSelf)
            {
                lines.Add("tip: " + Stage.TipText.text);
            }
            string tiles = "tiles (element@lane,y):";
            foreach (ItemController tile in this.Tiles())
            {
                // The y position is cut to an int, so 12.9 prints as 12.
                tiles += " " + ItemRelation.GetName(tile.Type) + "@" + this.Lane(tile) + "," + (int)tile.YPoint;
            }
            lines.Add(tiles);
        }
        lines.Add("music: " + Music.clip.name);
        return string.Join("\n", lines);
    }

    /// <summary>
    /// 玩家的元素
    /// </summary>
    public ItemController Player()
    {
        // This returns the first attack item on the map, or null if there is none.
        return this.Items(ItemProp.Attack).Find(item => true);
    }

    /// <summary>
    /// 屏幕上落下的元素
    /// </summary>
    public List<ItemController> Tiles()
    {
        return this.Items(ItemProp.Defense);
    }

    /// <summary>
    /// 元素所在跑道
    /// </summary>
    public int Lane(ItemController item)
    {
        // The test is exact equality with a lane's x. An element at any other x gets -1.
        for (int i = 0; i < Stage.RoadCount; i++)
        {
            if (Stage.GetRoadXPoint(i) == item.XPoint)
            {
                return i;
            }
        }
        return -1;
    }

    //地图上显示的元素
    private List<ItemController> Items(ItemProp prop)
    {
        List<ItemController> items = new List<ItemController>();
        Transform map = Stage.MapPanel.transform;
        // Only direct children of the map are looked at, and inactive ones are skipped.
        for (int i = 0; i < map.childCount; i++)
        {
            ItemController item = map.GetChild(i).GetComponent<ItemController>();
            if (null != item && item.gameObject.activeSelf && item.Prop == prop)
            {
                items.Add(item);
            }
        }
        return items;
    }

    //创建界面物体
    private GameObject Make(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // The RectTransform replaces the plain Transform that the GameObject constructor added.
        go.AddComponent<RectTransform>();
        if (null != parent)
        {
            go.transform.SetParent(parent.transform);
        }
        return go;
    }

    //创建按钮
    private GameObject Button(string command, GameObject parent, Action click)
    {
        GameObject go = this.Make(command + "Button", parent);
        go.AddComponent<Button>();
        // The order of registration is the order Screen lists buttons in and the order Run
        // searches them.
        _buttons.Add((command, go, click));
        return go;
    }
}
