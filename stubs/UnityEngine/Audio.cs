// Stand-in for the Unity engine: audio. Nothing is heard; a source plays for its clip's length in
// game time, and the mixer keeps its groups and exposed values.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public AudioMixerGroup outputAudioMixerGroup;
        float m_EndTime;

        public bool isPlaying => Time.time < m_EndTime;

        public void Play() => m_EndTime = clip ? Time.time + clip.length : 0;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixer : Object
    {
        readonly AudioMixerGroup[] m_Groups;
        readonly Dictionary<string, float> m_Exposed;

        public AudioMixer(string[] groups, params string[] exposedParameters)
        {
            m_Groups = groups.Select(g => new AudioMixerGroup { name = g }).ToArray();
            m_Exposed = exposedParameters.ToDictionary(p => p, p => 0f);
        }

        /// <summary>
        /// Only groups whose name equals subPath are returned here; Unity matches against group
        /// paths.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => m_Groups.Where(g => g.name == subPath).ToArray();

        public bool GetFloat(string name, out float value) => m_Exposed.TryGetValue(name, out value);

        public bool SetFloat(string name, float value)
        {
            if (!m_Exposed.ContainsKey(name))
                return false;
            m_Exposed[name] = value;
            return true;
        }
    }
}
