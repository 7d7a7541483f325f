using System;

/// <summary>
/// An actor whose resources another actor uses. isOnlyResource marks an actor loaded only for its
/// resources, never spawned itself.
/// </summary>
[Serializable]
public class ActorSharedResource
{
    public string actor;
    public bool isOnlyResource;
}
