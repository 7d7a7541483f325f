using System;
using UnityEngine;

/// <summary>
/// One hot spring: the ticket it takes and the buff it gives.
/// </summary>
[Serializable]
public class SpringConfig
{
    [SerializeField] int _id;
    [SerializeField] int _ticket;
    [SerializeField] int _buff;

    public int Id { get { return _id; } }
    public int Ticket { get { return _ticket; } }
    public int Buff { get { return _buff; } }
}
