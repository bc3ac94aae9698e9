/*
 * Steers a worm toward the nearest Patch that is not yet eaten, re-choosing the target every
 * frame, and eats any Patch it touches, which removes that patch from every worm's search.
 */
using UnityEngine;

public class Worm : MonoBehaviour
{
    public float moveSpeed;
    public float lookAtSpeed;
    bool hasTarget;
    Transform target;

    void Awake(){
        // Get closest Patch
        hasTarget = FindClosestPatch();
    }

    void Update()
    {
        if (hasTarget){
            // Rotate to Patch
            Vector3 currentRotation = transform.rotation.eulerAngles;
            transform.LookAt(target.position);
            Vector3 newRotation = transform.rotation.eulerAngles;
            // The turn covers a fixed lookAtSpeed fraction of the remaining angle per frame
            // regardless of frame time, while MoveTowards moves at most moveSpeed units per second
            // and stops exactly on the target.
            transform.rotation = Quaternion.Lerp(Quaternion.Euler(currentRotation), Quaternion.Euler(newRotation), lookAtSpeed);
            // Move to Patch
            transform.position = Vector3.MoveTowards(transform.position, target.position, moveSpeed * Time.deltaTime);
        }
        // Retargeting after each move lets the worm switch when its patch is eaten by it or
        // another worm; false stops movement.
        hasTarget = FindClosestPatch();
        Debug.Log(hasTarget);
    }

    /// <summary>
    /// Compares squared distances, which rank the same as true distances without a square root;
    /// false means every tagged patch is eaten or none exist.
    /// </summary>
    public bool FindClosestPatch(){
        GameObject[] patches = GameObject.FindGameObjectsWithTag("Patch");
        GameObject closestObject = null;
        float distance = Mathf.Infinity;
        Vector3 position = transform.position;
        foreach (GameObject go in patches)
        {
            if(go.GetComponent<Patch>().WasEaten()){
                continue;
            }else{
                Vector3 diff = go.transform.position - position;
                float curDistance = diff.sqrMagnitude;
                if (curDistance < distance)
                {
                    closestObject = go;
                    distance = curDistance;
                }
            }
        }
        if(closestObject == null){
            return false;
        }else{
            target = closestObject.transform;
            return true;
        }
    }

    void OnTriggerEnter(Collider other){
        // Patch Check
        if(other.gameObject.CompareTag("Patch")){
            other.gameObject.GetComponent<Patch>().Eat();
        }
    }
}
