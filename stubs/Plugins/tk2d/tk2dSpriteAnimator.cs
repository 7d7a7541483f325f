// Stand-in of 2D Toolkit's tk2dSpriteAnimator and tk2dSpriteCollectionData (not the library): renderers, kept as plain state.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
    public bool Playing { get; private set; }

    public void Play() { Playing = true; }

    public void Stop() { Playing = false; }
}

public class tk2dSpriteCollectionData : MonoBehaviour { }
