/*
 * Holds an actor's serialized texture arrays, releases the main textures on Unload, and parses a
 * trailing digit from a name as an index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorTextures : MonoBehaviour
{
    public static int GetPCIndex(string pIName)
    {
        int Count = pIName.Length;

        // Only the last character is parsed, so "pc3" gives 3 and "pc12" gives 2. A name ending in
        // a non-digit makes int.Parse throw, and an empty name makes Substring throw.
        string Index = pIName.Substring(pIName.Length - 1, 1);


        return int.Parse(Index);
    }

    public Texture2D[] textureList;
    public Texture2D[] paletteColorTextureList;
    public Texture2D[] alphaTextureList;

    private List<Texture2D> _textureList = new List<Texture2D>();
    private List<Texture2D> _paletteColorTextureList = new List<Texture2D>();
    private List<Texture2D> _alphaTextureList = new List<Texture2D>();

    private string _bundleName = string.Empty;

    public void Unload()
    {

        // Only textureList is released; the palette and alpha arrays stay loaded.
        for (int i = 0; i < textureList.Length; ++i)
        {
            Texture2D texture = textureList[i];
            Resources.UnloadAsset(texture);
        }
    }
}
