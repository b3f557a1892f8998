/*
 * The start: the engine's part of running the game. It makes the first scene (Zero unless the
 * first argument names another), runs the player loop and turns typed lines into input, one
 * command a line. It ends when the game quits or the input ends.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        Scenes.Register();
        PlayerLoop.Boot(args.Length > 0 ? args[0] : "Zero");
        string line;
        while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
        {
            Command(line);
        }
    }

    // wait SECONDS, click OBJECT METHOD, key KEYCODE, swipe DX, drag OBJECT X1 Y1 X2 Y2, gui LABEL, show.
    public static void Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words.FirstOrDefault())
        {
            case null:
                return;
            case "wait":
                for (int n = (int)Math.Round(Number(1) / PlayerLoop.deltaTime); n > 0 && !PlayerLoop.quit; n--)
                {
                    PlayerLoop.Frame();
                }
                return;
            case "click":
                Send(words[1], words[2]);
                break;
            case "key":
                Input.keyDown = Enum.Parse<KeyCode>(words[1]);
                break;
            case "swipe":
                Input.touches = new[] { new Touch { deltaPosition = new Vector2(Number(1), 0) } };
                break;
            case "drag":
                Input.touches = new Touch[2];
                Input.mousePosition = new Vector3(Number(2), Number(3), 0);
                Send(words[1], "OnMouseDown");
                Input.mousePosition = new Vector3(Number(4), Number(5), 0);
                Send(words[1], "OnMouseDrag");
                break;
            case "gui":
                GUI.pressed = string.Join(" ", words.Skip(1));
                break;
            case "show":
                foreach (Transform root in GameObject.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                {
                    Show(root, "");
                }
                return;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Input lasts one frame.
        PlayerLoop.Frame();
        Input.keyDown = KeyCode.None;
        Input.touches = new Touch[0];
        GUI.pressed = null;
    }

    // What a UI button's On Click does: SendMessage to the active object of that name.
    static void Send(string name, string method)
    {
        GameObject target = GameObject.Find(name);
        if (target == null)
        {
            Console.WriteLine("no active object " + name);
            return;
        }
        target.SendMessage(method);
    }

    static void Show(Transform t, string indent)
    {
        string line = indent + t.gameObject.name + " pos " + t.localPosition + " scale " + t.localScale + " rot " + t.localRotation;
        Text text = t.GetComponent<Text>();
        Image image = t.GetComponent<Image>();
        RawImage raw = t.GetComponent<RawImage>();
        if (text != null)
        {
            line += " text \"" + text.text + "\"";
        }
        if (image != null)
        {
            line += " image " + image.color + " fill " + image.fillAmount;
        }
        if (raw != null)
        {
            line += raw.texture == null ? " texture none" : " texture " + raw.texture.width + "x" + raw.texture.height;
        }
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++)
        {
            if (t.GetChild(i).gameObject.activeSelf)
            {
                Show(t.GetChild(i), indent + "  ");
            }
        }
    }
}
