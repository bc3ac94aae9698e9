// Stands in for the Unity engine's UnityEngine.Audio namespace, which Sound.cs names and uses nothing from.
namespace UnityEngine.Audio { }
