// The example host, in the part of Unity's player: each typed key plays half a second.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;

const float frameTime = 0.02f;
const string stick = "<Gamepad>/leftStick", space = "<Keyboard>/space";
// Indexed in the order of "wasd": w pushes the stick up, a left, s down and d right.
Vector2[] directions = { new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1), new Vector2(1, 0) };

GameScene.Load();
// One step before any input lets every behaviour run Awake, OnEnable and Start.
PlayerLoop.Step(frameTime);
for (int key; (key = Console.Read()) != -1;)
{
    // IndexOf gives -1 for any other character, such as the newline Enter adds, which then
    // releases the stick and still plays its half second.
    int direction = "wasd".IndexOf((char)key);
    if (key == ' ')
        InputSystem.Set(space, 1f);
    else
        InputSystem.Set(stick, direction < 0 ? null : directions[direction]);
    for (int frame = 0; frame < 25; frame++)
        PlayerLoop.Step(frameTime);
    // Space is let go after the frames, so one typed space is one press; the stick stays as set
    // until the next key.
    InputSystem.Set(space, null);

    var patches = GameObject.FindGameObjectsWithTag("Patch").Select(g => g.GetComponent<Patch>()).ToList();
    Console.WriteLine($"{Time.time:0.0}s plant at {GameObject.Find("Plant").transform.position}, petals {GameScene.PetalsOn()}, "
        + $"patches visited {patches.Count(p => p.WasVisited())} eaten {patches.Count(p => p.WasEaten())}, camera at {Camera.main.transform.position}, "
        + $"worms at {string.Join(" ", GameObject.FindGameObjectsWithTag("Worm").Select(w => w.transform.position))}");
}
