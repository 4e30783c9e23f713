/*
 * Runs a memory game in which tiles are played back in order and the player must repeat them,
 * round after round, until lives run out. Play resets score, lives, difficulty and gap indices and
 * clears gameOver. Update sees that state on the next frame and starts the GameSequence coroutine.
 * Each pass of its loop plays tiles from currentTiles and records their IDs in currentPattern, may
 * add challenges (two extra tiles, a camera spin, a plate swap), then waits for input or a timeout
 * and scores or takes a life. Difficulty rises at fixed scores and sets the gaps and the odds of
 * each challenge, which come from shuffling small 0/1 tables. Between rounds the tile order is
 * changed, both pattern lists are cleared, and other managers are reached through their static ptr
 * fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Static handle set in Awake, the same ptr pattern used for every other manager this class
    /// calls.
    /// </summary>
    public static GameController ptr;

    /// <summary>
    /// IDs of the tiles played this round, in playback order, taken from each tile's
    /// tileSequenceID; SequenceChecker compares it position by position with playerSequencePattern,
    /// and it is cleared at the end of every round.
    /// </summary>
    public List<int> currentPattern;
    /// <summary>
    /// Player entries for the round; when SequenceChecker runs it must hold at least as many
    /// entries as the positions checked.
    /// </summary>
    public List<int> playerSequencePattern;

    public int currThemeIndex;

    /// <summary>
    /// Spawn positions used in Start, where entry i places tile i, so it needs at least
    /// currentSequenceCount entries.
    /// </summary>
    public Vector3[] locationSet;

    /// <summary>
    /// Playback order: GameSequence shows currentTiles[i] from index 0 up, so reordering this array
    /// changes the next round's sequence.
    /// </summary>
    public GameObject[] currentTiles = new GameObject[4];

    /// <summary>
    /// gameStarted is true while GameSequence runs; gameOver starts true so nothing begins until
    /// Play clears it, and Update starts a game only when both are false.
    /// </summary>
    private bool gameStarted;
    private bool gameOver = true;
    private int correctCount;

    /// <summary>
    /// The tile array from Start that ClearDuplicates points currentTiles back to.
    /// </summary>
    private GameObject[] originalTileSet = new GameObject[4];
    /// <summary>
    /// The two tiles played after the main sequence on a six-tile round.
    /// </summary>
    private GameObject[] extraTiles = new GameObject[2];

    public bool inputEnabled;

    /// <summary>
    /// Seconds between tiles during playback, indexed by playbackGapIndex, which is set from 0 to 3
    /// here, so it needs four entries.
    /// </summary>
    public float[] playbackGap;
    public int playbackGapIndex;
    /// <summary>
    /// Pause before each round's playback, indexed by seqGapIndex, which is set from 0 to 5 here,
    /// so it needs six entries.
    /// </summary>
    public float[] sequenceGap;
    public int seqGapIndex;
    /// <summary>
    /// Tiles played per round. Start also spawns this many, and currentTiles holds four.
    /// </summary>
    public int currentSequenceCount;
    /// <summary>
    /// Entries made this round, reset to 0 at round end; the input wait ends when it matches the
    /// count PlayerEntryEqualToSequenceCount requires.
    /// </summary>
    public int playerSequenceCount;

    /// <summary>
    /// Raised by AnalyseDifficulty at set scores and reset to 0 in Play; it drives the gaps and the
    /// odds of each challenge.
    /// </summary>
    public int difficulty;

    /// <summary>
    /// Camera spin state, 0 to 3, advanced by RotationStateProcessor.
    /// </summary>
    private int currentRotationState;

    public int spinPlatformDifficultyBenchmark;
    public int exchangePlatesDifficultyBenchmark;
    public int exchangePlatesStartDifficulty;
    /// <summary>
    /// Read as [0] and [1], the lower and upper bounds for the six-tile odds in
    /// LikelinessProcessorSlot.
    /// </summary>
    public int[] sixTilesSequenceBenchmark;
    /// <summary>
    /// Units per second for plate moves in Plate1Transition and Plate2Transition.
    /// </summary>
    public int plateExchangeSpeed;
    /// <summary>
    /// Rise heights for the first and second plate in ExchangePlatesRoutine, so it needs two
    /// entries.
    /// </summary>
    public float[] plateRiseHeights;
    public Animator cameraSpinAnim;

    /// <summary>
    /// When set, rounds skip the spin and plate-swap challenges.
    /// </summary>
    public bool isZenMode;
    public float waitTime;
    /// <summary>
    /// While true, a correct answer skips the combo counter and its effects; it is cleared after a
    /// wrong answer.
    /// </summary>
    public bool feverOut;
    public int dailyPlays;

    /// <summary>
    /// Set when two extra tiles join the round; the input wait then needs two more entries and
    /// SequenceChecker also checks positions 4 and 5.
    /// </summary>
    public bool isSixTileSequence;

    private int adsShownCount;
    /// <summary>
    /// Makes rewarded ads alternate between games: set when one is shown at game over, cleared at
    /// the next game over instead of showing one.
    /// </summary>
    private bool adShownInPrevGame;
    /// <summary>
    /// Keeps the rate page to one showing per session.
    /// </summary>
    private bool ratePageShownInSession;

    /// <summary>
    /// Counted up in Play; it gates ads from the third game and the rate page from the fifth.
    /// </summary>
    private int gamesPlayedCount;
    private int adsPlayedCount;

    public bool disableFX;
    public bool disableMusic;

    public int audioSetChangeFreq;

    void Awake()
    {
        // Runs in Awake so the prefs wrapper is ready before Start reads the saved theme index
        // through it.
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");

        ptr = this;
    }

    void Start()
    {
        // The saved index selects a child of the ThemeManager object, so it must be below that
        // object's child count.
        currThemeIndex = ZPlayerPrefs.GetInt("FourTilesCurrentThemeIndex");
        GameObject currTheme = ThemeManager.ptr.gameObject.transform.GetChild(currThemeIndex).gameObject;
        // Spawns one tile per slot from the theme's first child tile set; currentSequenceCount
        // must not exceed 4, the size of currentTiles, nor the lengths of locationSet and
        // tilesSet.
        for (int i = 0; i < currentSequenceCount; i++)
        {
            GameObject currTileSetList = currTheme.transform.GetChild(0).gameObject;
            ThemeTileSet currentTileSetScript = currTileSetList.GetComponent<ThemeTileSet>();
            GameObject currentTile = currentTileSetScript.tilesSet[i];
            currentTiles[i] = Instantiate(currentTile, locationSet[i], Quaternion.identity); 
        }

        // Randomises which spawned tile sits at which index, so the first round's playback order
        // is random while positions stay at locationSet.
        shuffleArray(ref currentTiles);

        // Assigns the same array object, not a copy, so in-place swaps on currentTiles reorder
        // this field too.
        originalTileSet = currentTiles;

        GooglePlay.ptr.GooglePlayAuth();
    }

    #region List Randomiser

    /// <summary>
    /// In-place Fisher–Yates shuffle: slot i swaps with a random slot from i to the end (integer
    /// Random.Range excludes the max), so every order is equally likely. For three items the first
    /// step picks from indices 0..2, the second from 1..2, and the last swaps with itself. An empty
    /// array is left unchanged.
    /// </summary>
    public void shuffleArray<T>(ref T[] items)
    {
        for (int i = 0; i < items.Length; i++)
        {
            T tempItem = items[i];
            int aIndex = Random.Range(i, items.Length);
            items[i] = items[aIndex];
            items[aIndex] = tempItem;
        }
    }

    /// <summary>
    /// The same in-place shuffle as shuffleArray, for lists.
    /// </summary>
    public void shuffleList<T>(ref List<T> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            T tempItem = items[i];
            int aIndex = Random.Range(i, items.Count);
            items[i] = items[aIndex];
            items[aIndex] = tempItem;
        }
    }

    #endregion

    /// <summary>
    /// Reshuffles the playback order; SixTilesProcessor calls it before taking the first two tiles
    /// as extras.
    /// </summary>
    private void RandomizePattern()
    {
        shuffleArray(ref currentTiles);
    }

    /// <summary>
    /// Checks the first currentSequenceCount positions, then positions 4 and 5 on a six-tile round,
    /// where the two extra IDs follow four main tiles. Any mismatch makes the result false, but
    /// every position is still read, so playerSequencePattern must have that many entries.
    /// </summary>
    private bool SequenceChecker()
    {
        bool isCorrect = true;

        for (int i = 0; i < currentSequenceCount; i++)
        {
            if (playerSequencePattern[i] != currentPattern[i])
            {
                isCorrect = false;
            }
        }

        if (isSixTileSequence)
        {
            if (playerSequencePattern[4] != currentPattern[4])
            {
                isCorrect = false;
            }

            if (playerSequencePattern[5] != currentPattern[5])
            {
                isCorrect = false;
            }

            // Clears the six-tile flag as a side effect, so a second call in the same round checks
            // only the main positions.
            isSixTileSequence = false;
        }

        return isCorrect;
    }

    /// <summary>
    /// WaitUntil predicate for the input phase. It is true once the entries equal the required
    /// count (currentSequenceCount, plus 2 on a six-tile round, so 6 with four main tiles) or once
    /// the timer flags a timeout.
    /// </summary>
    private bool PlayerEntryEqualToSequenceCount()
    {
        bool retVal = false;

        if (isSixTileSequence)
        {
            if (playerSequenceCount == (currentSequenceCount + 2))
            {
                retVal = true;
            }
        }
        else
        {
            if (playerSequenceCount == currentSequenceCount)
            {
                retVal = true;
            }
        }

        // A timeout ends the wait whatever has been entered; GameSequence then reads the same flag
        // to treat the round as missed.
        if (Timer.ptr.killTimerSlider)
        {
            retVal = true;
        }

        return retVal;
    }

    /// <summary>
    /// Picks 4 or 6 tiles by shuffling a 0/1 table and reading slot 0. Below difficulty 2 the table
    /// is all zeros, so it is always 4. From 2 to 4 one slot in three is 1, giving 6 tiles one time
    /// in three, and from 5 up two slots in three are 1.
    /// </summary>
    private void AdjustSequenceCount()
    {
        int[] likelinessSix = new int[3];

        if (difficulty >= 2 && difficulty < 5)
        {
            likelinessSix[0] = 0;
            likelinessSix[1] = 0;
            likelinessSix[2] = 1;
        }
        else if (difficulty >= 5)
        {
            likelinessSix[0] = 0;
            likelinessSix[1] = 1;
            likelinessSix[2] = 1;
        }

        shuffleArray(ref likelinessSix);

        if (likelinessSix[0] == 1)
        {
            //6 tile sequence
            currentSequenceCount = 6;
        }
        else
        {
            currentSequenceCount = 4;
        }
    }

    /// <summary>
    /// Raises difficulty only on a round where the score went up, and only when the score equals a
    /// listed value exactly. Counting from 0 it goes 1, 2, 3, 4 at scores 5 to 20, then climbs by
    /// 2: 6 at 30, 8 at 40, 10 at 60, 12 at 80, 14 at 100, and so on up to 24 at 240.
    /// </summary>
    private void AnalyseDifficulty()
    {
        if (ScoreManager.ptr.ScoreHasIncreased())
        {
            switch (ScoreManager.ptr.score)
            {
                case 5:
                    difficulty++;
                    break;
                case 10:
                    difficulty++;
                    break;
                case 15:
                    difficulty++;
                    break;
                case 20:
                    difficulty++;
                    break;
                case 30:
                    difficulty += 2;
                    break;
                case 40:
                    difficulty += 2;
                    break;
                case 60:
                    difficulty += 2;
                    break;
                case 80:
                    difficulty += 2;
                    break;
                case 100:
                    difficulty += 2;
                    break;
                case 140:
                    difficulty += 2;
                    break;
                case 160:
                    difficulty += 2;
                    break;
                case 180:
                    difficulty += 2;
                    break;
                case 200:
                    difficulty += 2;
                    break;
                case 240:
                    difficulty += 2;
                    break;

            }
        }
    }

    /// <summary>
    /// Selects the pre-round pause entry at difficulties 4, 6, 10, 14 and 18, and any other value
    /// keeps the last index. It runs every round, and the rises from AnalyseDifficulty pass through
    /// each listed value: 4 at score 20, 6 at 30, 10 at 60, 14 at 100, 18 at 160.
    /// </summary>
    private void UpdateSequenceGap()
    {
        switch (difficulty)
        {
            case 4:
                seqGapIndex = 1;
                break;
            case 6:
                seqGapIndex = 2;
                break;
            case 10:
                seqGapIndex = 3;
                break;
            case 14:
                seqGapIndex = 4;
                break;
            case 18:
                seqGapIndex = 5;
                break;
        }
    }

    /// <summary>
    /// Same scheme for the gap between tiles: index 1 at difficulty 6, 2 at 10 and 3 at 18, with
    /// the previous index kept in between.
    /// </summary>
    private void UpdatePlaybackGap()
    {
        switch (difficulty)
        {
            case 6:
                playbackGapIndex = 1;
                break;
            case 10:
                playbackGapIndex = 2;
                break;
            case 18:
                playbackGapIndex = 3;
                break;
        }
    }

    /// <summary>
    /// Swaps one of four fixed index pairs, chosen at random, in currentTiles, currentPattern and,
    /// if it holds four entries or more, playerSequencePattern. The swaps stay in step so positions
    /// keep lining up. currentTiles and currentPattern need at least 4 entries.
    /// </summary>
    private void FlipItems()
    {
        GameObject tempObject;
        int tempVal;

        int tile1Index = 0;
        int tile2Index = 0;

        // Shuffling 0..3 and reading slot 0 picks one of the four pairs with equal chance.
        int[] randomOption = new int[4] { 0, 1, 2, 3 };
        shuffleArray(ref randomOption);

        switch(randomOption[0])
        {
            case 0:
                tile1Index = 0;
                tile2Index = 1;
                break;

            case 1:
                tile1Index = 2;
                tile2Index = 3;
                break;

            case 2:
                tile1Index = 0;
                tile2Index = 2;
                break;

            case 3:
                tile1Index = 1;
                tile2Index = 3;
                break;
        }
          

        // The swap is done in place, so through the shared array it also reorders originalTileSet.
        tempObject = currentTiles[tile1Index];
        currentTiles[tile1Index] = currentTiles[tile2Index];
        currentTiles[tile2Index] = tempObject;

        tempVal = currentPattern[tile1Index];
        currentPattern[tile1Index] = currentPattern[tile2Index];
        currentPattern[tile2Index] = tempVal;

        if (playerSequencePattern.Count > 3)
        {
            tempVal = playerSequencePattern[tile1Index];
            playerSequencePattern[tile1Index] = playerSequencePattern[tile2Index];
            playerSequencePattern[tile2Index] = tempVal;
        }
    }

    /// <summary>
    /// Points currentTiles back at the array from Start. In-place swaps already show in that array,
    /// so this only drops an array built by RegenerateTilesListsFromIndices, which may hold a tile
    /// twice.
    /// </summary>
    private void ClearDuplicates()
    {
        currentTiles = originalTileSet;
    }

    /// <summary>
    /// Builds a new tile array whose slot k holds the old currentTiles[indices[k]], and takes the
    /// index list itself as currentPattern. For indices {2,0,1,3} the new order is old tiles 2, 0,
    /// 1, 3. Indices must lie in 0..3, and the new array has one slot per index.
    /// </summary>
    private void RegenerateTilesListsFromIndices(List<int> indices)
    {
        List<GameObject> tempTilesList = new List<GameObject>();

        foreach (int i in indices)
        {
            tempTilesList.Add(currentTiles[i]);
        }

        currentTiles = tempTilesList.ToArray();
        currentPattern = indices;
    }

    /// <summary>
    /// Reorders tiles between rounds with one of three moves, each equally likely: swap the ends,
    /// swap a fixed pair through FlipItems, or rebuild from an index list. GameSequence calls it
    /// before clearing both pattern lists, so currentPattern still holds at least four entries for
    /// the swap moves, and only the currentTiles order carries into the next round.
    /// </summary>
    private void ManipulateArray()
    {
        int[] randomManipOption = new int[3] { 0, 1, 2 };
        shuffleArray(ref randomManipOption);

        // Returns to the Start array first, undoing any repeated-tile array left by an earlier
        // index-list rebuild.
        ClearDuplicates();

        switch (randomManipOption[0])
        {
            case 0:
                // randomManipOption has 3 entries, so 3/2 gives one pass: with four tiles only
                // slots 0 and 3 trade places, and so do the ends of each list.
                for (int i = 0; i < randomManipOption.Length / 2; i++)
                {
                    GameObject temp = currentTiles[i];
                    currentTiles[i] = currentTiles[currentTiles.Length - 1 - i];
                    currentTiles[currentTiles.Length - 1 - i] = temp;

                    int tempVal = currentPattern[i];
                    currentPattern[i] = currentPattern[currentPattern.Count - 1 - i];
                    currentPattern[currentPattern.Count - 1 - i] = tempVal;

                    // The player list is swapped only when it has entries, since an empty list has
                    // no ends to index.
                    if (playerSequencePattern.Count > 0)
                    {
                        tempVal = playerSequencePattern[i];
                        playerSequencePattern[i] = playerSequencePattern[playerSequencePattern.Count - 1 - i];
                        playerSequencePattern[playerSequencePattern.Count - 1 - i] = tempVal;
                    }
                }
                break;

            case 1:
                FlipItems();
                break;

            // A shuffled 0..3 list with its first entry replaced by a random index, so a tile can
            // repeat. Shuffled {1,3,0,2} with refArray[0] = 3 gives {3,3,0,2}: tile 3 plays twice
            // and tile 1 not at all until a later ManipulateArray calls ClearDuplicates.
            case 2:
                List<int> tempList = new List<int>();
                tempList.Add(0); tempList.Add(1); tempList.Add(2); tempList.Add(3);
                int[] refArray = new int[] { 0, 1, 2, 3 };
                shuffleArray(ref refArray);

                shuffleList(ref tempList);

                tempList[0] = refArray[0];

                RegenerateTilesListsFromIndices(tempList);
                break;
        }

    }

    /// <summary>
    /// Steps the camera spin through a fixed cycle and sets exactly one of the three animator bools
    /// true on each call: 0 goes to 1, 1 to 2, 2 to 3, and 3 to 2 or 0 with equal chance. States 1
    /// and 3 both drive the animator to GoToState1. The stored value only decides the next step, so
    /// the path 0, 1, 2, 3 shows animator states 1, 2, 1.
    /// </summary>
    private void RotationStateProcessor()
    {
        switch(currentRotationState)
        {
            case 0:
                cameraSpinAnim.SetBool("GoToState1", true);
                cameraSpinAnim.SetBool("GoToState0", false);
                cameraSpinAnim.SetBool("GoToState2", false);
                currentRotationState = 1;
                break;

            case 1:
                cameraSpinAnim.SetBool("GoToState1", false);
                cameraSpinAnim.SetBool("GoToState0", false);
                cameraSpinAnim.SetBool("GoToState2", true);
                currentRotationState = 2;
                break;

            case 2:
                cameraSpinAnim.SetBool("GoToState1", true);
                cameraSpinAnim.SetBool("GoToState0", false);
                cameraSpinAnim.SetBool("GoToState2", false);
                currentRotationState = 3;
                break;

            case 3:
                int[] randOpt = new int[2] { 0, 1 };
                shuffleArray(ref randOpt);

                switch(randOpt[0])
                {
                    case 0:
                        cameraSpinAnim.SetBool("GoToState1", false);
                        cameraSpinAnim.SetBool("GoToState0", false);
                        cameraSpinAnim.SetBool("GoToState2", true);
                        currentRotationState = 2;
                        break;

                    case 1:
                        cameraSpinAnim.SetBool("GoToState1", false);
                        cameraSpinAnim.SetBool("GoToState0", true);
                        cameraSpinAnim.SetBool("GoToState2", false);
                        currentRotationState = 0;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Shuffles a three-slot 0/1 table and reads slot 0, so it returns 1 with chance 1/3 while
    /// difficulty is below the benchmark and 2/3 once it reaches it. With benchmark 6, difficulty 4
    /// uses {0,0,1} and difficulty 7 uses {1,1,0}.
    /// </summary>
    private int LikelinessProcessor(int benchmark) //returns zero if unlikely; 1 if likely
    {
        int[] likelinessTable = new int[3] { 0, 0, 0 };

        if (difficulty < benchmark)
        {
            likelinessTable[0] = 0;
            likelinessTable[1] = 0;
            likelinessTable[2] = 1;
        }
        else if (difficulty >= benchmark)
        {
            likelinessTable[0] = 1;
            likelinessTable[1] = 1;
            likelinessTable[2] = 0;
        }

        shuffleArray(ref likelinessTable);

        return likelinessTable[0];
    }

    /// <summary>
    /// Three bands: always 0 below benchmark1, since the table stays all zero; 1 with chance 1/3
    /// from benchmark1 to benchmark2 inclusive; 2/3 above benchmark2. For bounds 3 and 8,
    /// difficulty 2 never gets 1, difficulty 5 one time in three, difficulty 10 two times in three.
    /// </summary>
    private int LikelinessProcessorSlot(int benchmark1, int benchmark2)
    {
        int[] likelinessTable = new int[3] { 0, 0, 0 };

        if (difficulty >= benchmark1 && difficulty <= benchmark2)
        {
            likelinessTable[0] = 0;
            likelinessTable[1] = 0;
            likelinessTable[2] = 1;
        }
        else if (difficulty > benchmark2)
        {
            likelinessTable[0] = 1;
            likelinessTable[1] = 1;
            likelinessTable[2] = 0;
        }

        shuffleArray(ref likelinessTable);

        return likelinessTable[0];
    }

    /// <summary>
    /// Decides the camera spin and plays it at once. It always spins in fever mode and never at
    /// difficulty 0 outside it; otherwise LikelinessProcessor decides against
    /// spinPlatformDifficultyBenchmark. The return value tells GameSequence to count the challenge
    /// and wait before input.
    /// </summary>
    private bool SpinPlatformProcessor()
    {
        bool ret = false;

        if (ComboManager.ptr.isFeverMode)
        {
            ret = true;
            AudioManager.ptr.PlayPlatformSpinSound();
            RotationStateProcessor();
        }
        else if (difficulty > 0)
        {
            if (LikelinessProcessor(spinPlatformDifficultyBenchmark) == 1)
            {
                ret = true;
                AudioManager.ptr.PlayPlatformSpinSound();
                RotationStateProcessor();
            }
        }

        return ret;
    }

    /// <summary>
    /// From exchangePlatesStartDifficulty up, starts the plate swap by name with odds set by
    /// exchangePlatesDifficultyBenchmark. It returns as soon as the coroutine starts, and
    /// GameSequence covers the animation with a one-second wait.
    /// </summary>
    private bool ExchangePlateLocations()
    {
        bool ret = false;

        if (difficulty >= exchangePlatesStartDifficulty)
        {
            if (LikelinessProcessor(exchangePlatesDifficultyBenchmark) == 1)
            {
                StartCoroutine("ExchangePlatesRoutine");
                ret = true;
            }
        }

        return ret;
    }

    /// <summary>
    /// Swaps the positions of two distinct random plates in three phases, each a short wait apart.
    /// Both rise by plateRiseHeights[0] and [1]. Each moves to the other's x and z at its own
    /// height, then drops to the other's starting position, followed by landing effects. Only
    /// transforms move: the order of currentTiles is unchanged.
    /// </summary>
    private IEnumerator ExchangePlatesRoutine()
    {
        yield return new WaitForSeconds(0.25f);

        Hashtable dict = new Hashtable();

        int[] randomIndices = new int[4] { 0, 1, 2, 3 };
        shuffleArray(ref randomIndices);

        // Full starting positions, kept for the landing, where each plate takes the other's.
        Vector3 tile1Org = currentTiles[randomIndices[0]].transform.localPosition;
        Vector3 tile2Org = currentTiles[randomIndices[1]].transform.localPosition;

        Vector3 tileOrgLoc = currentTiles[randomIndices[0]].transform.localPosition;
        Vector3 tileUpVec = new Vector3(tileOrgLoc.x, tileOrgLoc.y + plateRiseHeights[0], tileOrgLoc.z);
        dict["tile"] = currentTiles[randomIndices[0]];
        dict["vec"] = tileUpVec;
        dict["doDamp"] = false;
        StartCoroutine("Plate1Transition", dict);
        // The table can be cleared here because StartCoroutine runs Plate1Transition up to its
        // first yield at once, and it copies the table into locals before that, so one table
        // serves every call below.
        dict.Clear();

        tileOrgLoc = currentTiles[randomIndices[1]].transform.localPosition;
        tileUpVec = new Vector3(tileOrgLoc.x, tileOrgLoc.y + plateRiseHeights[1], tileOrgLoc.z);
        dict["tile"] = currentTiles[randomIndices[1]];
        dict["vec"] = tileUpVec;
        dict["doDamp"] = false;
        StartCoroutine("Plate2Transition", dict);
        AudioManager.ptr.PlayTileRiseSound();

        yield return new WaitForSeconds(0.3f);

        // Plate 1's raised position, saved before plate 1 starts moving so plate 2 can head to it.
        Vector3 tile1LocBackup = currentTiles[randomIndices[0]].transform.localPosition;

        Vector3 horzMovVec = new Vector3(currentTiles[randomIndices[1]].transform.localPosition.x,
            currentTiles[randomIndices[0]].transform.localPosition.y,
            currentTiles[randomIndices[1]].transform.localPosition.z);
        dict["tile"] = currentTiles[randomIndices[0]];
        dict["vec"] = horzMovVec;
        dict["doDamp"] = false;
        StartCoroutine("Plate1Transition", dict);

        horzMovVec = new Vector3(tile1LocBackup.x,
            currentTiles[randomIndices[1]].transform.localPosition.y,
            tile1LocBackup.z);
        dict["tile"] = currentTiles[randomIndices[1]];
        dict["vec"] = horzMovVec;
        dict["doDamp"] = false;
        StartCoroutine("Plate2Transition", dict);
        AudioManager.ptr.PlayTileTraverseSound();

        yield return new WaitForSeconds(0.3f);

        dict["tile"] = currentTiles[randomIndices[0]];
        dict["vec"] = tile2Org;
        dict["doDamp"] = false;
        StartCoroutine("Plate1Transition", dict);
        dict["tile"] = currentTiles[randomIndices[1]];
        dict["vec"] = tile1Org;
        dict["doDamp"] = false;
        StartCoroutine("Plate2Transition", dict);
        AudioManager.ptr.PlayTileRiseSound();
        
        CamRotatorScript.ptr.CameraPlateLandQuake();

        // Read right after the landing moves start, so the dust uses each plate's current x and z
        // with y set to 0.
        Vector3 landVec = new Vector3(currentTiles[randomIndices[0]].transform.localPosition.x,
            0f,
            currentTiles[randomIndices[0]].transform.localPosition.z);

        TileLandDustScript.ptr.DustEffect1(landVec);

        landVec = new Vector3(currentTiles[randomIndices[1]].transform.localPosition.x,
            0f,
            currentTiles[randomIndices[1]].transform.localPosition.z);

        TileLandDustScript.ptr.DustEffect2(landVec);

        AudioManager.ptr.PlayTileLandSound();

        yield return null;
    }

    /// <summary>
    /// Moves the plate toward the target in steps of plateExchangeSpeed × Time.deltaTime, resuming
    /// every 0.01 s. MoveTowards lands exactly on the target once it is within one step, so the
    /// loop ends. At speed 20 and deltaTime 0.02 each step is 0.4 units. doDamp is false in every
    /// call in this file, so the speed stays constant.
    /// </summary>
    private IEnumerator Plate1Transition(Hashtable dict)
    {
        GameObject plate = (GameObject)dict["tile"];
        Vector3 vec = (Vector3)dict["vec"];
        bool doDamp = (bool)dict["doDamp"];

        float tempSpeed = plateExchangeSpeed;

        while (plate.transform.localPosition != vec)
        {
            float step = tempSpeed * Time.deltaTime;
            Vector3 newLoc = Vector3.MoveTowards(plate.transform.localPosition, vec, step);
            plate.transform.localPosition = newLoc;
            if (doDamp)
            {
                tempSpeed = Mathf.SmoothDamp(tempSpeed, 1f, ref tempSpeed, 0.01f, 400f);
            }
            yield return new WaitForSeconds(0.01f);
        }

        StopCoroutine("Plate1Transition");
        yield return null;
    }

    /// <summary>
    /// Same motion as Plate1Transition under a second name, so the two plates run as separately
    /// named coroutines.
    /// </summary>
    private IEnumerator Plate2Transition(Hashtable dict)
    {
        GameObject plate = (GameObject)dict["tile"];
        Vector3 vec = (Vector3)dict["vec"];
        bool doDamp = (bool)dict["doDamp"];

        float tempSpeed = plateExchangeSpeed;

        while (plate.transform.localPosition != vec)
        {
            float step = tempSpeed * Time.deltaTime;
            Vector3 newLoc = Vector3.MoveTowards(plate.transform.localPosition, vec, step);
            plate.transform.localPosition = newLoc;
            if(doDamp)
            {
                tempSpeed = Mathf.SmoothDamp(tempSpeed, 1f, ref tempSpeed, 0.01f, 400f);
            }
            yield return new WaitForSeconds(0.01f);
        }

        StopCoroutine("Plate2Transition");
        yield return null;
    }

    /// <summary>
    /// Decides the six-tile challenge through LikelinessProcessorSlot with both benchmark entries.
    /// When chosen it reshuffles currentTiles, takes the first two tiles as extras, sets
    /// isSixTileSequence and starts their playback. The reshuffled order also carries into the next
    /// round.
    /// </summary>
    private bool SixTilesProcessor()
    {
        bool ret = false;
        
        if(LikelinessProcessorSlot(sixTilesSequenceBenchmark[0], sixTilesSequenceBenchmark[1]) == 1)
        {
            RandomizePattern();

            extraTiles[0] = currentTiles[0];
            extraTiles[1] = currentTiles[1];

            isSixTileSequence = true;

            StartCoroutine("SixTilesProcessorSequence");
            ret = true;
        }

        return ret;
    }

    /// <summary>
    /// Plays the two extra tiles and appends their IDs, so with four main tiles they land at
    /// positions 4 and 5, where SequenceChecker looks. It runs alongside GameSequence, which waits
    /// two playback gaps after starting it.
    /// </summary>
    private IEnumerator SixTilesProcessorSequence()
    {
        Tile tileScript = extraTiles[0].transform.GetChild(0).gameObject.GetComponent<Tile>();
        tileScript.ShowCurrentTile();
        currentPattern.Add(tileScript.tileSequenceID);
        AudioManager.ptr.PlayAudioForTile(extraTiles[0].tag);
        yield return new WaitForSeconds(playbackGap[playbackGapIndex]);

        tileScript = extraTiles[1].transform.GetChild(0).gameObject.GetComponent<Tile>();
        tileScript.ShowCurrentTile();
        currentPattern.Add(tileScript.tileSequenceID);
        AudioManager.ptr.PlayAudioForTile(extraTiles[1].tag);
        yield return new WaitForSeconds(playbackGap[playbackGapIndex]);
    }

    private void PlayerProfiler()
    {
    }

    /// <summary>
    /// Drives a whole game: intro animations, then one loop pass per round until gameStarted turns
    /// false at game over. Each pass plays the sequence, adds challenges and waits for input or
    /// timeout. It then scores or takes a life, retunes the gaps and reorders tiles for the next
    /// pass.
    /// </summary>
    private IEnumerator GameSequence()
    {
        yield return new WaitForSeconds(0.25f);

        UIScript.ptr.MenuPopinMain();
        MainCamera.ptr.CameraIn();
        TitleTextScript.ptr.TitleTextOut();

        yield return new WaitForSeconds(0.5f);

        AudioManager.ptr.PlayStartGameSound();

        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(1f);

        MeterRotatorScript.ptr.RotateMeterIn();

        yield return new WaitForSeconds(1f);

        // Local pause length, updated at the end of each round and halved in fever mode at lower
        // difficulty.
        float sequenceGapInternal = sequenceGap[seqGapIndex];

        while (gameStarted)
        {
            // Counts this round's challenges (extra tiles, spin, plate swap), from 0 to 3; 2 or 3
            // unlock achievements and, in fever mode, bonus score.
            int challengesDonePerSequence = 0;
            // Input stays off through playback and challenges and is turned on just before the
            // timer starts.
            inputEnabled = false;

            yield return new WaitForSeconds(sequenceGapInternal);

            // Plays each tile in currentTiles order, one playback gap apart: it shows the tile,
            // records its ID in currentPattern and plays the sound for its tag.
            for (int i = 0; i < currentSequenceCount; i++)
            {
                Tile tileScript = currentTiles[i].transform.GetChild(0).gameObject.GetComponent<Tile>();
                tileScript.ShowCurrentTile();
                currentPattern.Add(tileScript.tileSequenceID);
                AudioManager.ptr.PlayAudioForTile(currentTiles[i].tag);
                yield return new WaitForSeconds(playbackGap[playbackGapIndex]);
            }
            if (SixTilesProcessor())
            {
                challengesDonePerSequence += 1;
                yield return new WaitForSeconds(playbackGap[playbackGapIndex] * 2);
            }

            if (!isZenMode)
            {
                bool spinVal = SpinPlatformProcessor();
                bool exchVal = ExchangePlateLocations();
                if (spinVal)
                {
                    challengesDonePerSequence += 1;
                    //ENVIRONMENTAL EFFECTS
                    ColorManager.ptr.EnvironmentColorChangeMain();

                    yield return new WaitForSeconds(0.5f);
                }
                if (exchVal)
                {
                    challengesDonePerSequence += 1;
                    yield return new WaitForSeconds(1f);
                }

                // From difficulty 10, a round with neither spin nor swap still gets a plate swap,
                // but it is not counted and adds no wait before input.
                if (difficulty >= 10 && !spinVal && !exchVal)
                {
                    StartCoroutine("ExchangePlatesRoutine");
                }

            }

            inputEnabled = true;
            Timer.ptr.StartClock();
            // Holds here until the required count is entered or the timer flags a timeout.
            yield return new WaitUntil(PlayerEntryEqualToSequenceCount);

            PlayerProfiler();

            // A false flag means the player finished before the timeout, so the answer is checked.
            // The else branch treats a timeout as a miss without comparing anything.
            if (!Timer.ptr.killTimerSlider)
            {
                if (SequenceChecker())
                {
                    ScoreManager.ptr.IncrementScore();
                    if (challengesDonePerSequence == 2)
                    {
                        GooglePlay.ptr.FirstDualAch();
                    }
                    if (challengesDonePerSequence == 3)
                    {
                        GooglePlay.ptr.FirstTrioAch();
                    }
                    // With two or more challenges in fever mode, the round adds two more score
                    // increments on top of the first.
                    if (challengesDonePerSequence >= 2)
                    {
                        if (ComboManager.ptr.isFeverMode)
                        {
                            EncourageTextScript.ptr.PushMessage();
                            ScoreManager.ptr.IncrementScore();
                            ScoreManager.ptr.IncrementScore();
                            ComboTexts.ptr.ShowComboText(1);
                            VertLinesScript.ptr.EnableVertLinesOnly();
                            AudioManager.ptr.PlayCorrectSeqSound();
                            AudioManager.ptr.PlayComboSound();
                        }
                    }

                    if (!feverOut)
                    {
                        ComboManager.ptr.comboCounter++;
                        ComboManager.ptr.ComboProcessor();
                        GreenParticleSystem.ptr.EnableGreenParticleSystem();
                        MeterRotatorScript.ptr.EnableBarBrightnessOnce();
                        AudioManager.ptr.PlayCorrectSeqSound();
                    }

                    // Score windows rather than exact values, so the call is made on every correct
                    // round that leaves the score inside the window.
                    if (ScoreManager.ptr.score >= 100 && ScoreManager.ptr.score < 110)
                    {
                        GooglePlay.ptr.Pts100Ach();
                    }
                    if (ScoreManager.ptr.score >= 200 && ScoreManager.ptr.score < 210)
                    {
                        GooglePlay.ptr.Pts200Ach();
                    }
                    if (ScoreManager.ptr.score >= 500 && ScoreManager.ptr.score < 510)
                    {
                        GooglePlay.ptr.Pts500Ach();
                    }

                    // Same window, combined with a check on remaining lives.
                    if (ScoreManager.ptr.score >= 100 && ScoreManager.ptr.score < 110 && LivesManager.ptr.lives == 1)
                    {
                        GooglePlay.ptr.NearDeathAch();
                    }
                    if (ScoreManager.ptr.score >= 100 && ScoreManager.ptr.score < 110 && LivesManager.ptr.lives == 3)
                    {
                        GooglePlay.ptr.InvincibleAch();
                    }

                    // Runs after scoring so the thresholds are compared against the new score.
                    AnalyseDifficulty();
                    AudioManager.ptr.UpdateAudioSet();
                    MainCamera.ptr.CameraWinZoom();
                }
                else
                {
                    ComboManager.ptr.comboCounter = 0;
                    ComboManager.ptr.TransitionForFever();
                    LivesManager.ptr.ProcessLives();
                    ComboManager.ptr.ClearComboBar();
                    GreenRectScript.ptr.EnableRedRect();
                    CamRotatorScript.ptr.CameraWobble();
                    AudioManager.ptr.PlayWrongSeqSound();

                    // Out of lives: the loop ends after this pass. Before that, the high-score and
                    // game-over screens run, an ad or the rate page may follow, and a new best
                    // score is saved.
                    if (LivesManager.ptr.lives <= 0)
                    {
                        gameStarted = false;
                        gameOver = true;
                        MeterRotatorScript.ptr.RotateMeterOut();
                        MainCamera.ptr.CameraOut();
                        Timer.ptr.EndClock();

                        // The high-score display and leaderboard update happen only when this
                        // game's score beats the stored one.
                        if (ScoreManager.ptr.score > ScoreManager.ptr.storedScore)
                        {
                            yield return new WaitForSeconds(2f);

                            HighScoreScript.ptr.HighScoreAppear();
                            GooglePlay.ptr.UpdateLeaderboardMain();

                            yield return new WaitForSeconds(1f);
                        }

                        yield return new WaitForSeconds(2f);

                        AudioManager.ptr.PlayGameOverSound();

                        GameOverScript.ptr.GameOverAppear();

                        yield return new WaitForSeconds(2f);

                        GameOverScript.ptr.GameOverDisappear();

                        yield return new WaitForSeconds(2f);

                        TitleTextScript.ptr.TitleTextIn();

                        // Ads alternate between games. After a game without one, an ad shows if
                        // the score reached 50 or at least three games have been played; after a
                        // game with one, the flag is cleared instead. With scores under 50, games
                        // 3 and 5 show an ad and game 4 does not.
                        if (!adShownInPrevGame)
                        {
                            if (ScoreManager.ptr.score >= 50)
                            {
                                yield return new WaitForSeconds(1.5f);
                                AdsManager.ptr.ShowRewardedAd();
                                adShownInPrevGame = true;
                            }
                            else
                            {
                                if (gamesPlayedCount >= 3)
                                {
                                    yield return new WaitForSeconds(1.5f);
                                    AdsManager.ptr.ShowRewardedAd();
                                    adShownInPrevGame = true;
                                }
                            }
                        }
                        else
                        {
                            adShownInPrevGame = false;

                            // In a game that skipped the ad, the rate page opens once per session
                            // from the fifth game, while the saved rated flag is 0.
                            if (gamesPlayedCount >= 5)
                            {
                                if (ZPlayerPrefs.GetInt("FourTilesRatedOnce") == 0 && !ratePageShownInSession)
                                {
                                    RatePage.ptr.gameObject.SetActive(true);
                                    ratePageShownInSession = true;
                                }
                            }
                        }

                        if (ScoreManager.ptr.score > ScoreManager.ptr.storedScore)
                        {
                            ZPlayerPrefs.SetInt("FourTilesStoredScore", ScoreManager.ptr.score);
                            ZPlayerPrefs.Save();
                        }

                        yield return new WaitForSeconds(1.5f);

                        UIScript.ptr.MenuPopoutMain();

                        
                    }

                    Timer.ptr.killTimerSlider = true;
                    feverOut = false;
                    TriangleBurst.ptr.gameObject.SetActive(true);

                    // The extra pause runs only if the game continues; after game over the loop
                    // stops at its next condition check.
                    if(!gameOver)
                    {
                        yield return new WaitForSeconds(sequenceGapInternal * 0.85f);
                    }
                }
            }
            else
            {
                // Timeout branch: it costs a life like a wrong answer but leaves the combo counter
                // and bar alone, and its game-over steps match the wrong-answer branch.
                LivesManager.ptr.ProcessLives();
                GreenRectScript.ptr.EnableRedRect();
                CamRotatorScript.ptr.CameraWobble();
                AudioManager.ptr.PlayWrongSeqSound();

                if (LivesManager.ptr.lives == 0)
                {
                    gameStarted = false;
                    gameOver = true;
                    MeterRotatorScript.ptr.RotateMeterOut();
                    MainCamera.ptr.CameraOut();
                    Timer.ptr.EndClock();

                    if (ScoreManager.ptr.score > ScoreManager.ptr.storedScore)
                    {
                        yield return new WaitForSeconds(2f);

                        HighScoreScript.ptr.HighScoreAppear();
                        GooglePlay.ptr.UpdateLeaderboardMain();

                        yield return new WaitForSeconds(1f);
                    }

                    yield return new WaitForSeconds(2f);

                    AudioManager.ptr.PlayGameOverSound();

                    GameOverScript.ptr.GameOverAppear();

                    yield return new WaitForSeconds(2f);

                    GameOverScript.ptr.GameOverDisappear();

                    yield return new WaitForSeconds(2f);

                    TitleTextScript.ptr.TitleTextIn();

                    if (!adShownInPrevGame)
                    {
                        if (ScoreManager.ptr.score >= 50)
                        {
                            yield return new WaitForSeconds(1.5f);
                            AdsManager.ptr.ShowRewardedAd();
                            adShownInPrevGame = true;
                        }
                        else
                        {
                            if (gamesPlayedCount >= 3)
                            {
                                yield return new WaitForSeconds(1.5f);
                                AdsManager.ptr.ShowRewardedAd();
                                adShownInPrevGame = true;
                            }
                        }
                    }
                    else
                    {
                        adShownInPrevGame = false;

                        if (gamesPlayedCount >= 5)
                        {
                            if (ZPlayerPrefs.GetInt("FourTilesRatedOnce") == 0 && !ratePageShownInSession)
                            {
                                RatePage.ptr.gameObject.SetActive(true);
                                ratePageShownInSession = true;
                            }
                        }
                    }

                    if (ScoreManager.ptr.score > ScoreManager.ptr.storedScore)
                    {
                        ZPlayerPrefs.SetInt("FourTilesStoredScore", ScoreManager.ptr.score);
                        ZPlayerPrefs.Save();
                    }

                    yield return new WaitForSeconds(1.5f);

                    UIScript.ptr.MenuPopoutMain();


                }

                if(!gameOver)
                {
                    yield return new WaitForSeconds(sequenceGapInternal * 0.85f);
                }

            }

            // Runs every round, right or wrong, so the gap indices follow difficulty as soon as it
            // reaches a listed value.
            UpdateSequenceGap();
            UpdatePlaybackGap();

            // In fever mode up to difficulty 14 the pause is half the table value, so 2 s becomes
            // 1 s. Above 14 in fever mode the previous value is kept, and outside fever the full
            // value is restored.
            if (ComboManager.ptr.isFeverMode)
            {
                if (difficulty <= 14)
                {
                    sequenceGapInternal = sequenceGap[seqGapIndex] * 0.5f;
                }
            }
            else
            {
                sequenceGapInternal = sequenceGap[seqGapIndex];
            }

            // Reorders tiles while the lists still hold this round's entries, then resets
            // per-round state so the next pass starts with empty patterns and no entries.
            Timer.ptr.EndClock();
            ManipulateArray();
            playerSequenceCount = 0;
            isSixTileSequence = false;
            currentPattern.Clear();
            playerSequencePattern.Clear();

        }
        yield return null;
    }

    /// <summary>
    /// Only prepares a new game and is ignored while one runs; clearing gameOver lets Update start
    /// GameSequence on the next frame.
    /// </summary>
    public void Play()
    {
        if (!gameStarted)
        {
            isSixTileSequence = false;

            gameOver = false;
            LivesManager.ptr.ResetLives();

            difficulty = 0;
            ScoreManager.ptr.ResetScore();

            // Counts games for the ad and rate-page thresholds in GameSequence.
            gamesPlayedCount++;

            seqGapIndex = 0;
            playbackGapIndex = 0;

            ScoreText.ptr.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Starts GameSequence once per game. It sets gameStarted first so later frames do not start a
    /// second copy. GameSequence sets gameOver at the end, so nothing restarts until Play runs
    /// again.
    /// </summary>
    void Update()
    {
        if (!gameStarted && !gameOver)
        {
            gameStarted = true;
            StartCoroutine("GameSequence");
        }
    }
}
