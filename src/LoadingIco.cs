/*
 * Pins a loading icon to a spawner's transform and remembers which character id it stands for.
 * SetSpawner uses the first entry of the spawn list and a caller-given offset; SetPlayerSpawner
 * uses the player id and a fixed 0.5 upward offset. A null or empty target clears the follow
 * target and leaves CharId unchanged.
 */
using UnityEngine;

public class LoadingIco : MonoBehaviour
{
    public UIFollowTarget followTarget;

    int _charId;

    public int CharId
    {
        get { return _charId; }
    }

    void Awake()
    {
        if (followTarget == null)
        {
            if (Global.DEBUG) Debug.LogError("LoadingIco component not bind!");
        }
    }

    public void SetSpawner(Spawner target, Vector3 targetOffset)
    {
        if (target == null || target.SpawnList == null || target.SpawnList.Count == 0)
        {
            followTarget.Target = null;
            return;
        }
        _charId = target.SpawnList[0].id;

        followTarget.Target = target.transform;
        followTarget.targetOffset = targetOffset;
        // Places the icon at once, before the follower's next update.
        followTarget.UpdatePos();
    }
    public void SetPlayerSpawner(PlayerSpawner target)
    {
        if (target == null)
        {
            followTarget.Target = null;
            return;
        }
        _charId = target.playerId;

        followTarget.Target = target.transform;
        followTarget.targetOffset = new Vector3(0f, 0.5f, 0f);
        followTarget.UpdatePos();
    }
}
