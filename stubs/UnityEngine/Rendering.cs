// Stand-in for the Unity engine: sprites, the sprite renderer and the animator. Nothing is drawn;
// the host prints what they hold.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
    }

    /// <summary>
    /// Keeps the last trigger; where the host gives an animation event for the clip a trigger
    /// plays, the event's method is called on this object the next frame.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, string> m_Events = new Dictionary<string, string>();
        readonly List<(string m_Method, int m_Frame)> m_Pending = new List<(string, int)>();

        public string lastTrigger { get; private set; }

        public void AddEvent(string clip, string method) => m_Events[clip] = method;

        public void SetTrigger(string name)
        {
            lastTrigger = name;
            if (m_Events.TryGetValue(name, out string method))
                m_Pending.Add((method, Time.frameCount));
        }

        internal void FireEvents()
        {
            foreach (var pending in m_Pending.FindAll(p => p.m_Frame < Time.frameCount))
            {
                m_Pending.Remove(pending);
                gameObject.SendMessage(pending.m_Method);
            }
        }
    }
}
