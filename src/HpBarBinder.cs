/*
 * Spawns one HpBar from a prefab under the HUD root for this object's ActorBasicState. It then
 * mirrors this component's enable state onto the bar and destroys the bar together with this
 * object.
 */
using UnityEngine;

[RequireComponent(typeof(ActorBasicState))]
public class HpBarBinder : MonoBehaviour
{
    public GameObject hpBarPrefab;
    public Transform target;

    private GameObject _hpBarGo;
    void Start()
    {
        if (HUDRoot.go == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to find HUDRoot.");
            }
            return;
        }

        if (hpBarPrefab == null)
        {
            Debug.LogWarning("HpBar prefab is invalid!");
            return;
        }

        _hpBarGo = NGUITools.AddChild(HUDRoot.go, hpBarPrefab);
        HpBar hpBar = _hpBarGo.GetComponent<HpBar>();
        hpBar.SetActor(GetComponent<ActorBasicState>());
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so on the first enable the bar does not exist yet and
        // nothing happens.
        if (_hpBarGo != null)
        {
            _hpBarGo.SetActive(true);
        }
    }

    void OnDisable()
    {
        if (_hpBarGo != null)
        {
            _hpBarGo.SetActive(false);
        }
    }

    void OnDestroy()
    {
        if (_hpBarGo != null)
        {
            Destroy(_hpBarGo);
        }
    }
}
