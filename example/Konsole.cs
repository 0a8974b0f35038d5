/*
 * Runs the game headlessly from text commands. Each line does one of four things: it waits some
 * frames, starts a networked host or client peer, opens the board editor, or acts on a named peer.
 * Acting resolves a slash-separated path of fields and child indices, then prints, assigns or
 * calls a method on what it finds. Each peer gets its own scene and root script through Prepare,
 * and Act makes that scene active first. Describe, Fields, Value and Show turn objects into one
 * line of text with colours shown by name. Every line ends with one EngineLoop frame, so the next
 * line sees its effects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Konsole
{
    /// <summary>
    /// DeclaredOnly means each lookup sees one type's own fields, so Resolve walks the base types
    /// itself.
    /// </summary>
    const BindingFlags fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// Maps prefab field names on a root script to the script that Prepare adds onto that prefab.
    /// </summary>
    static Dictionary<string, Type> prefabScripts = new Dictionary<string, Type>
    {
        ["playerLobbyItemPrefab"] = typeof(PlayerItemScript),
        ["hostPlayerLobbyItemPrefab"] = typeof(PlayerItemScript),
        ["playerItemPrefab"] = typeof(PlayerItemScript),
        ["playerHostItemPrefab"] = typeof(PlayerItemScript),
        ["teamItemPrefab"] = typeof(TeamItemScript),
        ["teamHostItemPrefab"] = typeof(TeamItemScript),
        ["boardItemPrefab"] = typeof(BoardItemScript),
        ["boardHeaderPrefab"] = typeof(HeaderButtonScript),
        ["boardQuestionPrefab"] = typeof(BoardButtonScript),
        ["duelItemPrefab"] = typeof(DuelItemScript),
        ["playerDuelItemPrefab"] = typeof(PlayerDuellItemScript),
        ["playerDuelSelectedItemPrefab"] = typeof(PlayerDuellItemScript),
        ["hostDuelAnswerPrefab"] = typeof(DuelAntwortItemScript),
        ["duelAnswerPrefab"] = typeof(TMP_Text),
        ["duelAntwortPrefab"] = typeof(DuelAntwortItemScript),
        ["lineUpPrefab"] = typeof(LineUpItemScript),
    };

    /// <summary>
    /// Starts with three standard colours and gains the field name of each Color field set in
    /// Prepare, so output reads red or questionActiveColor instead of RGBA numbers.
    /// </summary>
    Dictionary<Color, string> colourNames = new Dictionary<Color, string> { [Color.white] = "white", [Color.red] = "red", [Color.gray] = "gray" };
    /// <summary>
    /// Root script of each started peer or editor, keyed by the first word commands use for it.
    /// </summary>
    Dictionary<string, MonoBehaviour> peers = new Dictionary<string, MonoBehaviour>();

    /// <summary>
    /// Clears engine state and both singletons, and makes sure the Boards folder exists under
    /// persistentDataPath.
    /// </summary>
    public Konsole()
    {
        EngineLoop.Reset();
        SpielManager.Instance = null;
        CreateScript.Instance = null;
        Directory.CreateDirectory(Application.persistentDataPath + "/Boards");
    }

    public static void Main()
    {
        Konsole konsole = new Konsole();
        string line;
        while ((line = Console.ReadLine()) != null)
            konsole.Run(line);
    }

    public void Run(string _line)
    {
        // Runs of spaces collapse, so word positions count real tokens.
        string[] words = _line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0)
                return;
            if (words[0] == "wait")
            {
                // Converts seconds into fixed steps: with a fixedDeltaTime of 0.02, "wait 0.1"
                // runs 5 frames. The invariant culture makes a dot the decimal mark.
                for (int i = 0; i < Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.fixedDeltaTime); i++)
                    EngineLoop.Frame();
                return;
            }
            // Only the bare line "host" starts the host, and "host something" acts on it. "join
            // NAME" starts a client peer called NAME.
            if (_line.Trim() == "host" || words[0] == "join")
                StartPeer(words[0] == "host" ? "host" : words[1], words[0] == "host");
            else if (words[0] == "editor")
                StartEditor(words[1]);
            else
                Act(words, _line);
        }
        catch (Exception e)
        {
            // Method.Invoke wraps a called method's exception, so the inner one is logged. A
            // failure ends only this line.
            Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
        }
        // Also runs after blank or failed lines, so every command advances exactly one frame.
        EngineLoop.Frame();
    }

    /// <summary>
    /// Makes a new scene named after the peer active so the root object is created inside it, then
    /// wires the script and patches its fields.
    /// </summary>
    T Prepare<T>(string _peer) where T : MonoBehaviour
    {
        SceneManager.SetActiveScene(SceneManager.CreateScene(_peer));
        T main = new GameObject(typeof(T).Name).AddComponent<T>();
        EngineLoop.Wire(main);
        int colours = 0;
        foreach (FieldInfo f in typeof(T).GetFields(fields))
        {
            if (f.FieldType == typeof(Color))
            {
                // The blue part counts up by 1/40, so the third Color field gets (0.1, 0.2,
                // 0.075). TryAdd keeps the first name when a later Prepare produces the same
                // colour again.
                Color colour = new Color(0.1f, 0.2f, ++colours / 40f);
                colourNames.TryAdd(colour, f.Name);
                f.SetValue(main, colour);
            }
            else if (prefabScripts.ContainsKey(f.Name))
                ((GameObject)f.GetValue(main)).AddComponent(prefabScripts[f.Name]);
            else if (f.Name.EndsWith("BoardHolder"))
                ((Transform)f.GetValue(main)).gameObject.AddComponent<GridLayoutGroup>();
        }
        // Using a name again replaces the earlier peer.
        peers[_peer] = main;
        return main;
    }

    void StartPeer(string _peer, bool _host)
    {
        Prepare<SpielManager>(_peer);
        // The network manager object is created in the peer's freshly activated scene.
        GameObject net = new GameObject("NetworkManager");
        net.tag = "NetworkManager";
        MyNetworkManager manager = net.AddComponent<MyNetworkManager>();
        if (_host)
            manager.StartHost();
        else
            manager.StartClient();
        Console.WriteLine(_peer + " started as " + (_host ? "host" : "client"));
    }

    void StartEditor(string _board)
    {
        // An editor opens only on a board that loads. It is registered under the board's name,
        // which later commands use.
        if (BoardSaver.LoadBoard(Application.persistentDataPath + "/Boards/" + _board) == null)
            throw new DirectoryNotFoundException("no board " + _board);
        Prepare<CreateScript>(_board);
        Console.WriteLine("editor opened on " + _board);
    }

    void Act(string[] _words, string _line)
    {
        // An unknown peer name throws here, and Run logs it.
        MonoBehaviour main = peers[_words[0]];
        // Objects the action creates land in this peer's scene.
        SceneManager.SetActiveScene(main.gameObject.scene);
        object target = Resolve(main, _words.Length > 1 ? _words[1] : ".", out object owner, out FieldInfo field);
        // "peer path" prints, "peer path = text" assigns, and "peer path Method args" calls a
        // method.
        if (_words.Length < 3)
        {
            Print(target);
        }
        else if (_words[2] == "=")
        {
            // Takes everything after " = ", keeping inner spaces. In "p1 nameInput = Anna" the
            // match is at 12, so the text starts at 15. A line ending in "=" clamps to the end and
            // yields an empty string.
            string text = _line.Substring(Math.Min(_line.IndexOf(" =") + 3, _line.Length));
            // Text components take the text directly. Otherwise the last field read by Resolve is
            // converted to its type and set on its owner.
            if (target is TMP_InputField input)
                input.text = text;
            else if (target is TMP_Text label)
                label.text = text;
            else
                field.SetValue(owner, Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture));
        }
        else
        {
            // A GameObject stands for its first MonoBehaviour.
            if (target is GameObject go)
                target = go.GetComponent<MonoBehaviour>();
            MethodInfo method = target.GetType().GetMethod(_words[2]) ?? throw new MissingMethodException(target.GetType().Name, _words[2]);
            ParameterInfo[] parameters = method.GetParameters();
            // Later words become arguments, converted by position to each parameter type. Extra
            // words are ignored; too few throw.
            method.Invoke(target, parameters.Select((p, i) => Convert.ChangeType(_words[3 + i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
        }
    }

    /// <summary>
    /// Walks a path like "playerHostItemHolder/1/hostJokerAnz/2": numbers index, names read a
    /// field. Also returns the last field read and its holder, which assignment needs.
    /// </summary>
    object Resolve(object _current, string _path, out object _owner, out FieldInfo _field)
    {
        _owner = null;
        _field = null;
        // Skipping "." lets the path "." return the starting object.
        foreach (string part in _path.Split('/').Where(p => p != "."))
        {
            // A segment that parses as an int is always an index, never a field name.
            if (int.TryParse(part, out int index))
            {
                // A list is indexed directly; a component or GameObject yields its child's
                // GameObject at that position.
                _current = _current is IList list ? list[index] : ((_current as Component)?.transform ?? ((GameObject)_current).transform).GetChild(index).gameObject;
                continue;
            }
            // A GameObject's fields are read from its first MonoBehaviour.
            _owner = _current is GameObject go ? go.GetComponent<MonoBehaviour>() : _current;
            _field = null;
            for (Type t = _owner.GetType(); _field == null && t != null; t = t.BaseType)
                _field = t.GetField(part, fields);
            _current = (_field ?? throw new MissingFieldException(_owner.GetType().Name, part)).GetValue(_owner);
        }
        return _current;
    }

    /// <summary>
    /// Components print as their GameObject. A GameObject without a script also lists its children,
    /// numbered as Resolve indexes them.
    /// </summary>
    void Print(object _target)
    {
        if (_target is Component c)
            _target = c.gameObject;
        if (!(_target is GameObject go))
        {
            Console.WriteLine(Value(_target));
            return;
        }
        Console.WriteLine(Describe(go));
        if (go.GetComponent<MonoBehaviour>() == null)
            for (int i = 0; i < go.transform.childCount; i++)
                Console.WriteLine("  " + i + ": " + Describe(go.transform.GetChild(i).gameObject));
    }

    /// <summary>
    /// Scripts show their fields, other components their state; TrimEnd drops the space left by
    /// empty parts.
    /// </summary>
    string Describe(GameObject _go)
    {
        string line = _go.name + (_go.activeSelf ? " on" : " off");
        foreach (Component c in _go.GetComponents<Component>().Where(c => !(c is Transform)))
            line += " " + (c is MonoBehaviour ? Fields(c) : Show(c));
        return line.TrimEnd();
    }

    string Fields(object _o)
    {
        // Drops pairs whose value is empty once brackets, commas, spaces and quotes are trimmed,
        // such as "", [] or ["", ""]. Only the text up to a second "=" is checked.
        return string.Join(" ", _o.GetType().GetFields(fields).Select(f => f.Name + "=" + Value(f.GetValue(_o))).Where(v => v.Split('=')[1].Trim('[', ']', ',', ' ', '"') != ""));
    }

    string Value(object _v)
    {
        // Order matters: string is IEnumerable, and GameObject and every Component are
        // UnityEngine.Object.
        switch (_v)
        {
            case null:
                return "null";
            case string s:
                return "\"" + s + "\"";
            case Color colour:
                return colourNames.GetValueOrDefault(colour, colour.ToString());
            case IEnumerable items:
                return "[" + string.Join(", ", items.Cast<object>().Select(Value)) + "]";
            case GameObject go:
                // Inside lists and fields, a GameObject shows only on or off.
                return go.activeSelf ? "on" : "off";
            case MonoBehaviour script:
                return script.gameObject.name;
            case Component c:
                return Off(c) + Show(c);
            case UnityEngine.Object o:
                return o.name;
            default:
                // Primitives use the invariant culture, so 0.5 prints "0.5". Other objects print
                // their fields in braces.
                return _v.GetType().IsPrimitive ? Convert.ToString(_v, CultureInfo.InvariantCulture) : "{" + Fields(_v) + "}";
        }
    }

    string Show(Component _c)
    {
        switch (_c)
        {
            case TMP_Text label:
                // A label's colour is added only when it isn't white, giving "\"Fehlt\" red".
                return Value(label.text) + (label.color.Equals(Color.white) ? "" : " " + Value(label.color));
            case TMP_InputField input:
                return Value(input.text);
            case Image image:
                return Value(image.color);
            case Slider slider:
                // Prints value/max, such as 0.1/0.1.
                return Value(slider.value) + "/" + Value(slider.maxValue);
            case AudioSource audio:
                return "volume " + Value(audio.volume);
            default:
                return "";
        }
    }

    string Off(Component _c)
    {
        // Used when a component appears as a field value, so hidden objects are marked.
        return _c.gameObject.activeSelf ? "" : "off ";
    }
}
