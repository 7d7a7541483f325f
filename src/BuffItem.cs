/*
 * Displays one buff icon. Init binds a Buff and loads its icon into both the icon and mask
 * sprites. Tick, called repeatedly, grows the mask fill with elapsed time and starts a flicker
 * tween near expiry. Clear unbinds the buff. Both Init and Clear show or hide the item by moving
 * the root widget's alpha through the Alpha property.
 */
using System;
using UnityEngine;

public class BuffItem : MonoBehaviour
{
    public UIWidget buffRootWidgt;
    public UISprite imgBuff;
    public UISprite imgMask;
    public UIPlayTween buffFlicker;
    public UILabel labelOverlayCount;

    private Buff _buff;
    private int _index;
    private bool _isFlickering;
    public float flickerTime = 2f;
    private Transform _cachedTransform;
    private float _alpha = 1f;

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public float Alpha
    {
        get { return _alpha; }
        // An unchanged value skips the widget write, so repeated Init or Clear calls do nothing
        // extra.
        private set
        {
            if (_alpha == value)
            {
                return;
            }
            _alpha = value;
            buffRootWidgt.alpha = _alpha;
        }
    }

    public int GetBuffId()
    {
        return _buff == null ? 0 : _buff.Id;
    }

    public Transform CachedTransform
    {
        get
        {
            return transform;
        }
    }

    private void Awake()
    {
        if (imgBuff == null || imgMask == null || buffFlicker == null || buffRootWidgt == null || labelOverlayCount == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("BuffItem component not bind!");
            }
        }

        Alpha = 0.004f;
        _cachedTransform = transform;
    }

    public void Clear()
    {
        Alpha = 0.004f;
        _buff = null;
        _index = 0;
    }

    public void Init(Buff buff, int index)
    {
        Alpha = 1;
        _buff = buff;
        _index = index;

        ResourceConfig config = null;
        // When no resource is found, both sprites keep whatever icon they showed before.
        var resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Buff, _buff.Id, out config);
        if (resource != null)
        {
            imgBuff.atlas = config.IconAtlas;
            imgBuff.spriteName = resource.iconSprite;
            imgMask.atlas = config.IconAtlas;
            imgMask.spriteName = resource.iconSprite;
        }
        
        // The count appears only for stackable buffs: MaxOverlayCount 5 with OverlayCount 3 shows
        // "3", and MaxOverlayCount 1 shows nothing.
        labelOverlayCount.text = _buff.MaxOverlayCount > 1 ? _buff.OverlayCount.ToString() : string.Empty;
        imgMask.fillAmount = 0;
        // Resetting the flag lets Tick start the flicker again for the newly bound buff.
        _isFlickering = false;
    }

    public void Tick()
    {
        if (_buff == null || _buff.DurationLeft <= 0)
        {
            return;
        }
        
        // The fill is the elapsed share of CurDuration, rising toward 1 as DurationLeft falls.
        imgMask.fillAmount = 1 - _buff.DurationLeft / _buff.CurDuration;

        // The flag makes PlayForward run once per Init, on the first tick where DurationLeft is at
        // or under flickerTime.
        if (!_isFlickering && _buff.DurationLeft <= flickerTime)
        {
            _isFlickering = true;
            buffFlicker.PlayForward();
        }
    }
}
