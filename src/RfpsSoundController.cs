/*
 * Plays looping music. PlayMusic takes the first entry in musics with the requested type, sets its
 * clip on the single AudioSource and plays it looped. A type with no entry leaves the current
 * music playing.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the music of each part of the game, looped.
/// </summary>
public class RfpsSoundController : MonoBehaviour
{
    public enum SoundType { GamePlay }

    [System.Serializable]
    public class Music
    {
        public SoundType type;
        public AudioClip clip;
    }

    [SerializeField] List<Music> musics;
    [SerializeField] AudioSource audioSource;

    static RfpsSoundController _instance;
    /// <summary>
    /// Found in the scene on first use, then cached.
    /// </summary>
    public static RfpsSoundController Instance
    {
        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType<RfpsSoundController>();
            }
            return _instance;
        }
    }

    public void PlayMusic(SoundType type)
    {
        foreach (var music in musics)
        {
            if (music.type == type)
            {
                audioSource.clip = music.clip;
                audioSource.loop = true;
                audioSource.Play();
                return;
            }
        }
    }
}
