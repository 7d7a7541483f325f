/*
 * Base for camp list items: holds an id and group numbers for subclasses and exposes Id. Every
 * Init and UpdateInfo overload here is an empty virtual that subclasses override.
 */
using UnityEngine;

public class CampBaseItem : MonoBehaviour
{
    protected int _id;
    protected int _mainGroup;
    protected int _group;
    public int Id
    {
        get { return _id; }
    }

    void Awake()
    {
    }

    public virtual void Init(CampVo campVo)
    {

    }

    public virtual void Init(CampVoExtend campVo)
    {
    }

    public virtual void UpdateInfo(CampVo campVo)
    {

    }

    public virtual void UpdateInfo(CampVoExtend campVo)
    {

    }

}
