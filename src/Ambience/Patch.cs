/*
 * Flags for a ground patch: Visit records that the flower has grown a petal from it, and Eat marks
 * it so worms stop targeting it.
 */
using UnityEngine;

public class Patch : MonoBehaviour
{
    [HideInInspector]
    public bool wasVisited;
    [HideInInspector]
    public bool wasEaten;

    // Start is called before the first frame update
    void Start(){
        wasVisited = false;
        wasEaten = false;
    }

    public void Eat(){
        wasEaten = true;
    }

    public void Visit(){
        wasVisited = true;
    }

    public bool WasVisited(){
        return wasVisited;
    }

    public bool WasEaten(){
        return wasEaten;
    }

    void Update()
    {
    }
}
