/*
 * Serializable pairing of an int id with an int value.
 */
using System;

[Serializable]
public struct IdPair
{
    public int id;
    public int value;
}
