/*
 * Sequences background music from two text assets. Songs list phrase indices, and phrases list
 * clip ids per step on a percussion track and up to three addon tracks. Play(i) stops every source
 * and starts that song's first phrase. PlayPhrase then reschedules itself with Invoke every
 * loopTime, plays one step per call on free AudioSources, and moves to the next phrase after the
 * last step, wrapping around. Clips load from Resources by id and are cached. The Idle coroutine
 * follows the music slider, updating volume and stopping or restarting playback around 0.1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class MusicManagerOld : MonoBehaviour
{
    public string playingNow;
    public int phraseIndex;


    private Phrase[] phrases; 
    private Song[] songs; 

    public int playSongNum;
    public AudioSource[] audios;
    public TextAsset songsFile;
    public TextAsset phrasesFile;

    private Phrase phrase;
    Song song;

    private ClipData[] clips;
    int clipsNum;

    int index;
    int currentSong;

    private bool playing;

    [NonSerialized]
    static MusicManagerOld instance;

    public MusicManagerOld()
    {
        playingNow = String.Empty;
        playSongNum = -1;
    }
    public virtual void Awake()
    {
        // Only the first instance survives scene loads; later copies destroy their own object, so
        // one player runs across scenes.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        clips = new ClipData[64];
        clipsNum = 0;

        LoadPhrasesFromFile();
        LoadSongsFromFile();
    }
    public virtual void Start()
    {
        MUI_data.Set((int)eSlider.music, true);
        MUI_data.SetFloat(eSlider.music, 1);
        Play();
        StartCoroutine(Idle());
    }

    public virtual void LoadSongsFromFile()
    {
        // Text before the first '#' is skipped, so N separators give N songs; each chunk after a
        // separator goes to Song.Initialize.
        string[] lines = songsFile.text.Split('#');

        songs = new Song[lines.Length - 1];
        for (int i = 0; i < songs.Length; i++)
        {
            songs[i] = new Song();
            songs[i].Initialize(lines[i + 1]);
        }
    }

    public virtual void LoadPhrasesFromFile()
    {
        string[] lines = phrasesFile.text.Split('#');
        phrases = new Phrase[lines.Length - 1];
        for (int i = 0; i < phrases.Length; i++)
        {
            phrases[i] = new Phrase();
            phrases[i].Initialize(lines[i + 1]);
        }
    }

    public virtual void Play()
    {
        Play(playSongNum);
    }

    //static
    public static void PlaySong(int i)
    {
        if (!instance)
            return;

        instance.Play(i);
    }

    //non static
    public virtual void Play(int i)
    {
        // Requesting the song already playing does nothing. playSongNum starts at -1, so the
        // Play() from Start does nothing unless a song number was set on the component.
        if (playSongNum == i)
            return;

        Debug.Log("Play song: " + i);
        playSongNum = i;

        Stop();

        currentSong = i;
        song = songs[i];

        PlayFirstPhrase();
    }

    public virtual void PlayFirstPhrase()
    {
        phraseIndex = 0;
        phrase = phrases[song.phrases[phraseIndex]];

        PlayCurrent();
    }

    public virtual void PlayNextPhrase()
    {
        // Wraps to the first phrase: with 3 phrases, index 2 goes to (2+1)%3 = 0.
        phraseIndex = (phraseIndex + 1)%song.phrases.Length;
        phrase = phrases[song.phrases[phraseIndex]];

        PlayCurrent();
    }

    public virtual void PlayCurrent()
    {
        // Cancels pending PlayPhrase and PlayNextPhrase invokes so a restart does not leave an
        // older chain running; index -1 makes the first PlayPhrase use step 0.
        CancelInvoke();
        index = -1;
        playing = true;
        PlayPhrase();
    }

    public virtual void Stop()
    {
        foreach (AudioSource a in instance.audios)
            if (a)
                a.Stop();

        playing = false;
    }

    public virtual void Resume()
    {
    }

    public virtual AudioSource GetFreeSource()
    {
        // Returns the first source that is not playing, or null when all are busy; the caller then
        // skips that track's step.
        foreach (AudioSource a in audios)
            if (!a.isPlaying)
                return a;

        return null;
    }


    public virtual void PlayPhrase()
    {
        if (phrase != null && playing)
        {
            index++;

            string id = phrase.percussion[index];
            var source = GetFreeSource();
            // An id of "x" marks a silent step.
            if (source!=null && id!="x")
            {
                playingNow = index + ": " + id;
                source.clip = GetClip(id);
                source.Play();
            }

            // Addon tracks are read at the same step index as percussion, so each needs at least
            // as many entries.
            if (phrase.addon1 != null)
            {
                id = phrase.addon1[index];
                source = GetFreeSource();
                if (source!=null && id!="x")
                {
                    playingNow += " " + id;
                    source.clip = GetClip(id);
                    source.Play();
                }
            }

            if (phrase.addon2 != null)
            {
                id = phrase.addon2[index];
                source = GetFreeSource();
                if (source!=null && id!="x")
                {
                    playingNow += " " + id;
                    source.clip = GetClip(id);
                    source.Play();
                }
            }

            if (phrase.addon3 != null)
            {
                id = phrase.addon3[index];
                source = GetFreeSource();
                if (source!=null && id!="x")
                {
                    playingNow += " " + id;
                    source.clip = GetClip(id);
                    source.Play();
                }
            }

            // The percussion length sets the number of steps per phrase, and each step waits
            // loopTime seconds.
            if (index == phrase.percussion.Length - 1)
                Invoke("PlayNextPhrase", phrase.loopTime);
            else
                Invoke("PlayPhrase", phrase.loopTime);
        }
    }

    public virtual AudioClip GetClip(string id)
    {
        int i;

        // Linear search of the cache; on a miss the loop leaves i equal to clipsNum, the next free
        // slot.
        for (i = 0; i < clipsNum; i++)
            if (clips[i].id == id)
                return clips[i].clip;

        AudioClip clip = Resources.Load("MUSIC/" + id) as UnityEngine.AudioClip;
        if (clip != null)
        {
            // Once all 64 slots are full, a clip is still returned but not cached, so it is loaded
            // again on the next request.
            if (i < clips.Length)
            {
                clips[i] = new ClipData();
                clips[i].id = id;
                clips[i].clip = clip;
                clipsNum++;
            }
            return clip;
        }
        else
        {
            Debug.LogError("Clip Resources/MUSIC/" + id + "  NotFound");
            return null;
        }
    }

    public virtual IEnumerator Idle()
    {
        var vol = MUI_data.GetFloat(eSlider.music);
        
        while (true)
        {
            if (vol != MUI_data.GetFloat(eSlider.music))
            {
                vol = MUI_data.GetFloat(eSlider.music);
                foreach (AudioSource a in instance.audios)
                    if (a)
                        a.volume = vol;
            }

            // Below 0.1 playback stops; above 0.1 a stopped player restarts the current phrase
            // from step 0; exactly 0.1 changes nothing. The loop polls every 0.3 seconds.
            if (!(MUI_data.GetFloat(eSlider.music) >= 0.1f) && playing)
                Stop();
            else
                if (!(MUI_data.GetFloat(eSlider.music) <= 0.1f) && !playing)
                    PlayCurrent();

            yield return new WaitForSeconds(0.3f);
        }
    }
}
