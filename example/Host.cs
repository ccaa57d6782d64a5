using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// What a user does, one line each (names with spaces in quotes, # starts a comment):
//   hold KEY [KEY ...] N               hold the keys down for N frames
//   frames N                           run N frames
//   click OBJECT Script.Method [ARG]   a button's click, a click on an object, a trigger (ARG: a value, or an object's name)
//   set OBJECT Script.Member VALUE     a dropdown, the slider, an input field's text (\n for a new line), an Inspector field
//   print OBJECT Script.Member         a value; an object prints the texts shown in it, each after its name
public static class Host
{
    public static void Run(string Line)
    {
        try
        {
            Do(Line);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("Cannot do \"" + Line + "\": " + e.Message);
        }
    }

    static void Do(string Line)
    {
        List<string> w = Regex.Matches(Line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
        if (w.Count == 0 || w[0].StartsWith("#")) { return; }
        switch (w[0])
        {
            case "hold":
                Input.Hold(w.Skip(1).SkipLast(1).Select(k => Enum.Parse<KeyCode>(k, true)).ToArray());
                Engine.Run(int.Parse(w[^1]));
                Input.Hold();
                break;
            case "frames":
                Engine.Run(int.Parse(w[1]));
                break;
            case "click":
                Component script = Script(w[1], w[2], out string method);
                ParameterInfo[] parameters = Engine.Message(script.GetType(), method).GetParameters();
                Engine.Send(script, method, parameters.Select(p => Parse(w[3], p.ParameterType)).ToArray());
                break;
            case "set":
                object target = Member(w[1], w[2], out MemberInfo member);
                if (member is FieldInfo field) { field.SetValue(target, Parse(w[3], field.FieldType)); }
                else { ((PropertyInfo)member).SetValue(target, Parse(w[3], ((PropertyInfo)member).PropertyType)); }
                break;
            case "print":
                target = Member(w[1], w[2], out member);
                Console.WriteLine(w[2] + " = " + Show(Value(member, target)));
                break;
            default:
                Console.Error.WriteLine("Unknown line: " + Line);
                break;
        }
    }

    // Any object of the scene by its name, active or not
    public static GameObject Find(string Name)
    {
        var open = new Stack<Transform>(SceneManager.GetActiveScene().GetRootGameObjects().Select(g => g.transform).Reverse());
        while (open.Count > 0)
        {
            Transform t = open.Pop();
            if (t.name == Name) { return t.gameObject; }
            foreach (Transform child in t.Cast<Transform>().Reverse()) { open.Push(child); }
        }
        throw new ArgumentException("No object named " + Name);
    }

    static Component Script(string Object, string Path, out string Rest)
    {
        string[] parts = Path.Split('.', 2);
        Rest = parts[1];
        return Find(Object).GetComponent(Type.GetType(parts[0] + ", Assembly-CSharp") ?? Type.GetType("UnityEngine." + parts[0] + ", UnityEngine"));
    }

    // The object that holds the last member of the path, and that member
    static object Member(string Object, string Path, out MemberInfo Member)
    {
        object target = Script(Object, Path, out string rest);
        string[] names = rest.Split('.');
        Member = null;
        for (int i = 0; i < names.Length; i++)
        {
            if (i > 0) { target = Value(Member, target); }
            const BindingFlags ALL = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            Member = (MemberInfo)target.GetType().GetField(names[i], ALL) ?? target.GetType().GetProperty(names[i], ALL);
        }
        return target;
    }

    static object Value(MemberInfo Member, object Target) => Member is FieldInfo f ? f.GetValue(Target) : ((PropertyInfo)Member).GetValue(Target);

    static object Parse(string Text, Type Type)
    {
        float V(int i) => float.Parse(Text.Split(',')[i], CultureInfo.InvariantCulture);
        if (Type == typeof(string)) { return Text.Replace("\\n", "\n"); }
        if (Type.IsEnum) { return Enum.Parse(Type, Text); }
        if (Type == typeof(Vector3)) { return new Vector3(V(0), V(1), V(2)); }
        if (Type == typeof(PointerEventData)) { return new PointerEventData { delta = new Vector2(V(0), V(1)) }; }
        if (Type == typeof(GameObject)) { return Find(Text); }
        if (typeof(Component).IsAssignableFrom(Type)) { return Find(Text).GetComponent(Type); }
        return Convert.ChangeType(Text, Type, CultureInfo.InvariantCulture);
    }

    static string Show(object Value)
    {
        switch (Value)
        {
            case null: return "null";
            case string s: return s;
            case float f: return f.ToString("0.###", CultureInfo.InvariantCulture);
            case GameObject g: return string.Concat(Texts(g).Select(t => "\n  " + (t.name == "Text" ? t.transform.parent.name : t.name) + ": " + t.text));
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
            default: return Value.ToString();
        }
    }

    // The texts shown in an object: on it and its active children
    static IEnumerable<Text> Texts(GameObject Object)
    {
        if (!Object.activeSelf) { return Enumerable.Empty<Text>(); }
        return new[] { Object.GetComponent<Text>() }.Where(t => t != null).Concat(Object.transform.Cast<Transform>().SelectMany(c => Texts(c.gameObject)));
    }
}
