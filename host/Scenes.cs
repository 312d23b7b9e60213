// The start program's scenes, in build order, in place of the engine's scene files: each builds the
// objects that the scripts find by name or tag, with the components and inspector values they read.
// Art is blank placeholder sprites named for what they show, and sounds are clips with names.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Registers the scenes in build order, opens the one at that index and runs its first frame.
    /// </summary>
    public static void Open(int buildIndex)
    {
        // The array position is the build index that Engine.Load calls, so reordering changes what
        // each index opens.
        SceneManager.builders = new Action[] { Menu, Duel, SinglePlayer };
        Engine.Load(buildIndex);
        // Running the first frame here starts the scene's scripts before any command is read.
        Engine.Frame();
    }

    static void Menu()
    {
        MainMenu menu = MakeNode("Main Menu UI").AddComponent<MainMenu>();
        MakeText("Title", "Two-player duel");
        MakeButton("Start Button", "Start", menu.Start2Player);
        MakeButton("Quit Button", "Quit", menu.Quit);
    }

    static void Duel()
    {
        GameObject manager = MakeNode("Game Manager");
        // The tag has to match the string the scripts search for; the single-player manager below
        // has no tag.
        manager.tag = "Game Manager";
        GameManager gm = manager.AddComponent<GameManager>();
        manager.AddComponent<AnalyticsManager>();
        MainMenu menu = manager.AddComponent<MainMenu>();
        VariableHolder vh = manager.AddComponent<VariableHolder>();
        // Clips carry only names, and those names are what the AudioSource stub prints, such as
        // "sound: bang".
        vh.cock = Clip("cock");
        vh.bang = Clip("bang");
        vh.wrongKeySound = Clip("wrong");
        vh.correctKeySounds = new[] { Clip("key 1"), Clip("key 2"), Clip("key 3"), Clip("key 4") };

        MakeText("Instruction Overlay", "Player 1: W A S D, Space fires, Q ducks. Player 2: arrow keys, Return fires, Right Shift ducks.");
        gm.pressText = MakeText("Press Text", "Press any key to start");
        gm.roundText = MakeText("Round Text", "");
        gm.countdownText = MakeText("Countdown Text", "");
        gm.explText = MakeText("Explanation Text", "");
        // No listener is attached, since MakeButton skips a null action; the button is only handed
        // to GameManager.
        gm.beginButton = MakeButton("Begin Button", "Begin", null);
        gm.winIm1 = WinMarkers(1);
        gm.winIm2 = WinMarkers(2);
        MakeNode("Particle System").AddComponent<ParticleSystem>();
        MakeNode("Black Screen").AddComponent<Animator>();

        GameObject endGame = MakeNode("End Game UI");
        // MakeButton takes no parent, so both buttons are moved under "End Game UI" afterwards;
        // deactivating that node then hides both from Find and Show.
        MakeButton("Restart Button", "Restart", menu.Start2Player).transform.SetParent(endGame.transform);
        MakeButton("Menu Button", "Main Menu", menu.ReturnToMainMenu).transform.SetParent(endGame.transform);

        // Both players' sequences share this one prefab.
        GameObject arrow = Prefab("Arrow");
        (dynamic aim1, dynamic butseq1) = Player(1, arrow);
        (dynamic aim2, dynamic butseq2) = Player(2, arrow);
        // Each aim bar points at the other player's.
        aim1.aim = aim2;
        aim2.aim = aim1;
        gm.aim1 = aim1;
        gm.aim2 = aim2;
        gm.butseqP1 = butseq1;
        gm.butseqP2 = butseq2;
    }

    /// <summary>
    /// Builds one player's avatar, crouching image, dodge UI, aim bar (Aiming1 or Aiming2) and key
    /// sequence (ButtonSequence1 or ButtonSequence2), which share their field names.
    /// </summary>
    static (dynamic, dynamic) Player(int n, GameObject arrow)
    {
        Image avatar = MakeImage("Player " + n + " Avatar", "pose 1");
        // The avatar's AudioSource has no clip set here.
        avatar.gameObject.AddComponent<AudioSource>();
        Image crouching = MakeImage("Player " + n + " Crouching", "crouching");
        // The crouching image starts disabled, so Show leaves it out until a script enables it.
        crouching.enabled = false;
        GameObject dodgeUI = MakeNode("Dodge UI " + n);
        GameObject aimBar = MakeNode("Aim Bar " + n);
        aimBar.AddComponent<Scrollbar>();
        GameObject panel = MakeNode("Sequence Panel " + n);
        panel.GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
        GameObject sequence = MakeNode("Sequence " + n);
        sequence.transform.SetParent(panel.transform);

        // Casting the first branch to dynamic gives the conditional a common type; the two
        // component types have none between them.
        dynamic aim = n == 1 ? (dynamic)aimBar.AddComponent<Aiming1>() : aimBar.AddComponent<Aiming2>();
        dynamic butseq = n == 1 ? (dynamic)sequence.AddComponent<ButtonSequence1>() : sequence.AddComponent<ButtonSequence2>();
        aim.player = n;
        aim.playerImage = avatar;
        aim.crouching = crouching;
        // Parts made under the aim bar print with its name, as in "Aim Bar 1/Handle".
        aim.bar = MakeImage("Bar", "bar", aimBar);
        aim.handle = MakeImage("Handle", "handle", aimBar);
        aim.targetArea = MakeImage("Target Area", "target area", aimBar);
        aim.fireHint = MakeImage("Fire Hint", n == 1 ? "Space" : "Return", aimBar);
        aim.dodgeText = MakeText("Dodge Text", "Duck", dodgeUI);
        aim.dodgeKeyImage = MakeImage("Dodge Key", n == 1 ? "Q" : "Right Shift", dodgeUI);
        aim.cooldownBar = MakeImage("Cooldown Bar", "cooldown bar", dodgeUI);
        aim.cooldownPanel = MakeImage("Cooldown Panel", "cooldown panel", dodgeUI);
        aim.butseq = butseq;
        butseq.aim = aim;
        butseq.image = arrow;
        // These are new Sprite objects: the avatar's "pose 1" has the same name but is not the
        // same instance.
        butseq.playerSprites = new[] { Art("pose 1"), Art("pose 2"), Art("pose 3"), Art("pose 4") };
        // Only the reference sprite field that belongs to this player's number is filled.
        if (n == 1)
            butseq.refSpritesP1 = Arrows();
        else
            butseq.refSpritesP2 = Arrows();
        return (aim, butseq);
    }

    static void SinglePlayer()
    {
        Countdown countdown = MakeNode("Game Manager").AddComponent<Countdown>();
        countdown.countdownText = MakeText("Countdown Text", "");
        countdown.countdownText.enabled = false;
        // Unlike the duel, the begin button here calls BeginCountdown.
        countdown.beginButton = MakeButton("Begin Button", "Begin", countdown.BeginCountdown);

        // Aiming.Start looks up "Image Generator" by name to reach this ButtonSequence, so
        // renaming the node breaks the aim bar.
        GameObject generator = MakeNode("Image Generator");
        ButtonSequence butseq = generator.AddComponent<ButtonSequence>();
        butseq.image = Prefab("Arrow");
        butseq.explText = MakeText("Explanation Text", "Press the keys in the order shown");
        butseq.explText.enabled = false;
        butseq.timerBar = MakeImage("Timer Bar", "timer bar");
        butseq.refSprites = Arrows();
        // The Animator stub prints its triggers as "trigger: Image Generator" followed by the
        // trigger name.
        butseq.anim = generator.AddComponent<Animator>();
        butseq.ps = MakeNode("Particle System").AddComponent<ParticleSystem>();

        GameObject aimBar = MakeNode("Aim Bar");
        aimBar.tag = "Scrollbar";
        aimBar.AddComponent<Scrollbar>();
        // Aiming reads the Scrollbar added on the same object, and it stays idle until its active
        // flag is set.
        aimBar.AddComponent<Aiming>();
    }

    static GameObject MakeNode(string name, GameObject parent = null)
    {
        // Every node gets a RectTransform, so sizeDelta can be set on any of them.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent?.transform);
        return go;
    }

    static Text MakeText(string name, string text, GameObject parent = null)
    {
        Text label = MakeNode(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Image MakeImage(string name, string sprite, GameObject parent = null)
    {
        Image image = MakeNode(name, parent).AddComponent<Image>();
        image.sprite = Art(sprite);
        return image;
    }

    static Button MakeButton(string name, string label, Action onClick)
    {
        Button button = MakeNode(name).AddComponent<Button>();
        // The label is a child named "Text", so Show prints it as "Start Button/Text".
        MakeText("Text", label, button.gameObject);
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    static Image[] WinMarkers(int player)
    {
        // Each player gets three markers, named such as "Win 1.2".
        return Enumerable.Range(1, 3).Select(i =>
        {
            Image marker = MakeImage("Win " + player + "." + i, "win");
            marker.color = new Color(1, 1, 1, 0.1f);
            return marker;
        }).ToArray();
    }

    /// <summary>
    /// A prefab is kept under an inactive holder, so it is neither found nor shown.
    /// </summary>
    static GameObject Prefab(string name)
    {
        // Each call makes its own "Prefabs" holder, so there can be several holders with the same
        // name.
        GameObject holder = MakeNode("Prefabs");
        // An inactive holder makes the prefab inactive in the hierarchy, so Find and Show skip it
        // and its scripts never start; copies made by Instantiate have no parent and keep the
        // prefab's own activeSelf, so they are active.
        holder.SetActive(false);
        GameObject prefab = MakeNode(name, holder);
        prefab.AddComponent<Image>();
        prefab.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
        return prefab;
    }

    static Sprite[] Arrows()
    {
        // The order is up, left, down, right, and the scripts index sprites by this position.
        return new[] { Art("up"), Art("left"), Art("down"), Art("right") };
    }

    static Sprite Art(string name)
    {
        // Each call makes a distinct Sprite, even for a name already used.
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
