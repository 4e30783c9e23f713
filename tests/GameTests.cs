/*
 * Plays scripted games against the stub engine and checks the printed log and GameController
 * state. The constructor points ZPlayerPrefs at a fresh temporary folder, captures Console output
 * and seeds Random with 1, so runs repeat and saved prefs stay within one test; Dispose deletes
 * the folder. Tests build the scene through Host, send text commands or taps, and advance time
 * with Engine.Frame or Host.Wait. Parallel runs are switched off because the engine, Console and
 * every ptr are static and shared.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the host's scene and plays it through the host's commands.
public class GameTests : IDisposable
{
    /// <summary>
    /// Collects every line Engine.Log writes; tests cut it at a saved length to see only one
    /// round's lines.
    /// </summary>
    private StringWriter output = new StringWriter();

    private GameController Game
    {
        get { return GameController.ptr; }
    }

    public GameTests()
    {
        ZPlayerPrefs.folder = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(output);
        // Seed 1 fixes the patterns and events drawn, so the counts asserted below hold; a test
        // may reseed before building the scene.
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Directory.Delete(ZPlayerPrefs.folder, true);
    }

    private void Command(string lines)
    {
        Host.Run(new StringReader(lines));
    }

    private int Count(string text, string part)
    {
        return Regex.Matches(text, Regex.Escape(part)).Count;
    }

    // Runs frames until the answer time of the next round is open.
    private void WaitForInput()
    {
        // The 5000-frame cap, 100 s at the stub's 0.02 s step, turns a game that never opens input
        // into an assertion failure instead of a hang.
        for (int i = 0; i < 5000 && !InputOpen(); i++)
        {
            Engine.Frame();
        }
        Assert.True(InputOpen());
    }

    private bool InputOpen()
    {
        // Input counts as open when the controller accepts taps, the timer has not run out and no
        // tap has been counted this round.
        return Game.inputEnabled && !Timer.ptr.killTimerSlider && Game.playerSequenceCount == 0;
    }

    private void Answer()
    {
        // The loop iterates a copy, so changes the final tap makes to game state cannot break it.
        foreach (int id in Game.currentPattern.ToList())
        {
            Host.Tap(id);
        }
    }

    private void AnswerWrong()
    {
        foreach (int id in Game.currentPattern.ToList())
        {
            // Each id is shifted to another of the four, for example 3 becomes 0, so every tap
            // differs from the pattern.
            Host.Tap((id + 1) % 4);
        }
    }

    private void AssertPrinted(string text, params string[] parts)
    {
        foreach (string part in parts)
        {
            Assert.Contains(part, text);
        }
    }

    // Plays one round right and returns what it printed.
    private string PlayRound()
    {
        // Marks the log length first, so only lines printed during this round are returned.
        int mark = output.ToString().Length;
        WaitForInput();
        Answer();
        return output.ToString().Substring(mark);
    }

    // Loses the game by wrong answers.
    private void LoseGame()
    {
        Command("play");
        // Three wrong rounds use up the three lives that ResetLives sets; the 15 s wait lets the
        // game-over sequence finish.
        for (int life = 0; life < 3; life++)
        {
            WaitForInput();
            AnswerWrong();
        }
        Host.Wait(15f);
    }

    [Fact]
    public void Start_PlacesTheSavedThemesTilesAtTheFourLocationsAndSignsIn()
    {
        // The prefs file is written before BuildScene, so the scene start reads theme 1 from it.
        File.WriteAllText(Path.Combine(ZPlayerPrefs.folder, "prefs.txt"), "FourTilesCurrentThemeIndex=1\n");
        Host.BuildScene(false);

        Assert.All(Game.currentTiles, tile => Assert.StartsWith("Theme1Tile", tile.name));
        // Each of the four locations must hold exactly one tile, so no two tiles share a spot.
        Assert.All(Game.locationSet, spot => Assert.Single(Game.currentTiles, tile => tile.transform.localPosition == spot));
        Assert.Contains("GooglePlay: sign in", output.ToString());
    }

    [Fact]
    public void Play_LightsThePatternWithItsSoundsAndOpensTheAnswerTime()
    {
        Host.BuildScene(false);
        Command("play");
        WaitForInput();

        string text = output.ToString();
        Assert.Equal(4, Game.currentPattern.Count);
        // Each pattern step gives one Light trigger and one tile sound; at score 0 UpdateAudioSet
        // yields set 0, hence Set0.
        Assert.Equal(4, Count(text, ": Light"));
        Assert.Equal(4, Count(text, "sound Set0/Tile"));
        AssertPrinted(text, "Menu: PopIn", "MainCamera: In", "TitleText: Out", "sound StartGame", "Meter: RotateIn", "answer within 5s");
    }

    [Fact]
    public void RightAnswer_ScoresAndRaisesDifficultyAndShrinksTheGapAtAListedScore()
    {
        Host.BuildScene(false);
        Command("play");
        WaitForInput();
        // Score 19 and difficulty 3 make this answer the step to 20, where the test expects
        // difficulty 4 and the gap index to move to 1.
        ScoreManager.ptr.score = 19;
        Game.difficulty = 3;
        Answer();

        string text = output.ToString();
        Assert.Equal(20, ScoreManager.ptr.score);
        Assert.Equal(4, Game.difficulty);
        Assert.Equal(1, Game.seqGapIndex);
        Assert.Equal(1, ComboManager.ptr.comboCounter);
        AssertPrinted(text, "ScoreText: score 20", "GreenParticles on", "sound CorrectSeq", "MainCamera: WinZoom");
        Assert.Empty(Game.playerSequencePattern);
    }

    [Fact]
    public void WrongAnswer_CostsALifeAndTheGameGoesOn_ATapBeforeInputIsIgnored()
    {
        Host.BuildScene(false);
        // This tap comes before the pattern is shown, so it must leave the answer list empty.
        Command("play\ntap 0");
        Assert.Empty(Game.playerSequencePattern);

        WaitForInput();
        // A combo of 2 shows that a wrong answer resets the counter to 0 and the bar text to 0/5.
        ComboManager.ptr.comboCounter = 2;
        AnswerWrong();

        string text = output.ToString();
        Assert.Equal(2, LivesManager.ptr.lives);
        Assert.Equal(0, ComboManager.ptr.comboCounter);
        AssertPrinted(text, "LivesText: lives 2", "RedRect: Flash", "CameraRotator: Wobble", "sound WrongSeq", "ComboBar: combo 0/5");
        // Opening input again shows the game goes on with two lives.
        WaitForInput();
    }

    [Fact]
    public void Timeout_CostsALifeAndTheGameGoesOnAfterAPartialAnswer()
    {
        // With this seed the tiles are reordered by a pair swap after a one-tap answer.
        UnityEngine.Random.InitState(2);
        Host.BuildScene(false);
        Command("play");
        for (int round = 0; round < 2; round++)
        {
            WaitForInput();
            Host.Tap(Game.currentPattern[0]);
            // Waiting 0.1 s past waitTime lets the timer run out after one tap; two such rounds
            // take lives from 3 to 1.
            Host.Wait(Game.waitTime + 0.1f);
        }

        Assert.Equal(1, LivesManager.ptr.lives);
        Assert.Contains("TimerSlider: time up", output.ToString());
        WaitForInput();
    }

    [Fact]
    public void GameOver_ShowsPostsAndSavesTheNewBestThenPlayStartsAFreshGame()
    {
        Host.BuildScene(false);
        Command("play");
        // One right round sets the score to 1; three timeouts then end the game with a best of 1.
        PlayRound();
        for (int life = 0; life < 3; life++)
        {
            WaitForInput();
            Host.Wait(Game.waitTime + 0.1f);
        }
        Host.Wait(15f);

        string text = output.ToString();
        AssertPrinted(text, "HighScoreText: new best 1", "GooglePlay: post score 1 to leaderboard Main", "sound GameOver", "GameOverText: Appear", "TitleText: In", "Menu: PopOut");

        // Play after game over must start with score 0, three lives and the best loaded as 1.
        Command("play");
        Assert.Equal(1, ScoreManager.ptr.storedScore);
        Assert.Equal(0, ScoreManager.ptr.score);
        Assert.Equal(3, LivesManager.ptr.lives);
        WaitForInput();

        // Rebuilding the scene checks that the best is kept across a fresh scene through
        // ZPlayerPrefs.
        Host.BuildScene(false);
        Command("play");
        Assert.Equal(1, ScoreManager.ptr.storedScore);
    }

    [Fact]
    public void GameOver_ShowsAnAdFromTheThirdGameAndTheRatePageInAGameWithoutAd()
    {
        Host.BuildScene(false);
        // This is the expected ad total after each of six games: none after games 1 and 2, then
        // one more every second game. The rate page first shows in game 6, which adds no ad.
        int[] adsAfterGame = { 0, 0, 1, 1, 2, 2 };
        foreach (int ads in adsAfterGame)
        {
            Assert.DoesNotContain("RatePage on", output.ToString());
            LoseGame();
            Assert.Equal(ads, Count(output.ToString(), "rewarded ad shown"));
        }
        Assert.Contains("RatePage on", output.ToString());
    }

    [Fact]
    public void SixTileRound_NeedsSixTaps_ATimeoutThereLeavesTheNextRoundAtFour()
    {
        Host.BuildScene(true);
        Command("play");
        // At difficulty 20 some rounds draw six tiles; up to 20 rounds are played to meet two of
        // them.
        Game.difficulty = 20;
        int sixTileRounds = 0;
        for (int round = 0; round < 20 && sixTileRounds < 2; round++)
        {
            WaitForInput();
            if (Game.currentPattern.Count == 6)
            {
                sixTileRounds++;
                int score = ScoreManager.ptr.score;
                foreach (int id in Game.currentPattern.Take(4).ToList())
                {
                    Host.Tap(id);
                }
                // After four of six taps the round must still be open, with the score unchanged.
                Assert.Equal(4, Game.playerSequenceCount);
                Assert.Equal(score, ScoreManager.ptr.score);
                if (sixTileRounds == 2)
                {
                    // The second six-tile round is left to time out after four taps; the round
                    // after it, at difficulty 0, must still score on a full answer.
                    Host.Wait(Game.waitTime + 0.1f);
                    break;
                }
                Host.Tap(Game.currentPattern[4]);
                Host.Tap(Game.currentPattern[5]);
                Assert.Equal(score + 1, ScoreManager.ptr.score);
            }
            else
            {
                Answer();
            }
        }
        Assert.Equal(2, sixTileRounds);

        Game.difficulty = 0;
        int scoreBefore = ScoreManager.ptr.score;
        PlayRound();
        Assert.Equal(scoreBefore + 1, ScoreManager.ptr.score);
    }

    [Fact]
    public void PlatformSpin_StepsThroughTheCameraStatesAndChangesTheColour()
    {
        Host.BuildScene(false);
        Command("play");
        Game.difficulty = 6;
        Game.exchangePlatesStartDifficulty = 99;
        // Up to 20 rounds are played until four spin sounds have been printed.
        for (int round = 0; round < 20 && Count(output.ToString(), "sound PlatformSpin") < 4; round++)
        {
            PlayRound();
        }

        string text = output.ToString();
        // The spins must go to states 1, 2 and 1, then to one other than 1, and each spin must
        // change the environment colour once.
        string[] states = Regex.Matches(text, @"Platform: (GoToState\d) = True").Select(match => match.Groups[1].Value).ToArray();
        Assert.Equal(new[] { "GoToState1", "GoToState2", "GoToState1" }, states.Take(3));
        Assert.NotEqual("GoToState1", states[3]);
        Assert.Equal(4, Count(text, "Environment: ChangeColor"));
    }

    [Fact]
    public void PlateExchange_SwapsTwoPlates_FromDifficultyTenAlsoWithoutADrawnChallenge()
    {
        Host.BuildScene(false);
        Command("play");
        Game.difficulty = 10;
        Game.exchangePlatesStartDifficulty = 99;
        for (int round = 0; round < 6; round++)
        {
            int mark = output.ToString().Length;
            // Each tile's parent position is saved before the round to find which two moved.
            Vector3[] before = Host.tiles.Select(tile => tile.transform.parent.localPosition).ToArray();
            WaitForInput();
            // The extra second lets any exchange land before the log is checked.
            Host.Wait(1f);
            string text = output.ToString().Substring(mark);
            if (!text.Contains("sound PlatformSpin"))
            {
                AssertPrinted(text, "sound TileRise", "sound TileTraverse", "CameraRotator: Quake", "Dust1 on", "Dust2 on", "sound TileLand");
                Vector3[] after = Host.tiles.Select(tile => tile.transform.parent.localPosition).ToArray();
                // Exactly two parents must have moved, each to the other's old position.
                int[] moved = Enumerable.Range(0, 4).Where(i => after[i] != before[i]).ToArray();
                Assert.Equal(2, moved.Length);
                Assert.Equal(before[moved[0]], after[moved[1]]);
                Assert.Equal(before[moved[1]], after[moved[0]]);
            }
            Answer();
        }
        // At least one of the six rounds must have exchanged plates.
        Assert.Contains("sound TileLand", output.ToString());
    }

    [Fact]
    public void Fever_ComesWithTheCombo_SpinsEveryRound_GivesABonusForTwoChallenges_EndsOnAWrongAnswer()
    {
        Host.BuildScene(false);
        Command("play");
        // Five right rounds reach the combo of 5 that turns fever on.
        for (int round = 0; round < 5; round++)
        {
            PlayRound();
        }
        Assert.True(ComboManager.ptr.isFeverMode);

        Game.difficulty = 20;
        string text = "";
        for (int round = 0; round < 10 && !text.Contains("sound Combo"); round++)
        {
            int score = ScoreManager.ptr.score;
            text = PlayRound();
            Assert.Contains("sound PlatformSpin", text);
            // Every fever round spins; a round with the Combo sound must score 3 instead of 1.
            Assert.Equal(text.Contains("sound Combo") ? score + 3 : score + 1, ScoreManager.ptr.score);
        }
        AssertPrinted(text, "EncourageText: Push", "ComboText: Show1", "VertLines on", "sound Combo");

        WaitForInput();
        // A wrong answer must end fever.
        AnswerWrong();
        Assert.False(ComboManager.ptr.isFeverMode);
    }

    [Fact]
    public void ZenMode_NeitherSpinsNorExchangesPlates()
    {
        // BuildScene(true) builds a variant where the test expects no spin and no tile rise, even
        // at difficulty 20.
        Host.BuildScene(true);
        Command("play");
        Game.difficulty = 20;
        // Fever is forced on to show that spins stay off even in fever.
        ComboManager.ptr.isFeverMode = true;
        for (int round = 0; round < 3; round++)
        {
            PlayRound();
        }

        Assert.Equal(3, ScoreManager.ptr.score);
        Assert.DoesNotContain("PlatformSpin", output.ToString());
        Assert.DoesNotContain("TileRise", output.ToString());
    }

    [Fact]
    public void Achievements_AsGameControllerAsksForThem()
    {
        Host.BuildScene(false);
        Command("play");
        string all = "";
        for (int round = 0; round < 40 && !(all.Contains("First Dual") && all.Contains("First Trio")); round++)
        {
            // Difficulty is set to 9 before every round, since right answers can raise it.
            Game.difficulty = 9;
            string text = PlayRound();
            // A round's challenges are read from the log: exactly 12 Light triggers count as one,
            // a spin as another and a tile rise as a third. Two challenges must give First Dual,
            // three must give First Trio, and no other count may give either.
            int challenges = (Count(text, ": Light") == 12 ? 1 : 0) + (text.Contains("PlatformSpin") ? 1 : 0) + (text.Contains("TileRise") ? 1 : 0);
            Assert.Equal(challenges == 2, text.Contains("First Dual"));
            Assert.Equal(challenges == 3, text.Contains("First Trio"));
            all += text;
        }
        Assert.Contains("First Dual", all);
        Assert.Contains("First Trio", all);

        // From score 99 the next right round reaches 100, which must unlock 100 Points and
        // Invincible but not Near Death with full lives; with one life left, the next round gives
        // Near Death.
        ScoreManager.ptr.score = 99;
        string hundred = PlayRound();
        Assert.Contains("unlock achievement 100 Points", hundred);
        Assert.Contains("unlock achievement Invincible", hundred);
        Assert.DoesNotContain("Near Death", hundred);
        LivesManager.ptr.lives = 1;
        Assert.Contains("unlock achievement Near Death", PlayRound());
    }
}
