/*
 * Only stores inspector lists: a list of transforms plus left and right integer position lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdaptiveIphoneX : MonoBehaviour {
    public List<Transform> needApdativeTrans;
    public List<int> leftPosition;
    public List<int> rightPosition;
}
