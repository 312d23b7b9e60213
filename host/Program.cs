// The start program: plays the host's part for the game's scripts. It opens a scene, runs its frames
// from commands typed one a line on standard input, and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // The optional first argument is a build index into the builders that Scenes.Open
        // registers, so 0 opens the menu, 1 the duel and 2 single player; a non-number throws
        // FormatException, and an index out of range fails when Engine.Load calls the builder.
        Scenes.Open(args.Length > 0 ? int.Parse(args[0]) : 0);
        string line;
        // The loop ends at end of input or once Application.Quit clears Engine.running, even in
        // the middle of a wait; an unreadable line is reported and the loop goes on.
        while (Engine.running && (line = Console.ReadLine()) != null)
        {
            if (!Command(line))
                Console.WriteLine("cannot read: " + line);
        }
    }

    /// <summary>
    /// Runs one typed command; false when it cannot be read.
    /// </summary>
    public static bool Command(string line)
    {
        // Dropping empty entries means repeated spaces never make empty words, and a blank line
        // has no words, so it counts as read but runs no frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        // The words after the command are rejoined with single spaces, so "click  Start   Button"
        // still finds "Start Button".
        string argument = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "press":
                KeyCode[] keys = new KeyCode[words.Length - 1];
                for (int i = 0; i < keys.Length; i++)
                {
                    // The IsDefined check is needed because Enum.TryParse also accepts numbers,
                    // such as "99", that name no key; the match is case-sensitive, so "space" is
                    // rejected.
                    if (!Enum.TryParse(words[i + 1], out keys[i]) || !Enum.IsDefined(keys[i]))
                        return false;
                }
                // All keys go into one frame, so "press W Space" holds both down in the same
                // frame, while a bare "press" is refused.
                if (keys.Length == 0)
                    return false;
                Frame(keys);
                return true;

            case "wait":
                // A negative time is refused; "NaN" parses but fails the loop test below, so it
                // runs no frame.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                    return false;
                // Seconds become frames at 60 a second, matching Time.deltaTime: "wait 0.5" gives
                // 30 frames, and "wait 0.005" rounds to 0.
                for (int i = 0; i < Math.Round(seconds * 60) && Engine.running; i++)
                {
                    Frame();
                }
                return true;

            case "click":
                // Find matches only active objects, so a hidden button cannot be clicked; the
                // null-conditional covers both a missing object and an object without a Button.
                Button button = GameObject.Find(argument)?.GetComponent<Button>();
                if (button == null)
                    return false;
                button.Select();
                button.Submit();
                // The frame after the click lets the scripts' Update react to it before the next
                // command.
                Frame();
                return true;

            case "show":
                if (words.Length > 1)
                    return false;
                Show();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Runs a frame, and when it loads a scene, the new scene's first frame too.
    /// </summary>
    static void Frame(params KeyCode[] keys)
    {
        // The extra frame runs Start and the first Update of a newly loaded scene before the next
        // command, as Scenes.Open does for the first scene; the keys reach only the first frame.
        if (Engine.Frame(keys))
            Engine.Frame();
    }

    /// <summary>
    /// Prints the time, then a line for each active object that shows something.
    /// </summary>
    static void Show()
    {
        Console.WriteLine("time " + Number(Time.time));
        // Objects print in creation order, and those under an inactive parent, such as prefabs,
        // are skipped.
        foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy))
        {
            // Only one level of parent is named, so the label of the restart button prints as
            // "Restart Button/Text" and not under "End Game UI".
            string name = go.transform.parent == null ? go.name : go.transform.parent.gameObject.name + "/" + go.name;
            Text text = go.GetComponent<Text>();
            // Newlines are replaced so that each entry stays on one output line.
            if (text != null && text.enabled && text.text != "")
                Console.WriteLine(name + ": \"" + text.text.Replace('\n', ' ') + "\"");
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled)
                Console.WriteLine(name + ": " + Describe(image));
            Scrollbar scrollbar = go.GetComponent<Scrollbar>();
            if (scrollbar != null)
                Console.WriteLine(name + ": value " + Number(scrollbar.value));
            Button button = go.GetComponent<Button>();
            // Each component kind prints its own line, so one object can give several.
            if (button != null)
                Console.WriteLine(name + ": button" + (button == Button.selected ? ", selected" : "") + (button.interactable ? "" : ", not interactable"));
            ParticleSystem particles = go.GetComponent<ParticleSystem>();
            if (particles != null && particles.emission.enabled)
                Console.WriteLine(name + ": particles");
        }
    }

    static string Describe(Image image)
    {
        Color c = image.color;
        string description = image.sprite?.name ?? "blank";
        // Pure red is named, white adds nothing, and any other colour is printed by its channels;
        // a win marker coloured (1,1,1,0.1) prints "win alpha 0.1".
        if (c.r == 1 && c.g == 0 && c.b == 0)
            description += " red";
        else if (c.r != 1 || c.g != 1 || c.b != 1)
            description += " colour " + Number(c.r) + "," + Number(c.g) + "," + Number(c.b);
        if (c.a != 1)
            description += " alpha " + Number(c.a);
        if (image.fillAmount != 1)
            description += " fill " + Number(image.fillAmount);
        return description;
    }

    static string Number(float value)
    {
        // At most two decimals, with a dot whatever the culture and no trailing zeros: 2f gives
        // "2" and 0.333f gives "0.33".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
