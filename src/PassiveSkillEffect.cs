/*
 * Serializable id and effect string; the effect is null until assigned.
 */
using System;

[Serializable]
public struct PassiveSkillEffect
{
    public int id;
    public string effect;
}
