/*
 * Displays smoothed frame time and frames per second in a UI text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPS : MonoBehaviour
{
    public Text fps_text;
    private float deltaTime = 0.0f;

    private void Start()
    {
        fps_text.color = Color.white;
    }

    void Update()
    {
        // An exponential moving average that moves 10% toward each new delta: 0.02 and 0.03 give
        // 0.021 s, about 21 ms and 47.6 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        fps_text.text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
    }
}
