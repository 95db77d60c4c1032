// The start: builds the gameplay scene and plays it. Each line on standard input is a tap,
// "Type.Method args", calling that public method on the scene's component of that type (or on the
// object of that name), then playing one second; "tap Name" taps the active button of that name;
// "turn DEGREES" turns the player to the right; "show Name" prints each object of that name.
// After each step the screen (the active texts) is printed.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly System.Collections.Generic.HashSet<Belderix.AI.Enemy> seen = new System.Collections.Generic.HashSet<Belderix.AI.Enemy>();

    public static int Main(string[] args)
    {
        float tail = args.Length > 0 && float.TryParse(args[0], out float t) ? t : 5;
        EngineLoop.Reset();
        GameScene.Build();
        EngineLoop.Run(1);
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            Tap(line.Trim());
            EngineLoop.Run(1);
            PrintScreen();
        }
        EngineLoop.Run(tail);
        PrintScreen();
        return 0;
    }

    /// <summary>Calls Type.Method (or ObjectName.Method) with the typed arguments on the scene's component of that type or on that object.</summary>
    public static void Tap(string line)
    {
        if (line.StartsWith("tap "))
        {
            Button button = Scene().Where(g => g.activeInHierarchy && g.name == line.Substring(4).Trim()).Select(g => g.GetComponent<Button>()).FirstOrDefault(b => b);
            if (button) button.onClick.Invoke();
            else Console.WriteLine("No button " + line.Substring(4));
            return;
        }
        string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (parts[0] == "turn" && parts.Length == 2 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float degrees))
        {
            Scene().First(g => g.tag == "Player").transform.Rotate(new Vector3(0, degrees, 0));
            return;
        }
        if (parts[0] == "show" && parts.Length == 2)
        {
            foreach (GameObject go in Scene().Where(g => g.name == parts[1]))
                Console.WriteLine(go.name + (go.activeInHierarchy ? " active" : " inactive") + " position " + go.transform.position + " rotation " + go.transform.localEulerAngles);
            return;
        }
        int dot = parts[0].LastIndexOf('.');
        string owner = dot < 0 ? "" : parts[0].Substring(0, dot), name = parts[0].Substring(dot + 1);
        string[] raw = parts.Skip(1).ToArray();
        var calls = Scene().OrderBy(go => go.activeInHierarchy ? 0 : 1)
            .SelectMany(go => go.GetComponents<Component>().Where(c => c.GetType().Name == owner || go.name == owner))
            .SelectMany(c => c.GetType().GetMethods().Where(m => m.Name == name
                && m.GetParameters().Count(p => !p.IsOptional) <= raw.Length && raw.Length <= m.GetParameters().Length).Select(m => (c, m))).ToList();
        foreach (var (target, method) in calls)
        {
            object[] values;
            try
            {
                values = method.GetParameters().Select((p, i) => i >= raw.Length ? p.DefaultValue
                    : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, raw[i])
                    : Convert.ChangeType(raw[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                continue;
            }
            EngineLoop.Call(() => method.Invoke(target, values));
            return;
        }
        Console.WriteLine(calls.Count == 0 ? "No " + parts[0] + " in the scene" : "The arguments don't fit " + parts[0] + ": " + string.Join(" ", raw));
    }

    static GameObject[] Scene() => EngineLoop.Objects.ToArray();

    public static void PrintScreen()
    {
        foreach (Belderix.AI.Enemy enemy in Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Belderix.AI.Enemy>()))
            if (seen.Add(enemy)) Console.WriteLine("Spawned " + enemy.name + " at " + enemy.transform.position);
        Console.WriteLine("---- screen ----");
        foreach (GameObject go in Scene().Where(g => g.activeInHierarchy))
        {
            foreach (Text text in go.GetComponents<Component>().OfType<Text>())
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  [" + (go.name == "Text" ? go.transform.parent.name : go.name) + "] " + text.text.Replace("\n", " "));
            foreach (TextMesh text in go.GetComponents<Component>().OfType<TextMesh>())
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  [" + go.name + "] " + text.text);
        }
        Console.WriteLine("----------------");
    }
}
