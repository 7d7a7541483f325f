/*
 * Base for game systems: each lifecycle hook is an empty virtual, so subclasses override only the
 * ones they use.
 */
using UnityEngine;

public abstract class GameSystem
{
    protected GameSystem() { }

	public virtual void Init() { }

	public virtual void OnLogin(bool isInit) { }

	public virtual void OnStart(bool isInit) { }

	public virtual void OnLogout() { }

    public virtual void Unit() { }

	public virtual void Save() { }

	public virtual void Destroy() { }
}
