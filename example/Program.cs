/*
 * Runs a console driver for the game. It can take a save-data folder from the first argument, then
 * hands Scene.Build to Host.Load and turns each input line into a tap, a wait, a back key, a
 * dialog button press, a reflective method call or a member readout. Tap, back, press and a
 * permitted call are each followed by one Host.Frame call, while wait, show, blocked calls and
 * unknown words are not. A bad line prints an error and the loop goes on until quit, end of input
 * or Host.QuitRequested.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part: builds the scene, then reads a player's commands, one a line, and runs frames between them.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // The first argument, when given, replaces the persistent data path before the scene is
        // loaded.
        if (args.Length > 0)
            Application.persistentDataPath = args[0];
        Host.Load(Scene.Build);
        Host.Frame();
        Console.WriteLine("Stack Jump. Commands: tap [X Y], wait SECONDS, call TYPE.METHOD [ARGS], back, press BUTTON, show TYPE.MEMBER, quit");
        string line;
        // Stops on Host.QuitRequested, on end of input (ReadLine gives null) or on a line that
        // trims to exactly quit; "quit now" is run as a command instead.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                // RemoveEmptyEntries drops the empty words that repeated spaces would leave, so
                // "tap  10 20" still has three words.
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                // A parse error, a missing word or a failed lookup ends up here as one message, so
                // one bad line never ends the session.
                Console.WriteLine("error: " + e.Message);
            }
        }
        Host.Unload();
    }

    /// <summary>What only a paid remove-ads purchase may do is no button: the purchase check stays in force.</summary>
    static readonly string[] PaidOnly = { "Ad.PermanentDisableAds", "IAPManager.OnPurchaseRemoveAds" };

    static void Run(string[] words)
    {
        if (words.Length == 0)
            return;
        // For call and show the second word is TYPE.MEMBER, split at each dot; it is null when
        // there is no second word.
        string[] target = words.Length > 1 ? words[1].Split('.') : null;
        switch (words[0])
        {
            case "tap":
                // X and Y are used only when both are given; "tap" or "tap 5" lands at the screen
                // centre, 540 by 960.
                Host.Tap(words.Length > 2 ? float.Parse(words[1]) : Scene.Width / 2, words.Length > 2 ? float.Parse(words[2]) : Scene.Height / 2);
                break;
            case "wait":
                // Returns before the Host.Frame call at the end, so waiting adds no extra frame.
                Host.Run(float.Parse(words[1]));
                return;
            case "back":
                Host.Key(KeyCode.Escape);
                break;
            case "press":
                if (!NPBinding.UI.Press(string.Join(" ", words.Skip(1))))
                    Console.WriteLine("no open dialog has that button");
                break;
            case "call":
                // Checked on the whole TYPE.METHOD word before any lookup, so these methods cannot
                // be reached through call.
                if (PaidOnly.Contains(words[1]))
                {
                    Console.WriteLine("only the store's paid answer does that");
                    return;
                }
                object owner = Scene.Find(target[0]);
                // Takes the first public method with that name whose required parameter count is
                // at most the number of given arguments and whose total count is at least that;
                // "call X.M 3" gives one argument and matches M(int a, bool b = false) but not
                // M().
                MethodInfo method = owner.GetType().GetMethods().First(m => m.Name == target[1] && m.GetParameters().Count(p => !p.IsOptional) <= words.Length - 2 && m.GetParameters().Length >= words.Length - 2);
                // Each given word is converted to its parameter's type in order, and parameters
                // past the last word take their declared defaults.
                object result = method.Invoke(owner, method.GetParameters().Select((p, i) => i + 2 < words.Length ? Parse(words[i + 2], p.ParameterType) : p.DefaultValue).ToArray());
                if (method.ReturnType != typeof(void))
                    Console.WriteLine(words[1] + " = " + Format(result));
                break;
            case "show":
                Console.WriteLine(words[1] + " = " + Show(target));
                return;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return;
        }
        Host.Frame();
    }

    /// <summary>
    /// Enums parse by member name; everything else goes through Convert.ChangeType with the current
    /// culture.
    /// </summary>
    static object Parse(string text, Type type) => type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type);

    /// <summary>A member path from a scene component or object, or from a static class: Ad.AdStatus.InterstitialLoaded, Time.time.</summary>
    static string Show(string[] path)
    {
        object value = Scene.Find(path[0]);
        // With no scene object of that name, the name is looked up as a type across all loaded
        // assemblies and value stays null, so only static members can be read from it.
        Type type = value?.GetType() ?? AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).First(t => t.Name == path[0]);
        const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        foreach (string member in path.Skip(1))
        {
            MemberInfo info = type.GetMember(member, flags).First();
            // Each step reads a field or a property; any other member kind fails the cast, and a
            // null in the middle leaves type null so the next step throws.
            value = info is FieldInfo f ? f.GetValue(value) : ((PropertyInfo)info).GetValue(value);
            type = value?.GetType();
        }
        return Format(value);
    }

    static string Format(object value)
    {
        // UI Text shows its string, any other collection except a string is joined with commas,
        // and null prints as "null".
        return value is UnityEngine.UI.Text text ? text.text
            : value is IEnumerable list && !(value is string) ? string.Join(", ", list.Cast<object>()) : value?.ToString() ?? "null";
    }
}
