/*
 * Grows and shrinks the object's scale every frame between 1 and 1.2 once a short start delay has
 * passed. Stop freezes the scale, and disabling the component sets it to zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BouncingCheckers : MonoBehaviour {
    float rate;
    bool active = false;
    Vector3 scale;

    public Vector3 new_scale() {
        // Uses the absolute sine, so rate 0 gives scale 1 and rate near 1.57 gives about 1.2.
        scale = Vector3.one * (1f + (0.2f) * Mathf.Abs(Mathf.Sin(rate)));
        rate += 0.07f;
        return scale;
    }

    public void Start() {
        StartCoroutine("StartWithDelay");
    }

    public void Stop() {
        active = false;
    }


    IEnumerator StartWithDelay()
    {
        yield return new WaitForSeconds(0.01f);
        Reset();
        active = true;
    }

    public void Reset() {
        rate = 0f;
    }

    private void Update() {
        if(active) {
            transform.localScale = new_scale();
        }

    }

    void OnDisable() {
        transform.localScale = Vector3.zero;
    }
}
