/*
 * Loops through the playlist. Each PlayNextTrack call advances the index, plays that clip, waits
 * for the clip's length and then starts itself again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public AudioClip[] musicPlaylist;
    private AudioSource _audioSource;
    private int _currentTrack;

    private void Start()
    {
        _audioSource = GetComponent<AudioSource>();
        
        if (!_audioSource)
        {
            Debug.LogError("No audio source attached to MusicManager");
        }

        StartCoroutine(PlayNextTrack());
    }

    private void Update()
    {
        
    }

    private IEnumerator PlayNextTrack()
    {
        // The index advances before playing, so the first clip heard is entry 1. With three clips,
        // the order is 1, 2, 0, 1 and so on. An empty playlist makes this modulo divide by zero.
        _currentTrack = (_currentTrack + 1) % musicPlaylist.Length;

        var nextTrack = musicPlaylist[_currentTrack];

        _audioSource.clip = nextTrack;

        _audioSource.Play();

        yield return new WaitForSeconds(nextTrack.length);

        StartCoroutine(PlayNextTrack());
    }
}
