using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts the game at scene 0 and plays the player's actions from standard input, one a line:
/// wait &lt;seconds&gt;, tap &lt;Type&gt;.&lt;method&gt; [arg], toggle &lt;object&gt; on|off, back, look, quit.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Host.Frame();
        string line;
        while (!Host.quit && (line = Console.ReadLine()) != null)
        {
            Do(line);
        }
        if (!Host.quit) Application.Quit();
    }

    public static void Do(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "wait":
                Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(words[1], words.Skip(2).FirstOrDefault());
                Host.Frame();
                break;
            case "toggle":
                Find(words[1]).GetComponent<Toggle>().isOn = words[2] == "on";
                Host.Frame();
                break;
            case "back":
                Input.Press(KeyCode.Escape);
                Host.Frame();
                break;
            case "look":
                Console.Write(Look());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Unknown action: " + line);
                break;
        }
    }

    // Calls the method on the active object of that type, as its button would.
    static void Tap(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        Type type = typeof(GameManager).Assembly.GetType(target.Substring(0, dot));
        Component component = type == null ? null : Host.activeObjects.Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        if (component == null)
        {
            Console.WriteLine("Nothing to tap: " + target);
            return;
        }
        MethodInfo method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Length == (arg == null ? 0 : 1));
        object[] args = arg == null ? new object[0] : new[] { Convert.ChangeType(arg, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        method.Invoke(component, args);
    }

    public static GameObject Find(string name)
    {
        return Host.activeObjects.First(g => g.name == name);
    }

    /// <summary>What the screen shows: each active object with its text, toggle, fill, alpha and position.</summary>
    public static string Look()
    {
        var screen = new StringBuilder();
        foreach (GameObject go in Host.activeObjects)
        {
            screen.Append(go.name);
            Text text = go.GetComponent<Text>();
            Toggle toggle = go.GetComponent<Toggle>();
            Image image = go.GetComponent<Image>();
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (text != null) screen.Append(" text=\"" + text.text + "\"");
            if (toggle != null) screen.Append(toggle.isOn ? " on" : " off");
            if (image != null) screen.Append(" fill=" + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            if (group != null) screen.Append(" alpha=" + group.alpha.ToString("0.##", CultureInfo.InvariantCulture));
            RectTransform rect = go.transform as RectTransform;
            screen.AppendLine(" at " + go.transform.position + (rect != null ? " anchored " + rect.anchoredPosition : ""));
        }
        return screen.ToString();
    }
}
