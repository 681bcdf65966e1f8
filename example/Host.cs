// The example program: does the Unity engine's part for the game's scenes. It builds each
// scene's objects, runs Start and Update on its scripts, feeds each frame's input from a line of
// standard input and prints what the scene shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds the loaded scene's name and its scripts as static state shared by Load, Frame, Show and
/// the tests; Load replaces both, and Run calls the scripts' methods by name.
/// </summary>
public static class Host
{
    public static string scene;
    /// <summary>
    /// Only scripts added through Add are here, so only they get Start and Update.
    /// </summary>
    private static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();

    /// <summary>
    /// Arguments are handled in order, so --english only affects scenes named after it; each other
    /// argument loads and prints a scene, then each line of standard input is one frame until input
    /// ends.
    /// </summary>
    static void Main(string[] args)
    {
        foreach (var arg in args)
        {
            if (arg == "--english") Condition.flag_english = true;
            else
            {
                Load(arg);
                Console.WriteLine(Show());
            }
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Frame(line);
            Console.WriteLine(Show());
        }
    }

    /// <summary>
    /// Gives null when the scene has no script of that type; Frame asks for both Result and TxDraw
    /// in every scene, so a command of the other scene throws NullReferenceException.
    /// </summary>
    public static T Script<T>() where T : MonoBehaviour => scripts.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Only Result and TestScript build a Scroll View; in other scenes Find gives null and this
    /// throws.
    /// </summary>
    public static Transform Content() => GameObject.Find("Scroll View").transform.Find("Viewport").Find("Content");

    // The text object of each row of the scroll view's list.
    public static IEnumerable<Transform> Labels() => from Transform row in Content() from Transform label in row select label;

    public static void Load(string name)
    {
        // The old scene's objects and scripts are dropped without Destroy, so nothing from it is
        // found again.
        GameObject.live.Clear();
        scripts.Clear();
        scene = name;
        switch (name)
        {
            case "Condition":
                Add<Condition>(new GameObject("Condition"));
                break;
            case "Result":
                var result = Add<Result>(new GameObject("Result"));
                result.scrollView = ScrollView();
                result.txtMessage = Make<TextMeshProUGUI>("Message");
                result.tglRefine = Make<Toggle>("Refine");
                result.txt_tgl_refine = Make<TextMeshProUGUI>("Label", result.tglRefine.transform);
                result.txt_btn_return = Make<TextMeshProUGUI>("Text", Make<Button>("Return").transform);
                break;
            case "TestScript":
                // The scroll view exists before the script is added, so its Start can find it.
                ScrollView();
                Add<TestScript>(new GameObject("TestScript"));
                break;
            case "TxDraw":
                var picture = new Texture2D(16, 12, TextureFormat.RGBA32, false);
                picture.SetPixels(Enumerable.Repeat(new Color(1, 1, 1), 16 * 12).ToArray());
                // Without Apply, shown would keep its default colours, whose r of 0 Show prints as
                // '#'.
                picture.Apply();
                var image = Make<RawImage>("RawImage");
                image.texture = picture;
                // The script sits on the RawImage's object, so Show and the tests reach the
                // picture through its GetComponent<RawImage>.
                Add<TxDraw>(image.gameObject);
                break;
            default:
                throw new ArgumentException("no scene " + name);
        }
        Run("Start");
    }

    // One frame: the line's input, the UI event that it names, then Update.
    public static void Frame(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var command = words.FirstOrDefault();
        var n = words.Skip(1).Select(int.Parse).ToArray();
        // This overload is case-sensitive, so "Return" is the key but "return" gives None; a word
        // that is no KeyCode, or an empty line, also leaves None.
        Enum.TryParse(command, out Input.keyDown);
        Input.leftButtonDown = command == "click";
        if (Input.leftButtonDown) Input.mousePosition = new Vector3(n[0], n[1], 0);
        var black = new Color(0, 0, 0);
        var result = Script<Result>();
        var draw = Script<TxDraw>();
        switch (command)
        {
            case "refine":
                result.tglRefine.isOn = !result.tglRefine.isOn;
                result.OnTglRefine();
                break;
            case "return":
                result.OnBtnReturn();
                break;
            case "point":
                draw.SetPoint(n[0], n[1], black);
                break;
            case "line":
                draw.Line(n[0], n[1], n[2], n[3], black);
                break;
            case "redraw":
                draw.Redraw();
                break;
        }
        Run("Update");
        // Key and click last one frame; mousePosition is kept until the next click.
        Input.keyDown = KeyCode.None;
        Input.leftButtonDown = false;
    }

    public static string Show()
    {
        var text = new StringBuilder();
        switch (scene)
        {
            case "Condition":
                text.AppendLine($"initialized {Condition.flag_initialized}, refine {Condition.flag_refine}, english {Condition.flag_english}");
                break;
            case "Result":
                var result = Script<Result>();
                foreach (var label in Labels().Select(label => label.GetComponent<TextMeshProUGUI>()))
                    text.AppendLine(label.text + "  " + label.color);
                text.AppendLine(result.txtMessage.text);
                text.AppendLine($"[{(result.tglRefine.isOn ? "x" : " ")}] {result.txt_tgl_refine.text}  <{result.txt_btn_return.text}>");
                text.AppendLine("content at " + Content().localPosition);
                break;
            case "TestScript":
                foreach (var label in Labels())
                    text.AppendLine(label.GetComponent<Text>().text + "  " + label.parent.GetComponent<Button>().colors.normalColor);
                break;
            case "TxDraw":
                var picture = (Texture2D)Script<TxDraw>().GetComponent<RawImage>().texture;
                // Rows go from the top y down, so row 0 of the texture prints last.
                for (int y = picture.height - 1; y >= 0; y--)
                {
                    // Pixel (x, y) sits at x + width * y; a red value under 0.5 prints '#', so the
                    // white start shows '.' and black drawing '#'.
                    for (int x = 0; x < picture.width; x++) text.Append(picture.shown[x + picture.width * y].r < 0.5f ? '#' : '.');
                    text.AppendLine();
                }
                break;
        }
        return text.ToString();
    }

    // Runs the method on each script of the scene, then loads the scene that they asked for.
    private static void Run(string method)
    {
        // Methods are found by name, private ones too; a script without the method is skipped, and
        // DoNotWrapExceptions lets a script's own exception, such as a FormatException, reach the
        // caller unwrapped.
        foreach (var script in scripts.ToArray())
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        // The request is read only after all scripts ran and is cleared before Load, whose own
        // Start run may ask for yet another scene.
        var next = SceneManager.sceneToLoad;
        if (next == null) return;
        SceneManager.sceneToLoad = null;
        Console.WriteLine("> scene " + next);
        Load(next);
    }

    private static T Add<T>(GameObject go) where T : MonoBehaviour, new()
    {
        var script = go.AddComponent<T>();
        scripts.Add(script);
        return script;
    }

    private static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    // A scroll view of a fixed size, 6 rows high, with its Viewport/Content.
    private static GameObject ScrollView()
    {
        // The RectTransform replaces the object's Transform, so Viewport and Content hang under it
        // and Content() finds them.
        var view = Make<RectTransform>("Scroll View");
        view.sizeDelta = new Vector2(1400, 320);
        Make<RectTransform>("Content", Make<RectTransform>("Viewport", view));
        return view.gameObject;
    }
}
