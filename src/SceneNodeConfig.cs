/*
 * Registers its navigation node positions with GameSceneManager at Awake unless the list is empty,
 * clears that registration on destroy, and draws each node as a small white sphere in the editor
 * when selected.
 */
using UnityEngine;

public class SceneNodeConfig : MonoBehaviour
{
    public Vector3[] nodeList;//导航路径的节点

    void Awake()
    {
        if (nodeList.Length == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Scene node config node list is empty!");
            }

            return;
        }

        Singleton<GameSceneManager>.Instance.SetNodeConfig(this);
    }

    void OnDestroy()
    {
        GameSceneManager mgr = Singleton<GameSceneManager>.Instance;
        if (mgr != null)
        {
            mgr.SetNodeConfig(null);
        }
    }

    void OnDrawGizmosSelected()
    {
        float radius = 0.1f;
        Gizmos.color = Color.white;
        for (int i = 0; i < nodeList.Length; ++i)
        {
            Gizmos.DrawSphere(nodeList[i], radius);
        }
    }
}
