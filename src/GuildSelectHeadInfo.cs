/*
 * A selectable character head. UpdateCharacterHead stores the character and moves the head under a
 * target transform. A click then raises ChoseEvent with that character's id.
 */
using UnityEngine;

/// <summary>
/// 可选择的角色头像
/// </summary>
public class GuildSelectHeadInfo : MonoBehaviour
{
    /// <summary>
    /// 人物信息
    /// </summary>
    private SelectCharacter _info;

    private Transform _cachedTransform;

    /// <summary>
    /// 人物id
    /// </summary>
    public int CharId
    {
        get { return (null == _info) ? 0 : _info.CharId; }
    }

    /// <summary>
    /// 选中回调
    /// </summary>
    public event Callback<int> ChoseEvent;

    void Awake()
    {
        // UpdateCharacterHead uses this cached transform, so it must not run before Awake.
        _cachedTransform = transform;
    }

    /// <summary>
    /// 更新显示
    /// </summary>
    public void UpdateCharacterHead(SelectCharacter selectCharacter, Transform target)
    {
        _info = selectCharacter;
        _cachedTransform.parent = target;
        // This places the head at the target's origin, so each target acts as a slot for one head.
        _cachedTransform.localPosition = Vector3.zero;
    }

    public void OnSelectClick()
    {
        if (null != ChoseEvent)
            ChoseEvent(_info.CharId);
    }
}
