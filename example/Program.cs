// The start: builds the gameplay scene and plays it. Each line on standard input is a tap,
// "Type.Method args", calling that public method on the scene's component of that type, then
// playing one second; "tap Name" taps the active button of that name. After each step the screen (the active texts) is printed.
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

    /// <summary>Calls Type.Method with the typed arguments on the scene's component of that type.</summary>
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
        string[] name = parts[0].Split('.');
        object[] raw = parts.Skip(1).ToArray<object>();
        Component target = Scene().SelectMany(go => go.GetComponents<Component>()).Where(c => c.GetType().Name == name[0])
            .OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        MethodInfo method = target?.GetType().GetMethods().FirstOrDefault(m => m.Name == name[1]
            && m.GetParameters().Count(p => !p.IsOptional) <= raw.Length && raw.Length <= m.GetParameters().Length);
        if (method == null)
        {
            Console.WriteLine("No " + parts[0] + " in the scene");
            return;
        }
        object[] values = method.GetParameters().Select((p, i) => i >= raw.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, (string)raw[i])
            : Convert.ChangeType(raw[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        EngineLoop.Call(() => method.Invoke(target, values));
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
