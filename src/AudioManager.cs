/*
 * Plays sound clips through this object's AudioSource, loading each one from Resources by name on
 * every call. Most methods play one fixed clip. Tile sounds come from a folder chosen by
 * audioSetIndex, which changes only when UpdateAudioSet recomputes it from the score.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager ptr;

    public int audioSetCount;

    private int audioSetIndex;

    void Awake()
    {
        ptr = this;
    }

    private void Play(string clipName)
    {
        GetComponent<AudioSource>().PlayOneShot(Resources.Load<AudioClip>(clipName));
    }

    /// <summary>
    /// The tile's tag picks its clip in the current sound set.
    /// </summary>
    public void PlayAudioForTile(string tileTag)
    {
        Play("Set" + audioSetIndex + "/" + tileTag);
    }

    /// <summary>
    /// Moves to the next sound set every audioSetChangeFreq points.
    /// </summary>
    public void UpdateAudioSet()
    {
        // Both divisors must be above zero. Example: score 25, change frequency 10 and 3 sets give
        // 25 / 10 = 2, then 2 % 3 = 2, so Set2; score 30 wraps round to Set0.
        audioSetIndex = ScoreManager.ptr.score / GameController.ptr.audioSetChangeFreq % audioSetCount;
    }

    public void PlayStartGameSound()
    {
        Play("StartGame");
    }

    public void PlayPlatformSpinSound()
    {
        Play("PlatformSpin");
    }

    public void PlayTileRiseSound()
    {
        Play("TileRise");
    }

    public void PlayTileTraverseSound()
    {
        Play("TileTraverse");
    }

    public void PlayTileLandSound()
    {
        Play("TileLand");
    }

    public void PlayCorrectSeqSound()
    {
        Play("CorrectSeq");
    }

    public void PlayComboSound()
    {
        Play("Combo");
    }

    public void PlayWrongSeqSound()
    {
        Play("WrongSeq");
    }

    public void PlayGameOverSound()
    {
        Play("GameOver");
    }
}
