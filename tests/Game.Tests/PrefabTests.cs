/*
 * Loads a prefab from an asset bundle beside this source file and checks that the loaded template
 * stays inert while each Instantiate yields an awakened copy referring into itself. Holder counts
 * its Awake calls and keeps one reference inside the prefab and one outside it.
 */
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

public class PrefabTests
{
    public class Holder : MonoBehaviour
    {
        public Transform child;
        public Holder row;
        public int awakeCount;

        void Awake() { awakeCount++; }
    }

    [Fact]
    public void PrefabFileLoadsAsTemplateAndInstancesReferenceTheirOwnCopy()
    {
        EngineHost.Reset();
        AssetBundle folder = AssetBundle.LoadFromFile(Path.Combine(Folder(), "Prefabs"));
        try
        {
            GameObject prefab = folder.LoadAsset<GameObject>("Holder");
            Holder template = prefab.GetComponent<Holder>();
            Assert.Equal(0, template.awakeCount);
            Assert.Same(prefab.transform.Find("Slot"), template.child);
            // The loaded template is not part of the scene, so no Holder is found.
            Assert.Null(Object.FindObjectOfType<Holder>());

            Holder first = Object.Instantiate(template), second = Object.Instantiate(template);

            Assert.Same(first.transform.Find("Slot"), first.child);
            Assert.Same(second.transform.Find("Slot"), second.child);
            Assert.NotSame(first.child, second.child);
            // row is not remapped: both copies still point at the template's Row object, which was
            // never awakened.
            Assert.Same(template.row, second.row);
            Assert.Equal("Row", template.row.name);
            Assert.Equal(1, first.awakeCount);
            Assert.Equal(1, second.awakeCount);
            Assert.Equal(0, template.row.awakeCount);
        }
        finally { folder.Unload(true); }
    }

    /// <summary>
    /// CallerFilePath fills in this source file's path at compile time, so the bundle is looked up
    /// next to it.
    /// </summary>
    static string Folder([CallerFilePath] string file = null) { return Path.GetDirectoryName(file); }
}
