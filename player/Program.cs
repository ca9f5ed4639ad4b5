using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

/// <summary>
/// The start: `Player [SceneName]` boots the project and the scene (MainScene when none is named), then
/// runs the player loop and takes the user's input as lines on stdin. It exits 0 when its input ends or on quit.
/// </summary>
public static class Program
{
    private const float Frame = 1f / 60f;

    private const string Usage = "commands: tap NAME | tap X Y | drag NAME DX DY [X Y] | hold NAME SECONDS | type NAME TEXT | key KEY | wait SECONDS | tree [NAME] | quit\n"
        + "  NAME is an active object's name or the end of its path (Parent/Child), else (or \"quoted\") a text\n"
        + "  shown (its button); the newest match is used. X Y are screen pixels.";

    public static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "MainScene";
        if (!SceneTable.Scenes.ContainsKey(scene))
        {
            Console.Error.WriteLine("unknown scene " + scene + "; scenes: " + string.Join(", ", SceneTable.Scenes.Keys));
            return 2;
        }
        Boot.Start(scene);
        PlayerLoop.Step(Frame);
        // Typed at a terminal, the game runs in real time between lines; piped input runs only the frames
        // that its commands take (wait, tap, drag, key), so that a script plays the same each time.
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string read;
            while ((read = Console.ReadLine()) != null)
            {
                lines.Add(read);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        string line;
        while (!lines.IsCompleted && !Application.QuitRequested)
        {
            if (lines.TryTake(out line, Console.IsInputRedirected ? Timeout.Infinite : (int)(Frame * 1000)))
            {
                if (line.Trim() == "quit")
                {
                    break;
                }
                Execute(line);
            }
            else if (!Console.IsInputRedirected)
            {
                PlayerLoop.Step(Frame);
            }
        }
        PlayerLoop.Broadcast("OnApplicationQuit");
        // The engine's exit ends the scene's context, then the project's: each kernel disposes its container (IDisposables).
        Object.FindObjectsOfType<ContextKernel>().Reverse().ToList().ForEach(Object.DestroyImmediate);
        PlayerPrefs.Save();
        Boot.ContentServer?.Dispose();
        return 0;
    }

    /// <summary>Runs one line of input (a command; see Usage); an exception is logged.</summary>
    public static void Execute(string line)
    {
        try
        {
            Execute(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static void Execute(string[] words)
    {
        if (words.Length == 0)
        {
            return;
        }
        string command = words[0];
        float x, y;
        if (command == "tap" && words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
            && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
        {
            // A tap on the screen at a pixel, over no named object (a gesture that the game reads from the input).
            Input.SetMouse(new Vector3(x, y, 0f), 0, true);
            PlayerLoop.Step(Frame);
            Input.SetMouse(new Vector3(x, y, 0f), 0, false);
            PlayerLoop.Step(Frame);
            return;
        }
        if (command == "type" && words.Length >= 2)
        {
            // Typing into an input field: it is selected, its text becomes TEXT, and leaving it ends the edit.
            GameObject field = Find(words[1]);
            var legacy = field == null ? null : field.GetComponent<UnityEngine.UI.InputField>();
            var tmp = field == null ? null : field.GetComponent<TMPro.TMP_InputField>();
            if (legacy == null && tmp == null)
            {
                Console.WriteLine("[player] no active input field named " + words[1]);
                return;
            }
            var data = new BaseEventData(EventSystem.current);
            ExecuteEvents.Execute(field, data, ExecuteEvents.selectHandler);
            string text = string.Join(" ", words.Skip(2));
            if (legacy != null)
            {
                legacy.text = text;
            }
            else
            {
                tmp.text = text;
            }
            ExecuteEvents.Execute(field, data, ExecuteEvents.deselectHandler);
            PlayerLoop.Step(Frame);
            return;
        }
        bool named = words.Length > 1 && (command == "tap" || command == "drag" || command == "hold" || command == "tree");
        // A name with spaces ("Square 3,3") is the rest of a tap or tree line.
        string name = named && command != "drag" && command != "hold" ? string.Join(" ", words.Skip(1)) : named ? words[1] : null;
        GameObject target = named ? Find(name) : null;
        if (named && target == null)
        {
            Console.WriteLine("[player] no active object named " + name);
        }
        else if (command == "tap" && target != null)
        {
            var data = new PointerEventData(EventSystem.current);
            Press(target, Screen(target.transform.position), data);
            Release(target, data, true);
        }
        else if (command == "drag" && target != null && words.Length >= 4)
        {
            Vector3 start = words.Length >= 6 ? new Vector3(Number(words[4]), Number(words[5]), target.transform.position.z) : target.transform.position;
            Vector3 move = new Vector3(Number(words[2]), Number(words[3]), 0f);
            var data = new PointerEventData(EventSystem.current);
            Press(target, Screen(start), data);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.beginDragHandler);
            const int steps = 12;
            for (int i = 1; i <= steps; i++)
            {
                Vector3 at = Screen(start + move * i / steps);
                data.delta = (Vector2)at - data.position;
                data.position = at;
                Input.SetMouse(at);
                ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dragHandler);
                Send(target, "OnMouseDrag");
                PlayerLoop.Step(Frame);
            }
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.endDragHandler);
            Release(target, data, false);
        }
        else if (command == "hold" && target != null && words.Length == 3)
        {
            // A press kept on the object for the seconds given, then released.
            var data = new PointerEventData(EventSystem.current);
            Press(target, Screen(target.transform.position), data);
            PlayerLoop.RunSeconds(Number(words[2]), Frame);
            Release(target, data, true);
        }
        else if (command == "key" && words.Length == 2)
        {
            var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
            Input.PressKey(key);
            PlayerLoop.Step(Frame);
            Input.ReleaseKey(key);
            PlayerLoop.Step(Frame);
        }
        else if (command == "wait" && words.Length == 2)
        {
            PlayerLoop.RunSeconds(Number(words[1]), Frame);
        }
        else if (command == "tree")
        {
            foreach (Transform root in target != null ? new[] { target.transform } : Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            {
                Print(root, 0);
            }
        }
        else
        {
            Console.WriteLine(Usage);
        }
    }

    /// <summary>The newest active object whose name, or the end of whose path, is name.</summary>
    private static GameObject Find(string name)
    {
        bool quoted = name.Length > 1 && name.StartsWith("\"") && name.EndsWith("\"");
        GameObject found = quoted ? null
            : Object.FindObjectsOfType<Transform>().Where(t => Path(t) == name || Path(t).EndsWith("/" + name)).Select(t => t.gameObject).LastOrDefault();
        if (found != null)
        {
            return found;
        }
        // Else (or when "quoted") the label that shows the name: its button (on it or a parent, or beside it in its item).
        name = quoted ? name.Substring(1, name.Length - 2) : name;
        found = Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(c => c.text == name).Select(c => c.gameObject)
            .Concat(Object.FindObjectsOfType<TMPro.TMP_Text>().Where(c => c.text == name).Select(c => c.gameObject)).LastOrDefault();
        for (Transform t = found == null ? null : found.transform; t != null; t = t.parent)
        {
            var button = t.GetComponent<UnityEngine.UI.Selectable>() ?? t.GetComponentsInChildren<UnityEngine.UI.Selectable>().FirstOrDefault();
            if (button != null)
            {
                return button.gameObject;
            }
        }
        return found;
    }

    private static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    private static float Number(string s)
    {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>A world position in screen pixels (through the main camera); UI objects are in pixels already.</summary>
    private static Vector3 Screen(Vector3 position)
    {
        return Camera.main == null ? position : Camera.main.WorldToScreenPoint(position);
    }

    /// <summary>The mouse goes down over the object: its pointer-down handlers, OnMouseDown and OnMouseOver, then a frame.</summary>
    private static void Press(GameObject target, Vector3 at, PointerEventData data)
    {
        data.position = at;
        data.pointerPress = target;
        Input.SetMouse(at, 0, true);
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
        GameObject under = UnderMouse(target, at);
        Send(under, "OnMouseDown");
        Send(under, "OnMouseOver");
        PlayerLoop.Step(Frame);
    }

    /// <summary>
    /// The object that gets the mouse messages: the tapped one, else, for a world object with no collider (a piece on the
    /// board), the one whose collider is under the mouse (its square), as the engine sends them.
    /// </summary>
    private static GameObject UnderMouse(GameObject target, Vector3 at)
    {
        RaycastHit hit;
        return target.GetComponent<Collider>() != null || target.transform is RectTransform || Camera.main == null
            || !Physics.Raycast(Camera.main.ScreenPointToRay(at), out hit) ? target : hit.collider.gameObject;
    }

    /// <summary>The mouse goes up: pointer-up handlers and OnMouseUp; a click (Button, Toggle, ...) when tapped; then a frame.</summary>
    private static void Release(GameObject target, PointerEventData data, bool click)
    {
        Input.SetMouse(data.position, 0, false);
        ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
        GameObject under = UnderMouse(target, data.position);
        Send(under, "OnMouseUp");
        if (click)
        {
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            Send(under, "OnMouseUpAsButton");
        }
        PlayerLoop.Step(Frame);
    }

    /// <summary>Sends a mouse message (OnMouseDown, ...) to the object's active MonoBehaviours, as the engine does for the object under the mouse.</summary>
    private static void Send(GameObject target, string message)
    {
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
        {
            for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    if (method.Invoke(behaviour, null) is IEnumerator routine)
                    {
                        behaviour.StartCoroutine(routine);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Prints an active object and its active children: name, components, texts, and the sprite that a renderer or
    /// image draws (a renderer's with where it is, the X Y that drag takes).
    /// </summary>
    private static void Print(Transform t, int depth)
    {
        var components = t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name);
        var texts = t.GetComponents<UnityEngine.UI.Text>().Select(c => c.text)
            .Concat(t.GetComponents<TMPro.TMP_Text>().Select(c => c.text))
            .Concat(t.GetComponents<UnityEngine.UI.InputField>().Select(c => c.text))
            .Where(s => !string.IsNullOrEmpty(s)).Select(s => " \"" + s + "\"");
        var sprites = t.GetComponents<SpriteRenderer>()
            // A sprite is named while it is shown (not switched off or faded out: a served dish, an item's look).
            .Select(r => (r.sprite != null && r.enabled && r.color.a > 0f ? " sprite " + r.sprite.name : "") + FormattableString.Invariant($" at {t.position.x:0.##} {t.position.y:0.##}"))
            .Concat(t.GetComponents<UnityEngine.UI.Image>().Where(i => i.sprite != null).Select(i => " sprite " + i.sprite.name));
        Console.WriteLine(new string(' ', 2 * depth) + t.name + " [" + string.Join(", ", components) + "]" + string.Concat(texts) + string.Concat(sprites));
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Print(t.GetChild(i), depth + 1);
            }
        }
    }
}
