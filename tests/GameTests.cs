/*
 * Checks the game's behaviours through the example scene. Every test starts from a fresh
 * GameScene.Load, presses controls with InputSystem.Set and advances time with Run. It then reads
 * positions, Animator bools, AudioSource flags, scene counts and the captured error log. xUnit
 * builds a new GameTests for each test, so the constructor reloads the shared static scene every
 * time, and one first step wakes the behaviours before the plant is looked up. Since PlayerLoop
 * and AudioManager.instance are static, the tests rely on each Load resetting them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class GameTests
{
    const string stick = "<Gamepad>/leftStick";
    readonly StringWriter log = new StringWriter();
    readonly PlantController plant;

    public GameTests()
    {
        // Debug.Log writes to standard error, so the log gathers every message the tests search
        // for, such as the not-found warning.
        Console.SetError(log);
        GameScene.Load();
        Run(0.02f);
        plant = GameObject.Find("Plant").GetComponent<PlantController>();
    }

    /// <summary>
    /// Runs round(seconds / frameTime) steps, e.g. 50 for one second at 0.02 s or 23 for 2.3 s at
    /// 0.1 s, stopping early once until returns true; the final assert fails only when an until was
    /// given and is still false.
    /// </summary>
    static void Run(float seconds, Func<bool> until = null, float frameTime = 0.02f)
    {
        for (int frame = 0; frame < Math.Round(seconds / frameTime) && until?.Invoke() != true; frame++)
            PlayerLoop.Step(frameTime);
        Assert.NotEqual(false, until?.Invoke());
    }

    /// <summary>
    /// Press and release happen with no step between, so each call is a single press.
    /// </summary>
    static void Drop()
    {
        InputSystem.Set("<Keyboard>/space", 1f);
        InputSystem.Set("<Keyboard>/space", null);
    }

    static AudioSource Sound(string name) => AudioManager.instance.sounds.First(s => s.name == name).source;

    /// <summary>
    /// from is inclusive and to exclusive, so 2..5 are Petal1 to Petal3 and 6..10 the four PowerUp
    /// sounds, in GameScene's order.
    /// </summary>
    static bool Playing(int from, int to) => AudioManager.instance.sounds[from..to].Any(s => s.source.isPlaying);

    /// <summary>
    /// First petal mesh whose Animator has the named bool set, or null.
    /// </summary>
    static GameObject Petal(string state) => PlayerLoop.scene.Find(g => g.name.StartsWith("Petal_Mesh_") && g.GetComponent<Animator>().GetBool(state));

    static int Count(string name) => PlayerLoop.scene.Count(g => g.name == name);

    /// <summary>
    /// Null until the spawner has instantiated a worm clone.
    /// </summary>
    static Transform Worm => GameObject.Find("Worm(Clone)")?.transform;

    static Patch[] Patches => GameObject.FindGameObjectsWithTag("Patch").Select(g => g.GetComponent<Patch>()).ToArray();

    [Fact]
    public void AudioPlaysTheAmbienceOnStart()
    {
        Assert.True(Sound("Pantano").isPlaying && Sound("Musica").isPlaying);
    }

    [Fact]
    public void AudioFindsNoUnknownSoundAndKeepsOneManager()
    {
        AudioManager.instance.Play("Rain");
        Assert.Contains("Sound: Rain not found!", log.ToString());
        new GameObject("Second").AddComponent<AudioManager>();
        Run(0.02f);
        Assert.Null(GameObject.Find("Second"));
    }

    [Fact]
    public void TheStickMovesAndTurnsThePlantUntilLetGo()
    {
        InputSystem.Set(stick, new Vector2(1, 0));
        Run(1);
        Vector3 moved = plant.transform.position;
        // The stick points along +x only, so z must stay exactly 0.
        Assert.True(moved.x > 0.4f && moved.z == 0);
        // A yaw of 90 degrees faces +x; the range allows the turn to be unfinished after one
        // second.
        Assert.InRange(plant.transform.rotation.eulerAngles.y, 30, 90);
        InputSystem.Set(stick, null);
        Run(1);
        // With the stick let go, the plant must not drift at all.
        Assert.Equal(moved, plant.transform.position);
    }

    [Fact]
    public void DroppingAPetalSpeedsThePlantUp()
    {
        InputSystem.Set(stick, new Vector2(0.6f, 0.8f));
        Run(0.2f);
        float walked = plant.transform.position.magnitude;
        Drop();
        // The dropped petal appears where the dropping petal mesh is in world space.
        Assert.Equal(Petal("isDropping").transform.position, GameObject.Find("DroppedPetal(Clone)").transform.position);
        Assert.True(GameObject.Find("Flower").GetComponent<Animator>().GetBool("isBoosting") && Playing(2, 5));
        Run(0.2f);
        Assert.True(plant.transform.position.magnitude > 5 * walked);
        // At 10 frames a second the boost wears off as soon.
        Run(2.3f, null, 0.1f);
        Vector3 boosted = plant.transform.position;
        Run(0.5f, null, 0.1f);
        // Once the boost is gone, 0.5 s of plain movement is checked against the first walk to
        // three decimals.
        Assert.Equal(5 * walked, (plant.transform.position - boosted).magnitude, 3);
    }

    [Fact]
    public void DropWaitsForItsCooldownAndForAPetal()
    {
        Drop();
        Drop();
        Assert.Equal(1, Count("DroppedPetal(Clone)"));
        // Presses drop every frame until no petal is left on; the run fails if that takes more
        // than 60 s.
        Run(60, () => { Drop(); return GameScene.PetalsOn() == 0; });
        int dropped = Count("DroppedPetal(Clone)");
        Run(plant.petalDropCD);
        Drop();
        // With no petal left, a drop after the cooldown adds no dropped petal.
        Assert.Equal(dropped, Count("DroppedPetal(Clone)"));
        plant.transform.position = Patches[0].transform.position;
        Run(plant.petalDropCD);
        Drop();
        Assert.Equal(0, GameScene.PetalsOn());
    }

    [Fact]
    public void APetalFallsByItselfAfterAWarning()
    {
        // Five seconds, half the 10 s decay interval: a petal is warning but none has decayed yet.
        Run(plant.petalDecayInterval * 0.5f);
        Assert.NotNull(Petal("isWarning"));
        Assert.Equal(0, Count("DecayedPetal(Clone)"));
        // One more second, six in all, and one petal has decayed, leaving five on.
        Run(1);
        Assert.Equal(1, Count("DecayedPetal(Clone)"));
        Assert.Equal(5, GameScene.PetalsOn());
        Run(1.5f);
        // At 7.5 s exactly one object in the scene shows isWarning.
        Assert.Single(PlayerLoop.scene, g => g.GetComponent<Animator>()?.GetBool("isWarning") == true);
    }

    [Fact]
    public void APlantStartingShortOfPetalsRegrowsOne()
    {
        // Loads again without a step, so initialPetals can change before the controller wakes on
        // the next Run.
        GameScene.Load();
        var plant = GameObject.Find("Plant");
        plant.GetComponent<PlantController>().initialPetals = 5;
        plant.transform.position = Patches[0].transform.position;
        Run(0.02f);
        Assert.NotNull(Petal("isPopping"));
    }

    [Fact]
    public void AnUnvisitedPatchRegrowsAPetal()
    {
        Drop();
        // One petal is gone, then the plant is put on an unvisited patch; one frame of trigger
        // contact brings the count back to six.
        plant.transform.position = Patches[0].transform.position;
        Run(0.02f);
        Assert.Equal(6, GameScene.PetalsOn());
        Assert.True(Playing(6, 10) && Patches[0].WasVisited() && plant.onPatch);
        // Back at the origin, 4 from the patch and beyond the 1.5 reach of the two colliders, so
        // the next frame's exit clears onPatch.
        plant.transform.position = default;
        Run(0.02f);
        Assert.False(plant.onPatch);
    }

    [Fact]
    public void AVisitedPatchGrowsNothing()
    {
        Drop();
        // Marked visited before the plant arrives, so the plant keeps the five petals left by the
        // drop.
        Patches[0].Visit();
        plant.transform.position = Patches[0].transform.position;
        Run(0.02f);
        Assert.Equal(5, GameScene.PetalsOn());
    }

    [Fact]
    public void AWormSpawnsAfterAWarningAndEatsTheNearestPatch()
    {
        Transform camera = Camera.main.transform;
        Vector3 start = camera.localPosition;
        Transform spawner = GameObject.Find("WormSpawner").transform;
        spawner.GetComponent<Collider>().radius = 20;
        // Waits for the rumble sound; one frame later the shake has moved the camera off its
        // start.
        Run(60, () => Sound("WormRumble").isPlaying);
        Run(0.02f);
        Assert.NotEqual(start, camera.localPosition);
        // The spawner logs this before spawning; its position then is kept to compare with the
        // worm's.
        Run(60, () => log.ToString().Contains("Trying to Spawn"));
        Vector3 tried = spawner.position;
        Run(60, () => Worm != null);
        Assert.NotEqual(tried, Worm.position);
        // The worm appears wormSpawnDistance, 8, from the origin, to three decimals.
        Assert.Equal(spawner.GetComponent<WormSpawn>().wormSpawnDistance, Worm.position.magnitude, 3);
        // Nearest patch at spawn time; it must be the first one eaten.
        var nearest = Patches.OrderBy(p => (p.transform.position - Worm.position).sqrMagnitude).First();
        Run(60, () => Patches.Any(p => p.WasEaten()));
        Assert.True(nearest.WasEaten());
    }

    [Fact]
    public void AWormWithNoUneatenPatchStays()
    {
        // Every patch is eaten before the worm spawns, so it has no target.
        foreach (var patch in Patches)
            patch.Eat();
        Run(60, () => Worm != null);
        Vector3 spawned = Worm.position;
        Run(10);
        Assert.Equal(spawned, Worm.position);
    }

    [Fact]
    public void TheShakeEndsWithTheCameraBackAtItsStart()
    {
        var shaker = GameObject.Find("WormSpawner").GetComponent<CameraShaker>();
        Vector3 start = shaker.myCamera.localPosition;
        shaker.Shake();
        // A tenth of a second past the shake's duration.
        Run(shaker.duration + 0.1f);
        Assert.False(shaker.shouldShake);
        Assert.Equal(start, shaker.myCamera.localPosition);
    }

    [Fact]
    public void TheCameraRigEasesTowardThePlant()
    {
        var rig = GameObject.Find("CameraRig").GetComponent<CameraMovement>();
        float Distance() => (rig.transform.position - (plant.transform.position + rig.offset)).magnitude;
        float before = Distance();
        Run(0.02f);
        // One frame closes the fraction smoothSpeed of the gap; with smoothSpeed 0.1, a gap of 10
        // would shrink to 9.
        Assert.Equal(before * (1 - rig.smoothSpeed), Distance(), 3);
    }
}
