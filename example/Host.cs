/*
 * Runs a built scene from text commands. Open resets shared state, loads a scene and idles. Do
 * turns a command into a wait, a joystick touch, a keyboard height, a pause broadcast, or a
 * reflection call or field set, then idles. Idle steps frames and calls Changes, which compares
 * each active object's properties with the previous snapshot. That snapshot (shown), the cached
 * paths and parents, the count of printed log lines and quit all persist between calls, so Open
 * must come first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs a scene as Unity would on the phone: turns each command into the tap, typing or touch it
/// stands for, runs frames until no request is pending, and tells what changed on screen.
/// </summary>
public static class Host
{
    /// <summary>
    /// Key and value joined by a space, such as "enabled True". A new object's property matching
    /// one of these is not printed.
    /// </summary>
    static readonly HashSet<string> defaults = new HashSet<string>
    {
        "text ", "input ", "texture ", "enabled True", "on False", "value 0", "color " + Color.white,
        "position " + new Vector3(0, 0), "scale " + new Vector3(1, 1, 1), "offset " + Vector2.zero
    };
    /// <summary>
    /// The snapshot from the last Changes call, replaced as a whole each time.
    /// </summary>
    static Dictionary<GameObject, Dictionary<string, string>> shown = new Dictionary<GameObject, Dictionary<string, string>>();
    /// <summary>
    /// These are kept after an object vanishes, so its "-" line can still name its path.
    /// </summary>
    static readonly Dictionary<GameObject, string> paths = new Dictionary<GameObject, string>();
    static readonly Dictionary<GameObject, GameObject> parents = new Dictionary<GameObject, GameObject>();
    /// <summary>
    /// How many Engine.log entries have already been printed.
    /// </summary>
    static int logged;
    public static bool quit;

    /// <summary>The socket.io address the scenes connect to; the stand-in server's by default.</summary>
    public static string socketUrl = "ws://127.0.0.1:4567/socket.io/?EIO=4&transport=websocket";

    /// <summary>
    /// The first result lists each root and every non-default property as newly shown.
    /// </summary>
    public static string Open(Action build)
    {
        Engine.Clear();
        shown.Clear();
        logged = 0;
        quit = false;
        Engine.Load(build);
        return Idle();
    }

    /// <summary>
    /// Component.Method [argument], name/Component.Method [argument], Component.field = text,
    /// drag X Y, release, keyboard HEIGHT, pause, resume, wait SECONDS.
    /// </summary>
    public static string Do(string line)
    {
        string[] words = line.Trim().Split(' ');
        try
        {
            if (words[0] == "wait")
            {
                // Steps until time is within half a deltaTime of the target, so landing just short
                // of the end costs no extra frame.
                for (double end = Engine.time + double.Parse(words[1], CultureInfo.InvariantCulture); Engine.time < end - Engine.deltaTime / 2;)
                {
                    Engine.Step();
                }
            }
            else if (words[0] == "drag" || words[0] == "release")
            {
                JoyStick stick = (JoyStick)Find(null, typeof(JoyStick));
                // "release", or a drag without two coordinates, uses position (0, 0).
                PointerEventData touch = new PointerEventData { position = words.Length < 3 ? Vector2.zero : new Vector2(Number(words[1]), Number(words[2])) };
                if (words[0] == "release")
                {
                    stick.OnPointerUp(touch);
                }
                else if (stick.isMove)
                {
                    stick.OnDrag(touch);
                }
                else
                {
                    stick.OnPointerDown(touch);
                }
            }
            else if (words[0] == "keyboard")
            {
                // Stores the height on AndroidJavaObject for scripts that ask for the keyboard's
                // size.
                AndroidJavaObject.keyboardHeight = int.Parse(words[1]);
            }
            else if (words[0] == "pause" || words[0] == "resume")
            {
                // Broadcasts to all objects, with true for "pause" and false for "resume".
                Engine.Broadcast(null, "OnApplicationPause", words[0] == "pause");
            }
            else
            {
                Call(line.Trim());
            }
        }
        catch (Exception e)
        {
            // The error is reported with "!", and frames still run. Reflection wraps a script's
            // exception, so the inner message is shown instead.
            return "! " + (e is TargetInvocationException ? e.InnerException : e).Message + "\n" + Idle();
        }
        return Idle();
    }

    public static string Idle()
    {
        // Runs at least two frames, then keeps stepping while Engine.busy, up to 1500 frames in
        // all.
        for (int frames = 0; frames < 2 || Engine.busy && frames < 1500; frames++)
        {
            Engine.Step();
        }
        return Changes();
    }

    static void Call(string line)
    {
        // Example: "JoyStick.Horizontal" has no " = ", so the target is the whole line and the
        // argument is null. "startPanel/Register.emailInput = abc" gives the target before " = "
        // and the argument "abc".
        int assign = line.IndexOf(" = ");
        string target = assign < 0 ? line.Split(' ')[0] : line.Substring(0, assign);
        string argument = assign < 0 ? (line.Length > target.Length ? line.Substring(target.Length + 1) : null) : line.Substring(assign + 3);
        int slash = target.IndexOf('/');
        string[] member = target.Substring(slash + 1).Split('.');
        // The script type is looked up by its plain name in the assembly that holds GUI.
        Type type = typeof(GUI).Assembly.GetType(member[0]) ?? throw new ArgumentException("no script " + member[0]);
        // With a "name/" prefix, only an active object of that name is searched.
        Component component = Find(slash < 0 ? null : target.Substring(0, slash), type);
        if (assign < 0)
        {
            MethodInfo method = type.GetMethod(member[1]);
            // The method is found by name only. Each parameter gets the same argument string,
            // converted with the invariant culture.
            method.Invoke(component, method.GetParameters().Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray());
            return;
        }
        // Only InputField text, Toggle state and Slider value can be set. Any other field type
        // fails at the Slider cast.
        object field = type.GetField(member[1]).GetValue(component);
        if (field is InputField)
        {
            ((InputField)field).text = argument;
        }
        else if (field is Toggle)
        {
            ((Toggle)field).isOn = bool.Parse(argument);
        }
        else
        {
            ((Slider)field).value = Number(argument);
        }
    }

    /// <summary>
    /// Returns the first active object in Engine.objects order that has the component.
    /// </summary>
    static Component Find(string name, Type type)
    {
        return Engine.objects.Where(o => o.activeInHierarchy && (name == null || o.name == name))
            .Select(o => o.GetComponent(type)).FirstOrDefault(c => c != null)
            ?? throw new ArgumentException("nothing active with " + type.Name + (name == null ? string.Empty : " named " + name));
    }

    static float Number(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Objects shown (+) or hidden (-), each the top of its part, every visible change, then what the
    /// device did (*).
    /// </summary>
    static string Changes()
    {
        StringBuilder screen = new StringBuilder();
        Dictionary<GameObject, Dictionary<string, string>> now = new Dictionary<GameObject, Dictionary<string, string>>();
        foreach (GameObject obj in Engine.objects.Where(o => o.activeInHierarchy))
        {
            Dictionary<string, string> before;
            bool seen = shown.TryGetValue(obj, out before);
            // Builds the path from the parent's path, so a parent must come before its children in
            // Engine.objects.
            GameObject parent = parents[obj] = obj.transform.parent == null ? null : obj.transform.parent.gameObject;
            now[obj] = Properties(obj);
            paths[obj] = parent == null ? obj.name : paths[parent] + "/" + obj.name;
            // "+" marks only the top of a newly shown part: a new object whose parent is a root or
            // was already shown. For example, showing mainPanel prints "+ mainPanel" alone, though
            // its children's non-default properties still print.
            if (!seen && (parent == null || shown.ContainsKey(parent)))
            {
                screen.AppendLine("+ " + paths[obj]);
            }
            foreach (KeyValuePair<string, string> property in now[obj])
            {
                // A known object prints each changed value. A new one prints each value not in
                // defaults.
                if (seen ? before[property.Key] != property.Value : !defaults.Contains(property.Key + " " + property.Value))
                {
                    screen.AppendLine("  " + paths[obj] + " " + property.Key + ": " + property.Value);
                }
            }
        }
        // "-" marks the top of each hidden part: a gone object that was a root, or whose last
        // parent is still shown.
        foreach (GameObject obj in shown.Keys.Where(o => !now.ContainsKey(o) && (parents[o] == null || now.ContainsKey(parents[o]))))
        {
            screen.AppendLine("- " + paths[obj]);
        }
        shown = now;
        // Each log entry is printed once with "*". A "quit" entry sets quit, which ends the
        // command loop.
        for (; logged < Engine.log.Count; logged++)
        {
            screen.AppendLine("* " + Engine.log[logged]);
            quit = quit || Engine.log[logged] == "quit";
        }
        return screen.ToString();
    }

    /// <summary>
    /// Position, scale and offset are always included. The cast assumes every transform is a
    /// RectTransform.
    /// </summary>
    static Dictionary<string, string> Properties(GameObject obj)
    {
        Dictionary<string, string> properties = new Dictionary<string, string>();
        properties["position"] = obj.transform.position.ToString();
        properties["scale"] = obj.transform.localScale.ToString();
        properties["offset"] = ((RectTransform)obj.transform).offsetMin.ToString();
        Add(properties, "text", obj.GetComponent<Text>(), c => c.text);
        Add(properties, "color", obj.GetComponent<Graphic>(), c => c.color.ToString());
        // If an object has both a Graphic and a SpriteRenderer, the SpriteRenderer's colour
        // overwrites the "color" key.
        Add(properties, "color", obj.GetComponent<SpriteRenderer>(), c => c.color.ToString());
        Add(properties, "texture", obj.GetComponent<RawImage>(), c => c.texture == null ? string.Empty : c.texture.name);
        Add(properties, "input", obj.GetComponent<InputField>(), c => c.text);
        Add(properties, "enabled", obj.GetComponent<Selectable>(), c => c.interactable.ToString());
        Add(properties, "on", obj.GetComponent<Toggle>(), c => c.isOn.ToString());
        Add(properties, "value", obj.GetComponent<Slider>(), c => c.value.ToString(CultureInfo.InvariantCulture));
        Add(properties, "size", obj.GetComponent<Camera>(), c => c.orthographicSize.ToString(CultureInfo.InvariantCulture));
        Add(properties, "food", obj.GetComponent<Chunk>(), c => c.foodInChunk.ToString());
        return properties;
    }

    /// <summary>
    /// A missing component leaves the key out, so nothing is compared for it.
    /// </summary>
    static void Add<T>(Dictionary<string, string> properties, string key, T component, Func<T, string> value) where T : class
    {
        if (component != null)
        {
            properties[key] = value(component);
        }
    }
}
