/*
 * Drives the player flower: Move input slides it over the XZ plane, and fewer petals mean faster
 * movement. Petals are tracked by scene object name in an on list and an off list. A half-second
 * repeating tick warns about and then drops one naturally, the Drop input drops one for a speed
 * boost plus cooldown, and entering an unvisited Patch grows one back. nextPetalToDrop is kept
 * pointing at an on petal while any remain, so warning and both drop paths act on the same petal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;

public class PlantController : MonoBehaviour
{
    public float minMoveSpeed;
    public float maxMoveSpeed;
    public int maxPetals;
    public int initialPetals;
    [Range (0.0f, 2.0f)]
    public float lookAtSpeed;
    public float moveBoost;
    public float boostFallout;
    [Tooltip("Half seconds between natural petal drops.")]
    public int petalDecayInterval;
    [Tooltip("Half seconds of warning duration.")]
    public int petalDecayWarning;
    [Tooltip("Seconds of cooldown time between petal drops.")]
    public float petalDropCD;
    public GameObject droppedPetal;
    public GameObject decayedPetal;
    public GameObject wormSpawner;
    [HideInInspector]
    public bool onPatch;

    // Private:
    private InputActions controls;
    private Vector2 move;
    private float moveSpeedStep;
    private int currentPetals;
    private float currentBoost;
    private float petalDropTimer;
    private List<string> petalsON;
    private List<string> petalsOFF;
    private float petalDecayStepTimer;
    private string nextPetalToDrop;
    // Animators
    private Animator flowerAnimator;
    private Animator petalAnimator;

    void Awake(){
        // Speed gained per missing petal, in hundredths of the configured speeds: min 100, max 600
        // and 5 petals give (6 - 1) / 5 = 1.
        moveSpeedStep = ( (maxMoveSpeed / 100) - (minMoveSpeed / 100) ) / maxPetals;
        currentPetals = initialPetals;
        flowerAnimator = GetComponentInChildren<Animator>();
        petalsON = new List<string>();
        petalsOFF = new List<string>();
        petalDropTimer = 0;
        // Names cover indexes 0 to maxPetals - 1; after shuffling, the tail past initialPetals
        // moves to the off list, e.g. 6 petals with 4 initial sends the last 2 off.
        for (int i = 0; i < maxPetals; i++)
            petalsON.Add("Petal_Mesh_" + i.ToString());
        ShufflePetalList(petalsON);
        nextPetalToDrop = petalsON[Random.Range(0, currentPetals)];
        petalsOFF.AddRange(petalsON.GetRange(currentPetals, maxPetals - currentPetals));
        petalsON.RemoveRange(currentPetals, maxPetals - currentPetals);
        controls = new InputActions();
        // Drop input always requests a player drop of nextPetalToDrop; DropPetal rejects it during
        // cooldown or with no petals.
        controls.Gameplay.Drop.performed += ctx => DropPetal(false, nextPetalToDrop);
        controls.Gameplay.Move.performed += ctx => move = ctx.ReadValue<Vector2>();
        controls.Gameplay.Move.canceled += ctx => move = Vector2.zero;
    }

    void Start(){
        // First tick after one second, then every half second, so PetalDecay's counters are in
        // half seconds.
        InvokeRepeating("PetalDecay", 1, 0.5f);
    }
    private void PetalDecay(){
        // With interval 10 and warning 4, tick 6 warns and tick 10 drops, then 16 and 20: a
        // two-second warning before each five-second drop.
        petalDecayStepTimer++;
        if((petalDecayStepTimer % petalDecayInterval) == 0){
            DropPetal(true, nextPetalToDrop);
        } 
        else if(((petalDecayStepTimer + petalDecayWarning) % petalDecayInterval) == 0){
            GameObject.Find(nextPetalToDrop).GetComponent<Animator>().SetBool("isWarning", true);
        }
    }

    private void ShufflePetalList(List<string> list){ 
        // In-place Fisher-Yates shuffle; k ranges from i to the last index because integer
        // Random.Range excludes its upper bound.
        for (int i = 0; i < list.Count; i++){  
            string value = list[i];  
            int k = UnityEngine.Random.Range(i, list.Count);  
            list[i] = list[k];  
            list[k] = value;  
        }
    }

    private void DropPetal(bool natural, string petal){
        // The player cooldown also blocks natural drops, which are then skipped until the next
        // interval.
        if(currentPetals > 0 && petalDropTimer == 0){
            currentPetals--;
            petalAnimator = GameObject.Find(petal).GetComponent<Animator>();
            petalAnimator.SetBool("isDropping", true);
            petalAnimator.SetBool("isPopping", false);
            petalsOFF.Add(petal);
            petalsON.Remove(petal);
            ShufflePetalList(petalsON);
            ShufflePetalList(petalsOFF);

            if(!natural){ // If it was Plant Controlled
                // Boost starts at moveBoost / 10 and decays toward 1 in Update; petalDropTimer
                // starts the cooldown that gates drops and the boost animation.
                currentBoost = (moveBoost / 10);
                flowerAnimator.SetBool("isBoosting", true);
                petalDropTimer = petalDropCD;
                AudioManager.instance.PlayRandomPetal();
                GameObject effect = Instantiate(droppedPetal);
                Transform obj = GameObject.Find(petal).transform;
                effect.transform.position = obj.position;
                effect.transform.rotation = obj.rotation;
                effect.transform.localScale = obj.localScale;
            }else{ // If it was Natural or just for some reason
                GameObject effect = Instantiate(decayedPetal);
                Transform obj = GameObject.Find(petal).transform;
                effect.transform.position = obj.position;
                effect.transform.rotation = obj.rotation;
                effect.transform.localScale = obj.localScale; 
            }

            // At zero petals no next petal is chosen; GrowPetal sets it when the first petal
            // returns.
            if(currentPetals > 0){
                nextPetalToDrop = petalsON[Random.Range(0, petalsON.Count)];
            }
        }
    }

    private void GrowPetal(){
        if(currentPetals < maxPetals){
            currentPetals++;

            // Any off petal may regrow; its animator switches to popping and clears the dropping
            // and warning flags.
            string petal = petalsOFF[Random.Range(0, petalsOFF.Count)];

            petalAnimator = GameObject.Find(petal).GetComponent<Animator>();
            petalAnimator.SetBool("isPopping", true);
            petalAnimator.SetBool("isDropping", false);
            petalAnimator.SetBool("isWarning", false);
            petalsON.Add(petal);
            petalsOFF.Remove(petal);
            if(currentPetals == 1)
                nextPetalToDrop = petal;
            ShufflePetalList(petalsON);
            ShufflePetalList(petalsOFF);

            AudioManager.instance.PlayRandomPowerUp();
        }
    }

    void Update()
    {
        // Lerp de move boost e Idle walking speed
        currentBoost -= boostFallout / 100 * Time.deltaTime;
        if(currentBoost < 1)
            currentBoost = 1;

        // With step 1, 5 max petals and 2 left, base speed is 1 * (3 + 1) = 4, then multiplied by
        // boost.
        float moveSpeed = moveSpeedStep * ( ( maxPetals - currentPetals ) + 1 ) * currentBoost;

        Vector2 movement = move * Time.deltaTime;

        Vector3 vecMove = new Vector3 (movement.x, 0, movement.y);

        transform.Translate(vecMove * moveSpeed, Space.World);

        // Player Rotation
        Vector3 currentRotation = transform.rotation.eulerAngles;
        // LookAt gives the facing toward the movement direction, then the rotation is blended back
        // so it turns only a moveSpeedStep * lookAtSpeed fraction per frame.
        transform.LookAt(vecMove + transform.position);
        Vector3 newRotation = transform.rotation.eulerAngles;
        transform.rotation = Quaternion.Lerp(Quaternion.Euler(currentRotation), Quaternion.Euler(newRotation), moveSpeedStep * lookAtSpeed);
        
        // Stop boost animation if not in cooldown
        if(petalDropTimer < petalDropCD - 1)
            flowerAnimator.SetBool("isBoosting", false);

        // The timer is clamped to exactly 0 because DropPetal tests for equality with 0.
        if(petalDropTimer > 0)
            petalDropTimer -= Time.deltaTime;
        else
            petalDropTimer = 0;
    }

    void OnTriggerEnter(Collider other){
        if(other.gameObject.CompareTag("Patch")){
            // The patch is marked visited even if the flower is full and GrowPetal did nothing, so
            // each patch can grow at most one petal.
            if(!other.gameObject.GetComponent<Patch>().WasVisited()){
                GrowPetal();
                AudioManager.instance.PlayRandomPetal();
                other.gameObject.GetComponent<Patch>().Visit();
            }
        }
    }

    private void OnTriggerExit(Collider other) {
        if(other.gameObject.CompareTag("Patch")){
            onPatch = false;
        }
    }

    private void OnCollisionStay(Collision collision) {
        if(collision.gameObject.CompareTag("Patch")){
            onPatch = true;
        }
    }

    void OnEnable()
    {
        // controls is created in Awake, which runs before OnEnable, so it already exists here.
        controls.Gameplay.Enable();
    }

    void OnDisable()
    {
        controls.Gameplay.Disable();
    }
}
