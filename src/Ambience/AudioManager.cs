/*
 * Holds one persistent set of game sounds: the first instance becomes the shared static reference
 * and gives each Sound its own AudioSource, then other classes play clips by name or from fixed
 * index ranges.
 */
using System;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public Sound[] sounds;

    void Awake()
    {
        // A later duplicate destroys itself before adding sources, so only the first instance's
        // sources exist.
        if(instance == null){
            instance = this;
        }else{
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);

        foreach(Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    public void Start()
    {
        Play("Pantano");
        Play("Musica");
    }

    public void Play(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if(s == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        s.source.Play();
    }

    public void PlayRandomPowerUp()
    {
        // Integer Random.Range excludes its upper bound, so this picks indexes 6 to 9 and needs at
        // least 10 sounds.
        sounds[UnityEngine.Random.Range(6, 10)].source.Play();
    }

    public void PlayRandomPetal()
    {
        sounds[UnityEngine.Random.Range(2, 5)].source.Play();
    }


}
