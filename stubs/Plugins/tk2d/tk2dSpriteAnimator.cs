// Stand-in of 2D Toolkit's tk2dSpriteAnimator and tk2dSpriteCollectionData (not the library): renderers; nothing is drawn or played.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public void Play() { }

    public void Stop() { }
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
