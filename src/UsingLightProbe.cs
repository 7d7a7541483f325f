/*
 * Makes the attached renderer blend light probes from Start, in edit mode as well.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Renderer))]
[ExecuteInEditMode]
public class UsingLightProbe : MonoBehaviour
{
    private void Start()
    {
        Renderer renderer = GetComponent<Renderer>();
        renderer.lightProbeUsage = LightProbeUsage.BlendProbes;
    }
}
