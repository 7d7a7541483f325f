/*
 * Static parsing entry points for configuration text: dictionaries keyed by a named field, integer
 * lists split on a separator, scalars, objects and arrays. As written, each method ignores its
 * arguments and returns null, zero or a default struct.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigLoader {
    public static Dictionary<T1, T> Load<T1, T>(string path, string mainKey) where T : class, new() {
        return null;
    }

    public static int[] Split(string text, char separater) {
        return null;
    }

    public static int ParseInt(string text) {
        return 0;
    }

    public static float ParseFloat(string text) {
        return 0f;
    }

    public static T Parse<T>(string text) where T : class, new() {
        return null;
    }

    /// <summary>
    /// new T() on a struct yields a value with every field set to its default.
    /// </summary>
    public static T ParseStruct<T>(string text) where T : struct {
        return new T();

    }

    public static T[] ParseArray<T>(string text) where T : class, new() {
        return null;
    }

    public static T[] ParseArrayOfStruct<T>(string text) where T : struct {
        return null;
    }
}
