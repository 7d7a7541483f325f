using UnityEngine;

/// <summary>
/// The hot-spring scene of the spa panel: Play(true) shows the bathing scene, Play(false) puts
/// back the idle one.
/// </summary>
public class SpaScene : MonoBehaviour
{
    public GameObject[] bathingObjects;
    public GameObject[] idleObjects;

    public void Play(bool isBathing)
    {
        SetActive(bathingObjects, isBathing);
        SetActive(idleObjects, !isBathing);
    }

    static void SetActive(GameObject[] objects, bool active)
    {
        if (objects == null)
        {
            return;
        }
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i] != null)
            {
                objects[i].SetActive(active);
            }
        }
    }
}
