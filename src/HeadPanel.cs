/*
 * Base class for head panels: Awake and OnDestroy forward to the virtual Awake1 and Destroy1, and
 * each member here is an empty hook for subclasses to override.
 */
using UnityEngine;

public class HeadPanel : MonoBehaviour {

    void Awake () {
        Awake1();
    }

    void OnDestroy () {
        Destroy1();

    }

    public virtual void Awake1()  {
    }

    public virtual void Destroy1()  {
    }

    public virtual void SetPlayerInfo(Camp type, long playerId, CharacterSyncInfo character, int characterId, Transform target, Vector3 targetOffset, int depth) {
    }

    public virtual void ReleaseFollowTarget() {
    }

}
