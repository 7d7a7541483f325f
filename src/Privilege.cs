/*
 * Serializable pairing of an int id with an int value.
 */
using System;

[Serializable]
public struct Privilege
{
    public int id;
    public int value;
}
