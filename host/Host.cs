// The engine's part of the game, which Unity does in the real build: builds the scene in code,
// runs the frames in game time and reads the player's actions from standard input, one a line:
// "play", "tap N" (the tile whose tileSequenceID is N) and "wait S" (seconds of game time).
// Start options: --seed N for Random, --zen for zen mode.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets up and drives the game without an editor: Main seeds Random and reads the flags, BuildScene
/// creates every object the scripts look for and runs one frame, then Run turns each input line
/// into a call. Game time passes only through Engine.Frame: one frame per play or tap, and a
/// computed number per wait. The static tiles array is the shared state: BuildScene fills it and
/// Tap indexes it, so the scene must be built before any tap.
/// </summary>
public static class Host
{
    // The four tiles in play, by tileSequenceID.
    public static Tile[] tiles = new Tile[4];

    public static void Main(string[] args)
    {
        int seed = Environment.TickCount;
        bool zenMode = false;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed")
            {
                // The pre-increment takes the next argument as the seed, so the loop steps past
                // the number itself; if --seed is the last argument, args[++i] is past the end and
                // throws.
                seed = int.Parse(args[++i]);
            }
            else if (args[i] == "--zen")
            {
                zenMode = true;
            }
        }
        // Seeding comes before BuildScene, so random draws made while building and in every later
        // frame follow the chosen seed.
        UnityEngine.Random.InitState(seed);
        BuildScene(zenMode);
        Run(Console.In);
    }

    public static void Run(TextReader input)
    {
        string line;
        // The loop ends only when input closes; blank or space-only lines are skipped, and a tap
        // or wait with no number throws at words[1] or at the parse.
        while ((line = input.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            switch (words[0])
            {
                case "play":
                    GameController.ptr.Play();
                    Engine.Frame();
                    break;
                case "tap":
                    Tap(int.Parse(words[1]));
                    break;
                case "wait":
                    // InvariantCulture makes "0.5" parse the same under any machine locale.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("commands: play, tap N, wait S");
                    break;
            }
        }
    }

    // A tap is a mouse press on the tile, then one frame.
    public static void Tap(int tileSequenceID)
    {
        // An ID outside 0 to 3 lies past the array's end and throws.
        tiles[tileSequenceID].SendMessage("OnMouseDown");
        Engine.Frame();
    }

    public static void Wait(float seconds)
    {
        // The frame count is seconds divided by the per-frame step, rounded to even on halves:
        // with a step of 0.02, "wait 0.5" gives 25 frames, while "wait 0.01" gives 0.5, which
        // rounds to 0, so no frame runs.
        for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; frames--)
        {
            Engine.Frame();
        }
    }

    /// <summary>
    /// The scene that the scripts expect, with its inspector values, then its first frame.
    /// </summary>
    public static void BuildScene(bool zenMode)
    {
        Engine.Reset();

        GameController game = Make<GameController>("GameController");
        // Four positions, the corners of a square of side 2 in the x-z plane.
        game.locationSet = new Vector3[] { new Vector3(-1f, 0f, 1f), new Vector3(1f, 0f, 1f), new Vector3(-1f, 0f, -1f), new Vector3(1f, 0f, -1f) };
        game.currentSequenceCount = 4;
        game.playbackGap = new float[] { 0.6f, 0.5f, 0.4f, 0.3f };
        game.sequenceGap = new float[] { 1.5f, 1.3f, 1.1f, 0.9f, 0.7f, 0.5f };
        game.spinPlatformDifficultyBenchmark = 6;
        game.exchangePlatesDifficultyBenchmark = 8;
        game.exchangePlatesStartDifficulty = 4;
        game.sixTilesSequenceBenchmark = new int[] { 3, 8 };
        game.plateExchangeSpeed = 20;
        game.plateRiseHeights = new float[] { 1f, 2f };
        game.waitTime = 5f;
        game.audioSetChangeFreq = 10;
        // The spin animator sits on its own "Platform" object, made directly rather than through
        // Make, so it has no Text.
        game.cameraSpinAnim = new GameObject("Platform").AddComponent<Animator>();
        game.isZenMode = zenMode;
        game.currentPattern = new List<int>();
        game.playerSequencePattern = new List<int>();

        ThemeManager themes = Make<ThemeManager>("ThemeManager");
        for (int t = 0; t < 2; t++)
        {
            GameObject theme = new GameObject("Theme" + t);
            theme.transform.parent = themes.transform;
            ThemeTileSet tileSet = new GameObject("Tiles").AddComponent<ThemeTileSet>();
            tileSet.transform.parent = theme.transform;
            tileSet.tilesSet = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                // Each prefab is tagged "Tile" plus its index, and its Tile script sits on its
                // first child, which is where the lookup after the first frame reads it.
                GameObject prefab = new GameObject("Theme" + t + "Tile" + i);
                prefab.tag = "Tile" + i;
                GameObject top = new GameObject("Tile" + i);
                top.transform.parent = prefab.transform;
                top.AddComponent<Animator>();
                top.AddComponent<Tile>().tileSequenceID = i;
                tileSet.tilesSet[i] = prefab;
            }
        }

        Make<AudioManager>("AudioManager").audioSetCount = 3;
        AudioManager.ptr.gameObject.AddComponent<AudioSource>();
        Make<ComboManager>("ComboBar").feverComboCount = 5;
        Make<GooglePlay>("GooglePlay");
        Make<AdsManager>("AdsManager");
        Make<Timer>("TimerSlider");
        Make<ScoreManager>("ScoreManager");
        Make<LivesManager>("LivesText");
        Make<UIScript>("Menu");
        Make<MainCamera>("MainCamera");
        Make<TitleTextScript>("TitleText");
        Make<MeterRotatorScript>("Meter");
        Make<ColorManager>("Environment");
        Make<EncourageTextScript>("EncourageText");
        Make<ComboTexts>("ComboText");
        Make<VertLinesScript>("VertLines");
        Make<GreenParticleSystem>("GreenParticles");
        Make<GreenRectScript>("RedRect");
        Make<CamRotatorScript>("CameraRotator");
        TileLandDustScript dust = Make<TileLandDustScript>("Dust");
        new GameObject("Dust1").transform.parent = dust.transform;
        new GameObject("Dust2").transform.parent = dust.transform;
        Make<HighScoreScript>("HighScoreText");
        Make<GameOverScript>("GameOverText");
        Make<RatePage>("RatePage");
        Make<TriangleBurst>("TriangleBurst");
        Make<ScoreText>("ScoreText");

        // The first frame runs before game.currentTiles is read. Each tile's first-child script is
        // then stored by its ID, so tiles[i] is the tile whose tileSequenceID is i.
        Engine.Frame();
        foreach (GameObject tile in game.currentTiles)
        {
            Tile script = tile.transform.GetChild(0).GetComponent<Tile>();
            tiles[script.tileSequenceID] = script;
        }
    }

    /// <summary>
    /// Every object made here gets an Animator and a Text before its script, so a script that
    /// fetches either component, as HighScoreScript does with Text, finds one.
    /// </summary>
    private static T Make<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject gameObject = new GameObject(name);
        gameObject.AddComponent<Animator>();
        gameObject.AddComponent<Text>();
        return gameObject.AddComponent<T>();
    }
}
