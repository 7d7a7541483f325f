/*
 * Previews parallax in the editor as well as in play mode. On enable it records each layer's
 * position. Each Update places every layer at that recorded position, shifted on x by cameraOffset
 * times its parallaxScale. On disable or destroy it puts the recorded positions back.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BackgroundParallaxSimulator : MonoBehaviour 
{
    [System.Serializable]
    public class ParallaxLayer
    {
        public Transform transform;
        public float parallaxScale;
    }

    public List<ParallaxLayer> layers;
    /// <summary>
    /// The distance for simulate changed
    /// </summary>
    public float cameraOffset;

    /// <summary>
    /// Filled by InitPosition in layer order, so index i belongs to layers[i].
    /// </summary>
    Vector3[] initalPositions;

	// Use this for initialization
    void Awake()
    {
	
	}

	void Start ()
    {
        
	}

    void OnEnable()
    {
        InitPosition();
    }

    void OnDisable()
    {
        ResetPosition();
    }

    void OnDestroy()
    {
        ResetPosition();
    }

    private void InitPosition()
    {
        // With no layers the array stays unset, and ResetPosition then returns early.
        if (layers.Count == 0)
        {
            return;
        }

        initalPositions = new Vector3[layers.Count];
        for (int i = 0; i < layers.Count; i++)
        {
            initalPositions[i] = layers[i].transform.position;
        }
    }

    private void ResetPosition()
    {
        if (initalPositions == null || initalPositions.Length == 0)
            return;
        for (int i = 0; i < layers.Count; i++)
        {
            layers[i].transform.position = initalPositions[i];
        }
    }

    void Update()
    {
        if (layers.Count == 0)
        {
            return;
        }
        for (int i = 0; i < layers.Count; i++)
        {
            var layer = layers[i];
            // For example, cameraOffset 10 and parallaxScale 0.5 place the layer 5 units right of
            // its recorded position.
            float newPosX = cameraOffset * layer.parallaxScale;
            Vector3 offset = new Vector3(newPosX, 0, 0);
            layer.transform.position = initalPositions[i] + offset;
        }
    }
}
