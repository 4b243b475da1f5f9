/*
 * Bobs a letter up and down. ShowCombo restarts the angle at startAngle and runs a per-frame
 * coroutine until StopCombo clears isActive and stops it. Giving letters different start angles
 * staggers them into a wave.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadingLetter : MonoBehaviour
{
    public bool isActive;
    public float startAngle;

    private float angle;
    private float angleRot;
    private float range = 0.7f;
    private float rangeRot = 10;
    private float rate = 0.1f;
    private float rateRot = 0.05f;
    private Transform rTransform;

    public void Start()
    {
        ShowCombo();
    }

    public void ShowCombo()
    {
        angle = startAngle;
        isActive = true;
        // Started by name so that StopCombo can stop it by the same name.
        StartCoroutine("HandleUpdate");
    }

    public void StopCombo()
    {
        isActive = false;
        StopCoroutine("HandleUpdate");
    }

    void Awake()
    {
        rTransform = transform;
    }


    IEnumerator HandleUpdate()
    {
        while (isActive)
        {
            angle += rate;
            // Each frame the angle grows by 0.1, and y = sin(angle) × 0.7 − 3.3 keeps it between
            // −4.0 and −2.6; x and z stay as they are.
            rTransform.localPosition = new Vector3(rTransform.localPosition.x, Mathf.Sin(angle) * range - 3.3f, rTransform.localPosition.z);
            yield return new WaitForEndOfFrame();
        }
    }
}
