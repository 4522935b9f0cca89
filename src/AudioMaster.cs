/*
 * Keeps one music source alive across scenes and stores itself in ControlCenter.audioCTRL. It
 * loads or creates the MUSIC and SFX preferences and fades, swaps and scales the background music.
 * Music volume is a per-scene factor times fMUSIC. The SFX level is exposed through GetSFX.
 */
using System.Collections; 
using UnityEngine;
using UnityEngine.SceneManagement;

public class
    AudioMaster : MonoBehaviour
{ 
    public static float
        fMUSIC = 1.0f,
        fSFX = 1.0f;
    public AudioSource 
        sourceMUSIC;
    public AudioClip[]
        musicBG;
    /// <summary>
    /// Index of the current or requested clip in musicBG; it starts at 0.
    /// </summary>
    private int
        iNextMusic; 

    // MONOBEHAVIOUR METHODS

    private void
        Awake()
    { 
        ControlCenter.audioCTRL = this;

        // ADD PREF IF DOESNT EXIST
        if (!PlayerPrefs.HasKey("MUSIC"))
        {
            PlayerPrefs.SetFloat("MUSIC", 1.0f);
            PlayerPrefs.SetFloat("SFX", 1.0f);
        }
        // GET DATA FROM PREFS
        else
        { 
            fMUSIC = PlayerPrefs.GetFloat("MUSIC");
            fSFX = PlayerPrefs.GetFloat("SFX");
        }

        // Keeps this object, and the registered reference, alive through scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // FADING

    public IEnumerator
        FadeIn(float t)
    {
        float
            time = 0.0f;

        while (time <= t)
        {
            time += Time.deltaTime;
            // Ramps up linearly. Example: with t = 0.5, after 0.25 s the volume is half the scene
            // volume.
            sourceMUSIC.volume = GetSceneVolume() * (time / t);

            yield return null;
        }

        // The last frame can overshoot time / t, so the volume is set to the exact target here.
        sourceMUSIC.volume = GetSceneVolume();
    }
    public IEnumerator
        FadeOut(float t)
    {
        float
            time = t;

        while (time > 0.0f)
        {
            time -= Time.deltaTime; 
            sourceMUSIC.volume = GetSceneVolume() * (time / t);

            yield return null;
        }

        sourceMUSIC.volume = 0.0f; 
    }
    public void
        ChangeMusic(int
            song)
    {
        // A repeat request for the current index is ignored. Because iNextMusic starts at 0,
        // asking for song 0 first also does nothing.
        if (iNextMusic != song)
        {
            iNextMusic = song;
            StartCoroutine(ChangeMusic());
        }
    }
    private IEnumerator
        ChangeMusic()
    { 
        StartCoroutine(FadeOut(0.5f));

        // Waits for the 0.5 s fade-out to finish, leaving about half a second of silence before
        // the clip is swapped.
        yield return new WaitForSeconds(1.0f);

        sourceMUSIC.clip = musicBG[iNextMusic];
        sourceMUSIC.Play();

        StartCoroutine(FadeIn(0.5f));

        yield break;
    } 
    public void
        FadeOutBG(float
            t = 1.0f)
    {
        StartCoroutine(FadeOut(t));
    }
    public void
        FadeInBG(float
            t = 1.0f)
    {
        StartCoroutine(FadeIn(t));
    }

    // SOUND SETTINGS

    public void
        SetSfxVolume(float
            v)
    {
        // Only stores the value; sources that already set their volume keep it.
        fSFX = v;
        PlayerPrefs.SetFloat("SFX", v);
    }
    public void
        UpdateMusicVolume()
    {
        sourceMUSIC.volume = GetSceneVolume();
    }
    public void
        SetMusicVolume(float
            v)
    {
        PlayerPrefs.SetFloat("MUSIC", v);
        fMUSIC = v;
        sourceMUSIC.volume = GetSceneVolume();
    }
    private float
        GetSceneVolume()
    {
        // The scene named "Game" plays music at 0.35 of the setting and other scenes at 0.25.
        // Example: fMUSIC 0.8 in "Game" gives 0.28.
        return ((SceneManager.GetActiveScene().name.Equals("Game")) ? 0.35f : 0.25f) * fMUSIC;
    }
    public static float
        GetSFX()
    {
        // Example: a setting of 1 gives 0.2.
        return fSFX * 0.2f;
    }
}
