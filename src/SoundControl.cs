/*
 * Plays named clips loaded from Resources under "Sound/". Awake must run first: it publishes
 * Instance and adds two AudioSources, a looping one that PlayMusic swaps and restarts, and one for
 * overlapping one-shot effects.
 */
using UnityEngine;

/// <summary>
/// 声音控制
/// </summary>
public class SoundControl : MonoBehaviour
{
    public static SoundControl Instance;    //本身静态实例

    private AudioSource _music;             //音乐
    private AudioSource _effect;            //音效

    void Awake()
    {
        Instance = this;
        _music = this.gameObject.AddComponent<AudioSource>();
        _music.loop = true;
        _effect = this.gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// 循环播放音乐
    /// </summary>
    public void PlayMusic(string name)
    {
        _music.clip = Resources.Load("Sound/" + name) as AudioClip;
        _music.Play();
    }

    /// <summary>
    /// 播放一次音效
    /// </summary>
    public void PlayEffect(string name)
    {
        _effect.PlayOneShot(Resources.Load("Sound/" + name) as AudioClip);
    }
}
