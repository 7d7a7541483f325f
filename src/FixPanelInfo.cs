/*
 * Serializable link from a PanelType to an array of Vector3 positions, which is null until
 * assigned.
 */
using System;
using UnityEngine;

[Serializable]
public struct FixPanelInfo
{
    public PanelType panelType;
    public Vector3[] position;
}
