/*
 * Clears the player loop and the static audio manager, then builds the objects the game runs on.
 * These are a plant with its controller settings, a flower child holding one petal mesh per
 * maxPetals, and four patches on the axes 4 units from the origin. It also adds a worm spawner
 * whose worm prefab sits outside the scene, a camera rig that follows the plant, and an audio
 * manager with ten named sounds. Load must run before the first PlayerLoop.Step, because
 * behaviours only wake during a step. PetalsOn reads the built petals back from the scene.
 */
using System.Linq;
using UnityEngine;

// Builds in code the scene that the game's Unity scene would hold; its art is blank placeholders.
public static class GameScene
{
    public static void Load()
    {
        // Destroys whatever an earlier Load built and resets time, repeats and contacts, so one
        // process can build the scene again, as every test does.
        PlayerLoop.Load();
        // The static instance outlives PlayerLoop.Load, which only empties the scene lists, so it
        // is cleared here by hand.
        AudioManager.instance = null;

        var plant = new GameObject("Plant");
        var controller = plant.AddComponent<PlantController>();
        controller.minMoveSpeed = 100;
        controller.maxMoveSpeed = 400;
        controller.maxPetals = 6;
        controller.initialPetals = 6;
        controller.lookAtSpeed = 0.04f;
        controller.moveBoost = 30;
        controller.boostFallout = 100;
        controller.petalDecayInterval = 10;
        controller.petalDecayWarning = 4;
        controller.petalDropCD = 2;
        // Both petal prefabs are kept out of the scene, so neither gets messages or collides; only
        // their clones do.
        controller.droppedPetal = Prefab("DroppedPetal");
        controller.decayedPetal = Prefab("DecayedPetal");
        // Default radius 0.5, so the plant touches a patch's trigger of radius 1 when their
        // centres are less than 1.5 apart.
        plant.AddComponent<Collider>();
        var flower = Child("Flower", plant.transform);
        flower.AddComponent<Animator>();
        // One petal per maxPetals, each 1 above the flower in the flower's local space, so they
        // follow the plant wherever it moves.
        for (int i = 0; i < controller.maxPetals; i++)
            Child("Petal_Mesh_" + i, flower.transform, new Vector3(0, 1, 0)).AddComponent<Animator>();

        foreach (var place in new[] { new Vector3(4, 0, 0), new Vector3(0, 0, 4), new Vector3(-4, 0, 0), new Vector3(0, 0, -4) })
        {
            var patch = new GameObject("Patch") { tag = "Patch" };
            patch.transform.position = place;
            patch.AddComponent<Patch>();
            var trigger = patch.AddComponent<Collider>();
            trigger.isTrigger = true;
            trigger.radius = 1;
            // A second, solid collider of radius 0.5; the contact code skips pairs on one object,
            // so it never touches this patch's own trigger.
            patch.AddComponent<Collider>();
        }

        var spawner = new GameObject("WormSpawner");
        var spawn = spawner.AddComponent<WormSpawn>();
        spawn.wormSpawnInitial = 10;
        spawn.wormSpawnInterval = 100;
        spawn.wormSpawnWarning = 70;
        spawn.wormSpawnDistance = 8;
        spawn.wormController = Prefab("Worm");
        // Tagging the prefab makes every clone carry the Worm tag, because Instantiate copies the
        // object's fields.
        spawn.wormController.tag = "Worm";
        var worm = spawn.wormController.AddComponent<Worm>();
        worm.moveSpeed = 1;
        worm.lookAtSpeed = 0.1f;
        spawn.wormController.AddComponent<Collider>();
        spawner.AddComponent<CameraShaker>();
        spawner.AddComponent<Collider>();

        var rig = new GameObject("CameraRig");
        var follow = rig.AddComponent<CameraMovement>();
        follow.target = plant.transform;
        // The gap the rig closes is measured from the plant's position plus this offset, as the
        // rig test shows.
        follow.offset = new Vector3(0, 10, -8);
        var camera = Child("Main Camera", rig.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // The order of names matters: tests read sounds by index, 2 to 4 as the petal sounds and 6
        // to 9 as the power-ups; only Pantano and Musica loop.
        new GameObject("AudioManager").AddComponent<AudioManager>().sounds =
            new[] { "Pantano", "Musica", "Petal1", "Petal2", "Petal3", "WormRumble", "PowerUp1", "PowerUp2", "PowerUp3", "PowerUp4" }
            .Select(name => new Sound { name = name, clip = new AudioClip { name = name }, volume = 1, pitch = 1, loop = name == "Pantano" || name == "Musica" })
            .ToArray();
    }

    /// <summary>
    /// Counts petal meshes whose Animator has no isDropping set; a bool never set reads false, so
    /// all six count at load.
    /// </summary>
    public static int PetalsOn() => PlayerLoop.scene.Count(g => g.name.StartsWith("Petal_Mesh_") && !g.GetComponent<Animator>().GetBool("isDropping"));

    // A prefab stays outside the scene until it is instantiated.
    static GameObject Prefab(string name)
    {
        var prefab = new GameObject(name);
        PlayerLoop.scene.Remove(prefab);
        return prefab;
    }

    /// <summary>
    /// The local position is kept relative to the parent; this engine recomputes a child's world
    /// position from its parent on every read.
    /// </summary>
    static GameObject Child(string name, Transform parent, Vector3 localPosition = default)
    {
        var child = new GameObject(name);
        child.transform.parent = parent;
        child.transform.localPosition = localPosition;
        return child;
    }
}
