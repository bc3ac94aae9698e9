/*
 * Jitters the main camera around its starting local position while shouldShake is set, then
 * restores it and resets the countdown so each Shake lasts as long again.
 */
using UnityEngine;

public class CameraShaker : MonoBehaviour
{
    public Transform myCamera;
    public bool shouldShake;
    public float power = 0.5f;
    public float duration = 1f;
    public float slowDownAmount = 1f;

    private Vector3 startPosition;
    private float initialDuration;

    void Start()
    {
        myCamera = Camera.main.transform;
        startPosition = myCamera.localPosition;
        initialDuration = duration;
    }

    public void Shake(){
        shouldShake = true;
    }

    public void StopShaking(){
        shouldShake = false;
    }

    void Update()
    {
        if (shouldShake){
            if (duration > 0){
                myCamera.localPosition = startPosition + Random.insideUnitSphere * power;
                // slowDownAmount scales the countdown: with duration 1 and slowDownAmount 2,
                // shaking ends after about half a second.
                duration -= Time.deltaTime * slowDownAmount;
            }else{
                duration = initialDuration;
                myCamera.localPosition = startPosition;
                shouldShake = false;
            }
        }
    }
}
