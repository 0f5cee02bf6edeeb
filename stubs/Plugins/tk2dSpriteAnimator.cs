// Stand-in for 2D Toolkit (not the real plug-in): tk2dSpriteAnimator; keeps the frame it was told to play from.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    private bool playing;
    private int currentFrame;

    public bool Playing
    {
        get { return playing; }
    }

    public int CurrentFrame
    {
        get { return currentFrame; }
    }

    public void PlayFromFrame(int frame)
    {
        currentFrame = frame;
        playing = true;
    }
}
