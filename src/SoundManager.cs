/*
 * Plays clips through a pooled AudioOneShot object; Awake registers the singleton instance that
 * callers such as Player use.
 */
using UnityEngine;
using UnityEngine.Audio;
using GARDAVEL.Helper;

public class SoundManager : MonoSingleton<SoundManager> 
{
    [SerializeField] private AudioMixer m_Mixer;

    protected override void Awake()
    {
        base.Awake();   
    }

    public void PlayOneShotAtLocation(Vector3 location, AudioClip clip, string channel) 
    {
        GameObject instance =  ObjectPooler.Instance.GetPooledObject(OPObjects.AudioOneShot);
        instance.transform.position = location;
        instance.SetActive(true);

        // Routes the sound to the first mixer group matching the channel name, such as
        // AudioGroups.SFX.
        instance.GetComponent<AudioOneShot>().Init(clip, m_Mixer.FindMatchingGroups(channel)[0]);
    }
}
