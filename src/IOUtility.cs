/*
 * Declares IOUtility as a class with no members.
 */
using UnityEngine;

public class IOUtility
{

}
