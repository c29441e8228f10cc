// The start: plays the engine's part around AppEntry through the stand-ins. It runs frames of
// 1/30 s, takes typed commands (wait S, click NAME, tap, quit) and prints the screen after each.
using System;
using System.Linq;
using FairyGUI;
using UnityEngine;

public static class Program
{
    const float Frame = 1 / 30f;

    static void Main()
    {
        Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Run(line)) { }
    }

    /// <summary>
    /// Puts AppEntry on the scene's first object and runs the first frame.
    /// </summary>
    public static void Boot()
    {
        new GameObject("AppEntry").AddComponent<AppEntry>();
        Engine.Step(Frame);
        Print();
    }

    /// <summary>
    /// Carries out one typed command and prints the screen; false once the command is quit.
    /// </summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault();
        float seconds = 0;
        GObject button = null;
        if (command == "quit")
            return false;
        if (command == "wait" && (words.Length != 2 || !float.TryParse(words[1], out seconds) || !(seconds >= 0)))
            Console.WriteLine("wait takes one number of seconds, such as: wait 2");
        else if (command == "click" && (words.Length != 2 || (button = Find(words[1])) == null))
            Console.WriteLine("no showing window holds that button: " + line);
        else if (command != "wait" && command != "click" && command != "tap")
            Console.WriteLine("unknown command (wait S, click NAME, tap, quit): " + line);
        else
        {
            // A touch takes one frame, as on a device.
            if (command != "wait")
            {
                Stage.inst.Touch(button);
                seconds = Frame;
            }
            for (int i = 0; i < Math.Round(seconds / Frame); i++)
                Engine.Step(Frame);
            Print();
        }
        return true;
    }

    // The top-most showing window's visible child of that name.
    static GObject Find(string name) => GRoot.inst.windows.AsEnumerable().Reverse()
        .Select(w => w.contentPane.GetChild(name)).FirstOrDefault(o => o != null && o.visible);

    static void Print()
    {
        foreach (UIWindow w in GRoot.inst.windows)
            Console.WriteLine($"[{w._pkgName}/{w._comName}] " + string.Join(" ", w.contentPane.children.Select(Describe)));
        foreach (GameObject g in Engine.scene.Where(g => g.GetComponent<SpriteRenderer>() != null))
        {
            Vector3 p = g.transform.position, up = g.transform.up;
            int heading = (int)Math.Round(Math.Atan2(-up.x, up.y) * 180 / Math.PI);
            string hidden = g.activeSelf && g.GetComponent<SpriteRenderer>().enabled ? "" : " (hidden)";
            Console.WriteLine($"  {g.name} {g.tag} at ({p.x:0.##}, {p.y:0.##}){(heading != 0 ? $" heading {heading}°" : "")}{hidden} {g.GetComponent<Animator>()?.lastTrigger}");
        }
        AudioSource music = Engine.scene.Select(g => g.GetComponent<AudioSource>()).FirstOrDefault(a => a != null && a.loop && a.isPlaying);
        if (music != null)
            Console.WriteLine($"music: {music.clip.name} at volume {music.volume}");
    }

    static string Describe(GObject o)
    {
        string s = o.name + (o.visible ? "" : "(hidden)") + (o.x != 0 || o.y != 0 ? $"@({o.x:0},{o.y:0})" : "");
        if (o is GProgressBar bar)
            return s + "=" + bar.value.ToString("0.#");
        if (o is GButton button && button.check)
            return s + (button.selected ? "[x]" : "[ ]");
        if (o is GComponent c)
            return s + "{" + string.Join(" ", c.children.Select(Describe)) + "}";
        return o.text == null ? s : s + "'" + o.text + "'";
    }
}
