/*
 * Runs worm spawns on a tenth-of-a-second tick. The tick before each spawn moves the spawner to a
 * random point on a sphere around the world origin, the spawn tick stops the shake and creates a
 * worm there, and a separate tick shakes the camera and plays a rumble. With interval 50 and
 * warning 20, shakes fall on ticks 20 and 70, moves on 49 and 99, spawns on 50 and 100.
 */
using UnityEngine;

public class WormSpawn : MonoBehaviour
{
    [Tooltip("Half seconds before first worm spawns.")]
    public int wormSpawnInitial;
    [Tooltip("Tenth of seconds between worm spawns.")]
    public int wormSpawnInterval;
    [Tooltip("Tenth of seconds of warning duration.")]
    public int wormSpawnWarning;
    public float wormSpawnDistance;
    public GameObject wormController;
    public GameObject flower;
    private Vector3 wormSpawnPos;
    private float wormStepTimer;
    private bool tryingToSpawn;
    void Start()
    {
        // The first tick waits wormSpawnInitial half seconds, then ticks come every tenth of a
        // second.
        InvokeRepeating("WormAppears", wormSpawnInitial * 0.5f, 0.1f);
    }

    private void WormAppears(){
        wormStepTimer++;
        
        if((wormStepTimer + 1) % wormSpawnInterval == 0){
            Debug.Log("Trying to Spawn");
            tryingToSpawn = true;
            MoveSpawner(); 
        }
        if(wormStepTimer % wormSpawnInterval == 0){
            tryingToSpawn = false;
            GetComponent<CameraShaker>().StopShaking();
            Instantiate(wormController, transform.position, transform.rotation);
        }
        if((wormStepTimer - wormSpawnWarning) % wormSpawnInterval == 0){
            Debug.Log("Warning");
            GetComponent<CameraShaker>().Shake(); 
            AudioManager.instance.Play("WormRumble");
        }
    }

    private void MoveSpawner(){
        // Normalizing puts the point exactly wormSpawnDistance from the origin, in any direction.
        wormSpawnPos = Random.insideUnitSphere.normalized * wormSpawnDistance;
        transform.position = wormSpawnPos;
    }

    void OnCollisionStay(Collision collision) {
        // While a spawn is pending, touching an Obstacle or Patch picks a new point; the worm
        // still spawns wherever the spawner is on the next tick.
        if(tryingToSpawn){
            if(collision.gameObject.CompareTag("Obstacle")){
                MoveSpawner();
            }
            if(collision.gameObject.CompareTag("Patch")){
                MoveSpawner();
            }
        }
    }

    void Update()
    {
    }
}
