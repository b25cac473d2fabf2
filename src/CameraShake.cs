/*
 * Shakes the camera's local position and z-rotation for a set time, then snaps back to the
 * position captured when the component was enabled. Shake sets amplitude and duration, Update
 * counts the duration down each unpaused frame, and StopShake ends the shake at once.
 */
using UnityEngine;
using System;
using AFramework;

public class CameraShake : SingletonMono<CameraShake>
{

    public bool Is2D = false;

    private float shakeDuration = 0f;
    private float shakeAmount = 0f;
    private Vector3 originalPos;

    void OnEnable()
    {
        originalPos = transform.localPosition;
    }

    void Update()
    {
        // While the game is paused the shake neither moves nor runs down, resuming on unpause.
        if (Time.timeScale == 0f)
        {
            return;
        }


        if (shakeDuration > 0)
        {
            transform.localPosition = originalPos + (Is2D ? (Vector3)UnityEngine.Random.insideUnitCircle : UnityEngine.Random.insideUnitSphere) * shakeAmount;
            Vector3 rotation = Vector3.zero;
            rotation.z = UnityEngine.Random.value * shakeAmount;
            transform.localEulerAngles = rotation;
            shakeDuration -= Time.deltaTime;
        }
        else
        {
            shakeDuration = 0f;
            transform.localPosition = originalPos;
            transform.localEulerAngles = Vector3.zero;
        }
    }

    public void Shake(float amplitude, float duration)
    {
        shakeAmount = amplitude;
        shakeDuration = duration;
    }

    public void StopShake()
    {
        shakeDuration = 0;
        transform.localPosition = originalPos;
    }

    public bool IsShaking()
    {
        return shakeDuration > 0.0f;
    } 
}
