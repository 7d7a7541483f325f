/*
 * Shifts each layer horizontally by a share of the camera's x movement since the last applied
 * frame. It eases toward that shift with Lerp, so layers with different parallaxScale values
 * scroll at different rates.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Background parallax script
/// </summary>
public class BackgroundParallax : MonoBehaviour 
{
    [System.Serializable]
    public class ParallaxLayer
    {
        public Transform transform;
        public float parallaxScale;
    }

    /// <summary>
    /// Target parallax layer list
    /// </summary>
    public List<ParallaxLayer> layers;
    /// <summary>
    /// Transform smoothing time
    /// </summary>
    public float smoothing;

    private Transform cam;
    private Vector3 previousCamPos;

    private const float Epsilon = 0.001f;

	// Use this for initialization
	void Awake ()
    {
        cam = Camera.main.transform;
        previousCamPos = cam.position;
	}

    void LateUpdate()
    {
        if (layers.Count == 0)
        {
            return;
        }
        float delta = cam.position.x - previousCamPos.x;
        // Moves under 0.001 units are skipped without updating previousCamPos, so small moves add
        // up until they pass the threshold.
        if (Mathf.Abs(delta) < Epsilon)
        {
            return;
        }

        for (int i = 0; i < layers.Count; i++)
        {
            var layer = layers[i];
            float parallax = delta * layer.parallaxScale;
            float newPosX = layer.transform.position.x + parallax;
            Vector3 smoothPos = new Vector3(newPosX, layer.transform.position.y, layer.transform.position.z);
            // The Lerp factor is smoothing * deltaTime. With smoothing 10 at 60 fps, the layer
            // covers about a sixth of the parallax step. The rest is dropped because
            // previousCamPos is reset below; a factor above 1 is clamped to the full step.
            layer.transform.position = Vector3.Lerp(layer.transform.position, smoothPos, smoothing * Time.deltaTime);
        }
        previousCamPos = cam.position;
    }
}
