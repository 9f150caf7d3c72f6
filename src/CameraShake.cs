/*
 * Singleton camera shake on a countdown. Shake sets the amplitude and duration, and each Update
 * jitters the local position and z tilt around the position captured on enable, snapping back once
 * the time runs out.
 */
using UnityEngine;
using AFramework;

/// <summary> For shake camera </summary>
public class CameraShake : SingletonMono<CameraShake> {
    public bool Is2D = false;

    private float shakeDuration;
    private float shakeAmount;
    private Vector3 originalPos;

    void OnEnable()
    {
        originalPos = transform.localPosition;
    }

    void Update()
    {
        // At time scale zero the shake freezes without counting down.
        if (Time.timeScale == 0)
        {
            return;
        }

        if (shakeDuration > 0)
        {
            transform.localPosition = originalPos + (Is2D ? (Vector3)Random.insideUnitCircle : Random.insideUnitSphere) * shakeAmount;
            Vector3 v = Vector3.zero;
            // The tilt is a random 0 to amplitude degrees on z only, so with amplitude 0.04 it
            // stays under 0.04 degrees.
            v.z = Random.value * shakeAmount;
            transform.localEulerAngles = v;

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
        shakeDuration = 0f;
        transform.localPosition = originalPos;
    }

    public bool IsShaking()
    {
        return shakeDuration > 0f;
    }
}
