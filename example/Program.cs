// Does the host's part: builds the two scenes as their scene files would hold them, then feeds
// typed lines to the player loop, one frame a line, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Set by BuildMainMenu each time the menu is built. If a scene load has since removed the menu
    /// object, the stub's == reports the script as null, and a click then prints 'no button'.
    /// </summary>
    private static MainMenuActionScript menu;

    public static void Main()
    {
        // Start runs the builder registered under the scene's name, so registration has to come
        // first.
        RegisterScenes();
        PlayerLoop.Start("MainMenu");
        // Building a scene only queues its scripts. This frame gives them Awake, Start and a first
        // Update before the first screen is printed.
        PlayerLoop.Frame();
        Print();
        string line;
        while (!PlayerLoop.HasQuit && (line = Console.ReadLine()) != null)
        {
            Play(line);
            Print();
        }
    }

    public static void RegisterScenes()
    {
        PlayerLoop.Scenes["MainMenu"] = BuildMainMenu;
        PlayerLoop.Scenes["GameScene"] = BuildGameScene;
    }

    // A line: key names pressed in one frame, "click NAME" for a menu button, or "wait N".
    public static void Play(string line)
    {
        // A blank line gives no words, so it becomes a frame with no keys pressed.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // In 'wait x' the count fails to parse, so the line falls through and both words are
        // reported as unknown keys. A count of zero or less runs no frame.
        if (words.Length == 2 && words[0] == "wait" && int.TryParse(words[1], out var frames))
        {
            // Stops early if a script quits during the wait.
            for (var i = 0; i < frames && !PlayerLoop.HasQuit; i++)
            {
                PlayerLoop.Frame();
            }
        }
        else if (words.Length == 2 && words[0] == "click")
        {
            // Null when the menu script is gone or the name is unknown. A click calls the script
            // directly, outside any frame.
            Action button = menu == null ? null : words[1] switch
            {
                "NewGame" => () => menu.NewGameButtonChangeScene("GameScene"),
                "Credits" => menu.OpenCredits,
                "Back" => menu.CloseCredits,
                "Exit" => menu.ExitGame,
                _ => null
            };
            if (button == null)
            {
                Console.WriteLine("no button " + words[1]);
                return;
            }
            button();
            // This frame carries out any scene load or Destroy that the click asked for. A new
            // scene is built at the end of the frame but starts only in the next one, so the tests
            // follow 'click NewGame' with an empty line.
            PlayerLoop.Frame();
        }
        else
        {
            var keys = new List<KeyCode>();
            foreach (var word in words)
            {
                // Names are matched case-sensitively. TryParse also accepts digits, so IsDefined
                // is needed to reject numbers that name no member: '3' reads as S, while '42' is
                // reported.
                if (Enum.TryParse(word, out KeyCode key) && Enum.IsDefined(key))
                {
                    keys.Add(key);
                }
                else
                {
                    Console.WriteLine("no key " + word);
                }
            }
            PlayerLoop.Frame(keys.ToArray());
        }
    }

    private static void Print()
    {
        Console.WriteLine("--- screen");
        PlayerLoop.Screen().ForEach(Console.WriteLine);
    }

    private static void BuildMainMenu()
    {
        // Tagged so that FindGameObjectWithTag can reach it; MenuTests look it up by that tag
        // after scene loads.
        Tagged("Music").AddComponent<MusicController>();
        menu = new GameObject("Menu").AddComponent<MainMenuActionScript>();
        menu.ClickSound = new AudioClip { name = "click" };
        menu.CreditsGameObject = new GameObject("Credits");
        menu.CreditsGameObject.AddComponent<Text>().text = "Made by the developers of this game.";
        menu.CreditsGameObject.SetActive(false);
        var prefabs = Holder();
        var props = new GameObject("Props").AddComponent<MenuItemForceScript>();
        // The templates sit under the inactive holder, so they neither run nor show. MenuTests
        // expect only clones such as 'chair(Clone)' on screen.
        props.SpawnList = new[] { "chair", "car", "vase" }.Select(name => Prefab(name, prefabs, "Untagged")).ToList();
        props.SpawnList.ForEach(prop => prop.AddComponent<Rigidbody2D>());
    }

    private static void BuildGameScene()
    {
        // The stub starts and updates scripts in the order they are added. Each frame, player
        // two's script runs first, then player one's, then the game controller's.
        var two = Tagged("PlayerTwoController").AddComponent<PlayerTwoController>();
        var one = Tagged("PlayerOneController").AddComponent<PlayerOneController>();
        one.transform.position = new Vector2(-9, 0);
        var game = new GameObject("GameController").AddComponent<GameController>();
        Tagged("PlayerOne").AddComponent<SpriteRenderer>();
        Tagged("PlayerTwo").AddComponent<SpriteRenderer>();
        var prefabs = Holder();
        // Every value of the enum, in declaration order. The lists below follow the same order, so
        // one index picks matching entries.
        var types = Enum.GetValues<AssembleObjectType>().ToList();

        one.GameController = game;
        one.PlayerOneUpArrowPrefab = Prefab("up arrow", prefabs, "UpArrow");
        one.PlayerOneDownArrowPrefab = Prefab("down arrow", prefabs, "DownArrow");
        one.PlayerOneRightArrowPrefab = Prefab("right arrow", prefabs, "RightArrow");
        one.PlayerOneLeftArrowPrefab = Prefab("left arrow", prefabs, "LeftArrow");
        // Named 'taken apart 0' to 'taken apart 3'. The tests expect index i once i arrows have
        // been removed.
        one.PlayerOneSpritesList = Enumerable.Range(0, 4).Select(i => new Sprite { name = "taken apart " + i }).ToList();
        one.PlayerOneSpaceReady = Prompt("PlayerOneSpaceReady");

        two.GameController = game;
        two.PlayerTwoSpritesListTypes = types;
        // Four sprites per type, grouped in the order of types. Counting k from 0, the k-th type
        // owns indices 4k to 4k+3, so the second type's third sprite is at 4 + 2 = 6.
        two.PlayerTwoSpritesList = types.SelectMany(type => Enumerable.Range(0, 4).Select(i => new Sprite { name = type + " " + i })).ToList();
        two.PlayerTwoSpaceReady = Prompt("PlayerTwoSpaceReady");

        game.MissingPiecePrefabTypes = types;
        game.MissingPiecePrefabs = types.Select(type => Prefab(type + " missing piece", prefabs, "Untagged")).ToList();
        game.PlayerOneInputs = new List<KeyCode>();
        game.PlayerOnePanel = new GameObject("PlayerOnePanel").AddComponent<Animator>();
        game.PlayerTwoPanel = new GameObject("PlayerTwoPanel").AddComponent<Animator>();
        game.GameOverScreen = new GameObject("GameOverScreen");
        // As children of GameOverScreen, these texts show only while it is active, because
        // activeInHierarchy follows the parent.
        game.GameOverScreenLostPlayer = Child("LostPlayer", game.GameOverScreen).AddComponent<Text>();
        game.GameOverScreenScore = Child("Score", game.GameOverScreen).AddComponent<Text>();
        game.TimeSlider = new GameObject("Time").AddComponent<Slider>();
        game.TimeSlider.value = 100;
        game.RoundEndSound = new AudioClip { name = "round end" };
    }

    private static GameObject Tagged(string tag)
    {
        return new GameObject(tag) { tag = tag };
    }

    private static GameObject Child(string name, GameObject parent)
    {
        var child = new GameObject(name);
        // Setting parent keeps the world position. Both objects are new and at the origin, so the
        // local offset is zero.
        child.transform.parent = parent.transform;
        return child;
    }

    // Prefabs stay under an inactive holder, out of the running scene.
    private static GameObject Holder()
    {
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        return holder;
    }

    private static GameObject Prefab(string name, GameObject holder, string tag)
    {
        var prefab = Child(name, holder);
        // Session.Arrows reads this tag back from player one's arrows and maps it through
        // PlayerOneKey. The sprite takes the object's name, so a clone shows as 'NAME(Clone) at
        // (x, y): NAME'.
        prefab.tag = tag;
        prefab.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
        return prefab;
    }

    private static GameObject Prompt(string name)
    {
        var prompt = new GameObject(name);
        prompt.AddComponent<Text>().text = "Press Space";
        prompt.SetActive(false);
        return prompt;
    }
}
