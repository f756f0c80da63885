// The start: does the Unity player's part. It builds the game's two scenes as their scene files
// would, starts on the credits and turns typed lines into frames of input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Start();
        for (string line; (line = Console.ReadLine()) != null;)
            Type(line.Trim());
    }

    public static void Start()
    {
        PlayerLoop.scenes["Credits"] = () => new GameObject("credits").AddComponent<creditsMove>();
        PlayerLoop.scenes["GAME"] = BuildGame;
        PlayerLoop.Load("Credits");
    }

    // "wait SECONDS", "look", or a key that goes down for one frame.
    public static void Type(string line)
    {
        if (line.StartsWith("wait "))
        {
            for (int frames = (int)Math.Round(double.Parse(line[5..]) * 60); frames > 0; frames--)
                PlayerLoop.Frame(null);
        }
        else if (line == "look")
            PlayerLoop.Look();
        else
            PlayerLoop.Frame(line);
    }

    // Fields set as the inspector would. Lanes: red's at y 1 to 3, blue's at y -3 to -1.
    static void BuildGame()
    {
        var manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.initialTexts = new GameObject[5];
        for (int i = 0; i < 5; i++)
            manager.initialTexts[i] = Hidden("initialTexts" + i);
        manager.initialTexts[0].SetActive(true);
        var scaler = manager.initialTexts[0].AddComponent<SCALER>();
        scaler.maxScaleF = 1.2f;
        scaler.minScaleF = 0.8f;
        manager.topDeadText = Hidden("topDeadText");
        manager.botDeadText = Hidden("botDeadText");
        manager.bothDeadText = Hidden("bothDeadText");
        manager.resetText = Hidden("resetText");
        manager.REDplayerText = new GameObject("REDplayerText");
        manager.BLUEplayerText = new GameObject("BLUEplayerText");
        manager.topSpawn = Place("topSpawn", 25f, 2f).transform;
        manager.botSpawn = Place("botSpawn", 25f, -2f).transform;
        for (int i = 0; i < 3; i++)
        {
            manager.topPlayerPos[i] = Place("topPlayerPos" + i, -5f, 1 + i).transform;
            manager.botPlayerPos[i] = Place("botPlayerPos" + i, -5f, i - 3).transform;
        }
        manager.topPlayer = Box(Place("topPlayer", -5f, 2f), .5f, .5f);
        manager.topPlayer.AddComponent<Player>();
        manager.botPlayer = Box(Place("botPlayer", -5f, -2f), .5f, .5f);
        manager.botPlayer.AddComponent<Player>();
        manager.music = new GameObject("music").AddComponent<AudioSource>();
        manager.redWallPrefab = WallPrefab("redWallPrefab");
        manager.blueWallPrefab = WallPrefab("blueWallPrefab");
        Box(Place("Destroyer", -10f, 0f), 1f, 10f);
    }

    static GameObject Hidden(string name)
    {
        var text = new GameObject(name);
        text.SetActive(false);
        return text;
    }

    static GameObject Place(string name, float x, float y)
    {
        var thing = new GameObject(name);
        thing.transform.position = new Vector3(x, y, 0f);
        return thing;
    }

    // Gives the object a box collider of the given size.
    static GameObject Box(GameObject thing, float width, float height)
    {
        thing.transform.localScale = new Vector3(width, height, 1f);
        thing.AddComponent<Collider2D>();
        return thing;
    }

    // Door i lines up with lane i of the half that the wall spawns in.
    static Wall WallPrefab(string name)
    {
        var wall = new GameObject(name) { prefab = true }.AddComponent<Wall>();
        for (int i = 0; i < 3; i++)
        {
            wall.doors[i] = Box(Place("doors" + i, 0f, i - 1), .5f, 1f);
            wall.doors[i].transform.parent = wall.transform;
        }
        return wall;
    }
}
