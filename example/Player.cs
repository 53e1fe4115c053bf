// The Player: the host's part of the engine. It registers the game's two scenes, starts scene 0
// and runs the commands of standard input, one a line, each followed by one frame.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    static Text loadingLabel;
    static string shownLabel;

    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Run(line)) break;
        }
    }

    public static void Start()
    {
        Host.RegisterScene(0, LoadingScene);
        Host.RegisterScene(1, MainScene);
        SceneManager.LoadScene(0);
        Frame();
    }

    /// <summary>Runs one command, then one frame; false on quit.</summary>
    public static bool Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        if (w[0] == "quit") return false;
        string rest = string.Join(" ", w.Skip(w[0] == "send" ? 3 : 2));
        try
        {
            switch (w[0])
            {
                case "wait":
                    for (int i = 1; i < Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / Host.FrameTime); i++) Frame();
                    break;
                case "tap": Host.Tap(Find(w[1])); break;
                case "send": GameObject.Find(w[1]).SendMessage(w[2], w.Length > 3 ? rest : null); break;
                case "web": WebManager.instance._webView.ReceiveMessage(w[1]); break;
                case "type": Find(w[1]).GetComponent<InputField>().text = rest; break;
                case "show": Show(Find(w[1]).transform, ""); break;
                case "net":
                    Application.internetReachability = w[1] == "none" ? NetworkReachability.NotReachable
                        : w[1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "touch":
                    float[] p = w.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    for (int i = 0; i + 1 < p.Length; i += 2) { Input.SetTouch(true, p[i], p[i + 1]); Frame(); }
                    Input.SetTouch(false, p[p.Length - 2], p[p.Length - 1]);
                    break;
                default: Console.Error.WriteLine("unknown command: " + w[0]); break;
            }
        }
        catch (Exception e) { Console.Error.WriteLine("command failed: " + e.Message); }
        Frame();
        return true;
    }

    static void Frame()
    {
        Host.Frame();
        if (loadingLabel && loadingLabel.text != shownLabel && loadingLabel.text.EndsWith("0%"))
            Console.WriteLine("[screen] " + (shownLabel = loadingLabel.text));
    }

    /// <summary>A root by name, then its children by path.</summary>
    static GameObject Find(string path)
    {
        string[] parts = path.Split('/', 2);
        GameObject root = GameObject.Find(parts[0]) ?? throw new ArgumentException("no object " + parts[0]);
        return parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject ?? throw new ArgumentException("no object " + path);
    }

    static void Show(Transform t, string indent)
    {
        string line = indent + t.name + (t.gameObject.activeSelf ? "" : " (inactive)");
        if (t.GetComponent<Text>() is Text text) line += " text=\"" + text.text.Replace("\n", "\\n") + "\"";
        if (t.GetComponent<InputField>() is InputField input) line += " input=\"" + input.text + "\"";
        if (t.GetComponent<Image>() is Image image && image.sprite)
            line += " sprite=" + (image.sprite.name != "" ? image.sprite.name : image.sprite.texture.EncodeToJPG().Length + " bytes");
        if (t.GetComponent<Button>() is Button button) line += button.enabled ? " button" : " button(disabled)";
        if (t.GetComponent<Animator>() is Animator animator) line += " trigger=" + (animator.trigger ?? "none");
        if (t.GetComponent<UniWebView>() is UniWebView web) line += " web=" + web.currentUrl + (web.shown ? " (shown)" : " (hidden)");
        Console.WriteLine(line);
        foreach (Transform child in t) Show(child, indent + "  ");
    }

    static GameObject New(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.parent = parent;
        return go;
    }

    static T Add<T>(string name, Transform parent, params Type[] more) where T : Component =>
        New(name, parent, new[] { typeof(T) }.Concat(more).ToArray()).GetComponent<T>();

    public static void LoadingScene()
    {
        Transform canvas = New("Canvas", null, typeof(Canvas)).transform;
        UI_Loading loading = Add<UI_Loading>("Loading", canvas, typeof(Text));
        loadingLabel = loading.label = loading.GetComponent<Text>();
    }

    public static void MainScene()
    {
        // Kept across loads by DontDestroyOnLoad: a reload finds them there.
        if (GameObject.Find("SDKManager") == null)
            New("SDKManager", null, typeof(SDKManager), typeof(AdsManager), typeof(SDKArgsEventHandle), typeof(AppsFlyerManager), typeof(ShareManager)).tag = "SDKManager";
        if (GameObject.Find("WebManager") == null) New("WebManager", null, typeof(WebManager));
        Camera camera = Add<Camera>("BrushCamera", null, typeof(PhantaCamerRenderer));
        CardsController cards = Add<CardsController>("Cards", null, typeof(DrawMask));
        cards.burshCamera = camera;
        Transform canvas = New("Canvas", null, typeof(Canvas)).transform;
        New("UI", canvas);

        GameController game = Add<GameController>("Main", canvas);
        game.MainCanvas = canvas.GetComponent<Canvas>();
        game.drawMask = cards.GetComponent<DrawMask>();
        game.MainPage = game.gameObject;
        game.rubyText = Add<Text>("Ruby", game.transform);
        game.cashText = Add<Text>("Cash", game.transform, typeof(TextSpacing));
        game.LuckyCards = Add<Toggle>("LuckyCards", game.transform);
        game.EarnCash = Add<Toggle>("EarnCash", game.transform);
        game.Account = Add<Toggle>("Account", game.transform);
        game.BGLoading = New("BGLoading", canvas, typeof(BGLoading), typeof(Animator));

        FakeViewManager fake = Add<FakeViewManager>("FakeView", canvas, typeof(Image), typeof(ChangeFakeView));
        fake.fakeShow = fake.GetComponent<Image>();
        fake.GetComponent<ChangeFakeView>().fakeView = fake.fakeShow;
        fake.fakeMid = New("FakeMid", fake.transform, typeof(Image));
        fake.fakeMid.SetActive(false);

        Transform check = New("CheckVersion", canvas, typeof(CheckVersion)).transform;
        foreach (string panel in new[] { "WatingVersion", "UpdateNow", "IgnoreView" }) New(panel, check).SetActive(false);

        TurnCardManager turn = Add<TurnCardManager>("TurnCard", canvas);
        turn.subValue = Add<Text>("SubValue", turn.transform);
        turn.subType = Add<Text>("SubType", turn.transform);

        StartDemo demo = Add<StartDemo>("StartDemo", canvas);
        Button[] buttons = Enumerable.Range(1, 5).Select(i => Add<Button>("Btn" + i, demo.transform, typeof(Image))).ToArray();
        (demo.btn1, demo.btn2, demo.btn3, demo.btn4, demo.btn5) = (buttons[0], buttons[1], buttons[2], buttons[3], buttons[4]);
        demo.showLabel = Add<Text>("Label", demo.transform);
        demo.input = Add<InputField>("Input", demo.transform);

        Test test = Add<Test>("Test", canvas);
        test.button = New("Button", test.transform, typeof(Image), typeof(Button));
        test.button1 = New("Button1", test.transform, typeof(Image), typeof(Button));
    }
}
