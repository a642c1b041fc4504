// The host: loads the game's scene and drives the scripts from typed commands, as buttons and physics would.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// Constructing the scene clears the engine's world, builds every object and runs their Awake, so
// the first Print shows the round as it starts.
GameScene scene = new GameScene();
Print();
for (string line; (line = Console.ReadLine()) != null;)
{
    // Splitting drops repeated spaces; a blank line yields no words, so word[0] throws
    // IndexOutOfRangeException and only the usage line is printed.
    string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        // Every command's second word is read as the player number or step count; a missing one
        // gives 0 and a non-number throws FormatException. Players are numbered from 1, so 0 or 5
        // gives index -1 or 4 and also ends in the usage line.
        int n = word.Length > 1 ? int.Parse(word[1]) : 0;
        switch (word[0])
        {
            case "play": scene.menu.GetComponent<MainMenu>().SlideUp(); break;
            // A third word of "1" presses the button and any other word releases it; a missing
            // third word falls to the usage line.
            case "move": scene.controls[n - 1].Move(word[2] == "1"); break;
            case "turn": scene.controls[n - 1].Rotate(word[2] == "1"); break;
            // Delivers the touch physics would: "hit 1 2" calls OnTriggerEnter on every component
            // of player 1 with player 2's collider.
            case "hit": scene.players[n - 1].gameObject.SendMessage("OnTriggerEnter", scene.players[int.Parse(word[2]) - 1].GetComponent<Collider>()); break;
            case "fall": scene.fallZone.SendMessage("OnTriggerEnter", scene.players[n - 1].GetComponent<Collider>()); break;
            // Runs N fixed steps of Time.deltaTime; "step" alone runs none, and steps stop once
            // Time.timeScale is 0.
            case "step": Engine.Step(n); break;
            default: throw new FormatException();
        }
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("commands: play, move P 1|0, turn P 1|0, hit P Q, fall P, step N");
        // Skips Print, so a bad command shows only the usage.
        continue;
    }
    Print();
}

void Print()
{
    for (int i = 0; i < 4; i++)
    {
        PlayerMovement p = scene.players[i];
        // Facing is the Y angle in degrees, health is the fill of the matching PlayerControls
        // image, and clip is the last name crossfaded to.
        Console.WriteLine($"player {i + 1}: at {p.transform.position} facing {p.transform.eulerAngles.y:F1} {(p.isInfected ? "infected" : "healthy")} health {scene.controls[i].health.fillAmount:F2} clip {p.GetComponent<Animation>().clip} {(p.gameObject.activeSelf ? "active" : "removed")}");
    }
    Console.WriteLine($"timer {scene.timer.value:F2} menu {scene.menu.trigger}");
    // The end panel starts inactive, so its line appears only once something activates it.
    if (scene.endPanel.activeSelf)
    {
        Console.WriteLine($"end panel: {scene.endPanel.GetComponent<Text>().text} {scene.endPanel.GetComponent<Image>().color}");
    }
}

// The game's scene, as Unity's editor would have it.
public class GameScene
{
    /// <summary>
    /// Index i in both arrays is the same player, because Build hands controls[i] the game object
    /// of players[i].
    /// </summary>
    public PlayerMovement[] players = new PlayerMovement[4];
    public PlayerControls[] controls = new PlayerControls[4];
    public Slider timer;
    public GameObject endPanel;
    public Animator menu;
    public GameObject fallZone;

    // Awake runs in the order made: players, controls, timer, manager.
    public GameScene()
    {
        Engine.Load(Build);
    }

    private void Build()
    {
        // One color per player index: red, blue, green and yellow, in that order.
        Color[] colors = { new(1, 0, 0), new(0, 0, 1), new(0, 1, 0), new(1, 1, 0) };
        for (int i = 0; i < 4; i++)
        {
            GameObject player = new GameObject { layer = 8 };
            // Turning before translating places each player 5 units out behind its facing: yaw 0
            // lands at (0, 0, -5) and yaw 90 at (-5, 0, 0), so all four face the origin.
            player.transform.eulerAngles = new Vector3(0, i * 90, 0);
            player.transform.Translate(new Vector3(0, 0, -5));
            player.AddComponent<Rigidbody>();
            player.AddComponent<Collider>();
            player.AddComponent<Animation>();
            players[i] = player.AddComponent<PlayerMovement>();
            players[i].playerColor = colors[i];
            // Taken after placement, so it holds the starting position.
            players[i].spwanPoint = player.transform.position;
            GameObject booger = new GameObject();
            booger.AddComponent<SkinnedMeshRenderer>();
            // Starts inactive, so FindObjectsOfType finds its renderer only once something
            // activates it.
            booger.SetActive(false);
            Set(players[i], "booger", booger);
            Set(players[i], "SFX", player.AddComponent<AudioSource>());
        }
        for (int i = 0; i < 4; i++)
        {
            GameObject buttons = new GameObject();
            controls[i] = buttons.AddComponent<PlayerControls>();
            controls[i].health = buttons.AddComponent<Image>();
            Set(controls[i], "player", players[i].gameObject);
        }
        timer = new GameObject().AddComponent<Slider>();
        // The timer's step per update is Time.deltaTime, 0.02.
        Set(timer.gameObject.AddComponent<Timer>(), "Step", Time.deltaTime);
        endPanel = new GameObject();
        endPanel.SetActive(false);
        Manager manager = new GameObject().AddComponent<Manager>();
        Set(manager, "gameEnds", endPanel);
        Set(manager, "gameEndsText", endPanel.AddComponent<Text>());
        Set(manager, "gameEndsColor", endPanel.AddComponent<Image>());
        menu = new GameObject().AddComponent<Animator>();
        menu.gameObject.AddComponent<MainMenu>();
        fallZone = new GameObject();
        fallZone.AddComponent<Collider>();
        fallZone.AddComponent<Spwan>();
    }

    // Sets a private [SerializeField] field, as Unity's loading does.
    private static void Set(object target, string field, object value)
    {
        // GetField gives null for a name the type does not declare as a private instance field,
        // and SetValue then throws, so each name must match the script's field exactly.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
