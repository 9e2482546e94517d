/*
 * Plays one clip through the given mixer group, then returns its object to the pool once the
 * source stops. Init must run first, since it caches the pool reference.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioOneShot : MonoBehaviour
{
    [SerializeField] AudioSource m_Source;
    PooledObject m_PoolRef;

    public void Init(AudioClip clip, AudioMixerGroup group)
    {
        m_PoolRef = GetComponent<PooledObject>();
        m_Source.outputAudioMixerGroup = group;
        m_Source.clip = clip;
        m_Source.Play();
    }

    void Update()
    {
        if(m_Source.isPlaying == false)
        {
            m_PoolRef.RecycleSelf();
        }
    }
}
