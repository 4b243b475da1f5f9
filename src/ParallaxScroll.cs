/*
 * Holds layer transforms with per-layer move speeds; Start and Update do nothing with them.
 */
using UnityEngine;

[System.Serializable]
public class WDParallaxLayerSpeed
{
    public UnityEngine.Transform layer;
    public float move_speed;
}

public class ParallaxScroll : MonoBehaviour
{
    [SerializeField]
    public WDParallaxLayerSpeed[] parallax_layers;

    void Start()
    {

    }

    void Update()
    {
    }
}
