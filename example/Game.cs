// Stands in for the engine's player: starts the game and turns typed commands into the button
// clicks, slider changes, input messages and frames that the engine would give the scripts.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// Commands whose first word is in this list are passed unchanged as a message name to the
    /// MainMenu object, so each must match the name of a method its scripts answer to.
    /// </summary>
    static readonly string[] s_Buttons = { "Play", "HowToPlay", "Settings", "Quit", "ReturnToMenu" };

    static Game()
    {
        // The static constructor runs before Start, so Quit is set whenever Application.Quit
        // raises quitting; the host loop and the wait command both stop on it.
        Application.quitting += () => Quit = true;
    }

    public static bool Quit { get; private set; }

    public static void Start()
    {
        // Cleared first so that a Start after an earlier quit does not end at once.
        Quit = false;
        // Scenes must be registered before any LoadScene call can find them by name.
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
    }

    public static void Command(string line)
    {
        // Runs of spaces collapse, so "wait  50" works, and a blank or all-space line does
        // nothing.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        try
        {
            // Every word after the first is read as an invariant-culture float before the command
            // is looked at, so "Move 1 0" gives [1, 0] and "Play x" is rejected even though Play
            // takes no value. A word that is not a number throws FormatException, and too few
            // values throw IndexOutOfRangeException inside Run; both print the unknown-command
            // line.
            Run(words, words.Skip(1).Select(w => float.Parse(w, CultureInfo.InvariantCulture)).ToArray());
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
            Console.WriteLine("unknown command: " + line);
        }
    }

    static void Run(string[] words, float[] values)
    {
        // Null while the MainMenu scene is not loaded; the menu commands below then do nothing or
        // fall through.
        MainMenu menu = GameObject.Find("MainMenu")?.GetComponent<MainMenu>();
        switch (words[0])
        {
            // Button names are matched before every other case; with no menu loaded the message is
            // dropped without output.
            case var button when s_Buttons.Contains(button):
                menu?.gameObject.SendMessage(button);
                break;
            // Without a menu this guard fails and "sfx 0.5" falls to the default branch. The
            // slider is set so that the state printout shows the new value, and the handler is
            // called directly with the same value.
            case "sfx" when menu:
                menu.m_SFX.value = values[0];
                menu.OnSFXChange(values[0]);
                break;
            case "bgm" when menu:
                menu.m_BGM.value = values[0];
                menu.OnBGMChange(values[0]);
                break;
            // Takes two values as a Vector2: "Move -1 0" sends OnMove with (-1, 0) to the Player
            // object, and nothing happens when there is no Player.
            case "Move":
            case "AimController":
            case "AimMouse":
                GameObject.Find("Player")?.SendMessage("On" + words[0], new InputValue(new Vector2(values[0], values[1])));
                break;
            // Takes one float value, sent wrapped in an InputValue under the name On plus the
            // command.
            case "Fire":
            case "Jump":
            case "Dash":
                GameObject.Find("Player")?.SendMessage("On" + words[0], new InputValue(values[0]));
                break;
            // Takes no value; each is sent with 1.
            case "EquipGun1":
            case "EquipGun2":
            case "EquipGun3":
            case "EquipGun4":
                GameObject.Find("Player")?.SendMessage("On" + words[0], new InputValue(1f));
                break;
            case "wait":
                // Runs that many frames of 0.02 s each, so "wait 50" is one second of game time. A
                // fraction rounds up ("wait 2.5" runs 3 frames), zero or a negative value runs
                // none, and a quit during the wait stops it early.
                for (int i = 0; i < values[0] && !Quit; i++)
                    Engine.RunFrame();
                break;
            case "state":
                PrintState();
                break;
            default:
                Console.WriteLine("unknown command: " + string.Join(" ", words));
                break;
        }
    }

    /// <summary>
    /// What the screen would show: the loaded scenes, each active object with its visible parts,
    /// and the mixer's exposed values.
    /// </summary>
    static void PrintState()
    {
        var scenes = Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).ToList();
        Console.WriteLine("scenes: " + string.Join(", ", scenes.Select(s => s.name)));
        foreach (GameObject gameObject in scenes.SelectMany(s => s.GetRootGameObjects()).SelectMany(g => g.GetComponentsInChildren<Transform>()).Select(t => t.gameObject))
        {
            string line = $"  {gameObject.name} at {gameObject.transform.position}";
            // Default values are left out to keep lines short: layer 0, a z rotation of 0 and a
            // scale of 1 on both x and y.
            if (gameObject.layer != 0)
                line += " layer " + LayerMask.LayerToName(gameObject.layer);
            // eulerAngles gives 0 to 360, so a rotation set to -10 prints as 350.
            if (gameObject.transform.rotation.eulerAngles.z != 0)
                line += " rotation " + gameObject.transform.rotation.eulerAngles.z.ToString("F0", CultureInfo.InvariantCulture);
            if (gameObject.transform.localScale.x != 1 || gameObject.transform.localScale.y != 1)
                line += " scale " + gameObject.transform.localScale;
            if (gameObject.GetComponent<SpriteRenderer>() is SpriteRenderer renderer)
                line += $" sprite {renderer.sprite?.name} {renderer.color}" + (renderer.flipX ? " flipX" : "") + (renderer.flipY ? " flipY" : "");
            if (gameObject.GetComponent<Animator>()?.lastTrigger is string trigger)
                line += " animation " + trigger;
            if (gameObject.GetComponent<Image>() is Image image)
                line += $" image {image.sprite?.name} {image.color}";
            if (gameObject.transform is RectTransform rect && (rect.offsetMin.x != 0 || rect.offsetMin.y != 0))
                line += " offsetMin " + rect.offsetMin;
            if (gameObject.GetComponent<Slider>() is Slider slider)
                line += " slider " + slider.value.ToString(CultureInfo.InvariantCulture);
            // Listed only while the source plays, which lasts the clip's length in game time.
            if (gameObject.GetComponent<AudioSource>() is AudioSource source && source.isPlaying)
                line += $" playing {source.clip.name} on {source.outputAudioMixerGroup?.name}";
            Console.WriteLine(line);
        }
        // Printed only when the mixer exposes both Music and SFX.
        if (Scenes.Mixer.GetFloat("Music", out float music) && Scenes.Mixer.GetFloat("SFX", out float sfx))
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "mixer: Music {0} SFX {1}", music, sfx));
    }
}
