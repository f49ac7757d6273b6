// The start: does the engine's part for the scene that Scene.cs builds. It runs the frames and
// hands the player's taps, swipes and button presses to the game, one command a line, and prints
// a status line after each. Each button command calls the method its button is wired to, as the
// engine's event system would.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        string line;
        while (!Engine.quitting && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Command(line));
        }
    }

    /// <summary>
    /// Loads the scene and runs its first frame.
    /// </summary>
    public static void Start()
    {
        Engine.Run(Scene.Name, Scene.Build);
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// One frame with the pointer held down or let go, at an offset from the screen's centre.
    /// </summary>
    static void Pointer(bool down, float dx = 0, float dy = 0)
    {
        Engine.pointerDown = down;
        Engine.pointerPosition = new Vector2(Screen.width / 2f + dx, Screen.height / 2f + dy);
        Engine.Frame();
    }

    static void Swipe(float dx, float dy)
    {
        Pointer(true);
        Pointer(false, dx, dy);
    }

    /// <summary>
    /// Carries out one command and answers with the status line, or with what was wrong.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        Tutorial_Manager tutorial = UnityEngine.Object.FindObjectOfType<Tutorial_Manager>();
        Game_Manager game = Game_Manager.instance;
        switch (words.FirstOrDefault())
        {
            case "start":
                tutorial.TapStart();
                break;
            case "tap":
                Swipe(0, 0);
                return Status();
            case "swipe" when argument == "left":
                Swipe(-200, 0);
                return Status();
            case "swipe" when argument == "right":
                Swipe(200, 0);
                return Status();
            case "swipe" when argument == "up":
                Swipe(0, 200);
                return Status();
            case "swipe" when argument == "down":
                Swipe(0, -200);
                return Status();
            case "wait" when int.TryParse(argument, out int frames) && frames >= 0:
                Frames(frames);
                return Status();
            case "pause":
                game.Pause();
                break;
            case "restart":
                game.Restart();
                break;
            case "share":
                game.ButtonShare();
                break;
            case "ad":
                game.PlayUnityAD();
                break;
            case "shop":
                Shop_Manager.instance.OpenStore();
                break;
            case "buy":
                Item item = Listed().FirstOrDefault(i => i.itemName == argument);
                if (item == null)
                {
                    return "the store lists no " + argument;
                }
                item.SelectItem();
                break;
            case "close":
                Shop_Manager.instance.CloseStore();
                break;
            case "restore":
                Shop_Manager.instance.RestorePurchases();
                break;
            case "tutorial":
                tutorial.ShowTutorial();
                break;
            case "quit":
                game.QuitGame();
                break;
            default:
                return "unknown command: " + line.Trim() + " (start, tap, swipe left|right|up|down, wait N, pause, restart, share, ad, shop, buy NAME, close, restore, tutorial, quit)";
        }
        Frames(1);
        if (Game_Manager.instance != game)
        {
            // The scene was loaded again at the end of the frame: let it run its first frame.
            Frames(1);
        }
        return Status();
    }

    /// <summary>
    /// The items the open store lists, characters first.
    /// </summary>
    public static IEnumerable<Item> Listed()
    {
        Shop_Manager shop = Shop_Manager.instance;
        foreach (GameObject window in new[] { shop.charactersListingWindow, shop.itemsListingWindow })
        {
            for (int i = 0; shop.storeWindow.activeSelf && window.activeSelf && i < window.transform.childCount; i++)
            {
                yield return window.transform.GetChild(i).GetComponent<Item>();
            }
        }
    }

    public static string Status()
    {
        Game_Manager game = Game_Manager.instance;
        PlayerController player = game.currentCharacter;
        Shop_Manager shop = Shop_Manager.instance;
        var windows = new Dictionary<string, GameObject>
        {
            ["tutorial"] = UnityEngine.Object.FindObjectOfType<Tutorial_Manager>().TutorialScreen,
            ["gameover"] = game.gameOverScreen.gameObject,
            ["ad button"] = game.UnityADObj,
            ["pause"] = game.pauseWindow.gameObject,
            ["share"] = game.shareWindow,
            ["shop"] = shop.storeWindow
        };
        string status = "score " + game.scoreTest.text + " | brains " + game.brainText.text
            + " | at " + player.myTransform.position + " on " + (player.currentSegment ? player.currentSegment.segmentType.ToString() : "-")
            + " | " + (player.dead ? "dead: " + player.deathType : "alive")
            + " | open: " + string.Join(", ", windows.Where(w => w.Value.activeSelf).Select(w => w.Key));
        status += " | sign: " + game.highScoreMesh.text.Split("  ||")[0] + " | ads shown: " + Advertisement.shown;
        if (game.gameOverScreen.gameObject.activeSelf)
        {
            status += " | game over: score " + game.ScoreGO.text + ", best " + game.BestScoreGO.text;
        }
        if (shop.notificationText.gameObject.activeSelf)
        {
            status += " | note: " + shop.notificationText.GetComponent<Text>().text;
        }
        if (shop.storeWindow.activeSelf)
        {
            status += " | brains held " + shop.standardBrainsCount.text + " | store: " + string.Join(", ", Listed().Select(i => i.itemName + " " + i.priceText.text));
        }
        return status;
    }
}
