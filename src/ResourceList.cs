/*
 * A component that holds asset and material references. Unload releases each listed asset through
 * Resources.UnloadAsset. Load assigns each material's main texture and its _AlphaTex texture, when
 * it has that property, back to the values it already holds, and logs the time taken.
 */
using UnityEngine;

public class ResourceList : MonoBehaviour
{
    public Object[] resourceList;
    public const string ALPHA_TEXTURE = "_AlphaTex";

    public void Unload()
    {
        for (int i = 0; i < resourceList.Length; ++i)
            Resources.UnloadAsset(resourceList[i]);
    }

    public void Load()
    {
        float timeS = Time.realtimeSinceStartup;
        // Fails if materialList is null; each entry is used as the material to update.
        for (int i = 0; i < materialList.Length; ++i)
        {
            Material material = materialList[i];
            material.mainTexture = materialList[i].mainTexture;

            if (material.HasProperty(ALPHA_TEXTURE))
            {
                Texture alphaTex = material.GetTexture(ALPHA_TEXTURE);
                material.SetTexture(ALPHA_TEXTURE, alphaTex);
            }
        }

        if (Global.LOG)
            UnityEngine.Debug.Log("Finish restore material, cost: " + (Time.realtimeSinceStartup - timeS));
    }

    public Material[] materialList;
}
