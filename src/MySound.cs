using UnityEngine;

/// <summary>
/// Music and sound effects through two AudioSources on this object: one looping for bgm, one for
/// effects. Clips are loaded from Resources by path; seLoad keeps a list that se2 plays by index.
/// </summary>
public class MySound : MonoBehaviour {

    AudioSource source_bgm;
    AudioSource source_se;
    AudioClip[] clips_se;

    public void init()
    {
        source_bgm = gameObject.AddComponent<AudioSource>();
        source_bgm.loop = true;
        source_se = gameObject.AddComponent<AudioSource>();
    }

    public void seLoad(string[] paths)
    {
        clips_se = new AudioClip[paths.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            clips_se[i] = Resources.Load<AudioClip>(paths[i]);
        }
    }

    public void se(string path)
    {
        source_se.PlayOneShot(Resources.Load<AudioClip>(path));
    }

    /// <summary>
    /// Plays the index-th clip given to seLoad.
    /// </summary>
    public void se2(int index)
    {
        source_se.PlayOneShot(clips_se[index]);
    }

    public void bgm(string path)
    {
        source_bgm.clip = Resources.Load<AudioClip>(path);
        source_bgm.Play();
    }

    public void bgmStop()
    {
        source_bgm.Stop();
    }

    public void setVolumeBgm(float v)
    {
        source_bgm.volume = v;
    }

    public void setVolumeSe(float v)
    {
        source_se.volume = v;
    }
}
