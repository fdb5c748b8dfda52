using Data;
using UnityEngine;

/// <summary>
/// Plays the music and the sound effects; the mute settings are kept in GameData.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    public AudioClip rainSfx;
    public AudioClip breakingNews;
    public AudioSource bgm;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        bgm.mute = GameData.bgmMute;
        bgm.loop = true;
        bgm.Play();
    }

    public SoundObject playSfx2D(AudioClip clip, Transform parent)
    {
        SoundObject sound = new GameObject("Sfx " + clip.name).AddComponent<SoundObject>();
        sound.source = sound.gameObject.AddComponent<AudioSource>();
        sound.source.clip = clip;
        sound.source.mute = GameData.sfxMute;
        sound.transform.SetParent(parent, false);
        sound.source.Play();
        return sound;
    }

    public SoundObject playSfx3D(AudioClip clip, Vector3 position, Transform parent)
    {
        SoundObject sound = playSfx2D(clip, parent);
        sound.transform.position = position;
        return sound;
    }

    public void Setbgm(bool mute)
    {
        GameData.bgmMute = mute;
        bgm.mute = mute;
    }

    public void SetSfx(bool mute)
    {
        GameData.sfxMute = mute;
    }
}
