/*
 * Keeps one music player alive across scene loads and plays random songs from the songs array with
 * fades. Awake keeps the first instance and destroys later copies. Start plays the first song and
 * launches Idle, which polls every 0.05 seconds. Idle ramps volMul by 0.01 per tick, scales it by
 * the music slider, and switches songs when a clip ends or playTime seconds pass. Below a slider
 * value of 0.1, playback stops.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MusicManager : MonoBehaviour {
    public AudioClip[] songs;
    private int songNum;
    [NonSerialized]
    private static MusicManager instance;
    private int index;
    private int currentSong;
    public float volMul;
    public bool fadeIn = true;
    public bool fadeOut;
    public int playTime = 180;

    /// <summary>
    /// The first instance becomes the persistent singleton; any later copy destroys its own game
    /// object so that two players never run at once.
    /// </summary>
    public virtual void Awake() {
        if (instance != null) {
            Destroy(gameObject);
        } else {
            instance = this;
            DontDestroyOnLoad(gameObject);
            songNum = 0;
        }
    }

    public virtual void Start() {
        Play();
        StartCoroutine(Idle());
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so the new index stays in range. With one
    /// song the loop is skipped and the same clip replays.
    /// </summary>
    public virtual void PlayNext() {
        int previous = songNum;
        while (previous == songNum && songs.Length > 1)
            songNum = UnityEngine.Random.Range(0, songs.Length);
        Play();
    }

    public virtual void Play() {
        audio.Stop();
        audio.clip = songs[songNum];
        audio.Play();
    }

    /// <summary>
    /// At 0.01 per 0.05 second tick, a full fade in or out takes 100 ticks, about 5 seconds.
    /// </summary>
    public virtual IEnumerator Idle() {
        float vol = MUI_data.GetFloat(eSlider.music);
        float time = Time.time + playTime;
        audio.volume = vol * volMul;
        while (true) {
            if (MUI_data.GetFloat(eSlider.music) > 0.1f) {
                // A clip that ended on its own is replaced at zero volume and faded in, and the
                // playTime timer restarts.
                if (!audio.isPlaying) {
                    PlayNext();
                    fadeIn = true;
                    volMul = 0;
                    time = Time.time + playTime;
                }
                if (fadeOut) {
                    if (volMul > 0) {
                        volMul -= 0.01f;
                        audio.volume = vol * volMul;
                    } else {
                        fadeIn = true;
                        fadeOut = false;
                        PlayNext();
                    }
                } else if (fadeIn) {
                    if (volMul < 1) {
                        volMul += 0.01f;
                        audio.volume = vol * volMul;
                    } else {
                        fadeIn = false;
                    }
                } else if (time < Time.time) {
                    fadeOut = true;
                    fadeIn = false;
                    time = Time.time + playTime;
                }
                // A slider change is applied at once, without restarting the fade.
                if (vol != MUI_data.GetFloat(eSlider.music)) {
                    vol = MUI_data.GetFloat(eSlider.music);
                    audio.volume = vol * volMul;
                }
            } else if (MUI_data.GetFloat(eSlider.music) < 0.1f && audio.isPlaying) {
                audio.Stop();
            }
            yield return new WaitForSeconds(0.05f);
        }
    }
}
