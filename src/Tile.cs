/*
 * While input is enabled, a press on this tile lights it, plays the clip for its parent's tag, and
 * records tileSequenceID in the player's answer and tap count.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    public int tileSequenceID;

    public void ShowCurrentTile()
    {
        GetComponent<Animator>().SetTrigger("Light");
    }

    void OnMouseDown()
    {
        if (GameController.ptr.inputEnabled)
        {
            ShowCurrentTile();
            AudioManager.ptr.PlayAudioForTile(transform.parent.tag);
            GameController.ptr.playerSequencePattern.Add(tileSequenceID);
            GameController.ptr.playerSequenceCount++;
        }
    }
}
