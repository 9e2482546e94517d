// Stand-in for the Unity engine: the UI components and the input system's InputValue.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// The value an input action sends with its message: a Vector2 for a stick, a float for a button.
    /// </summary>
    public class InputValue
    {
        readonly object m_Value;

        public InputValue(object value)
        {
            m_Value = value;
        }

        public bool isPressed => m_Value is float f && f >= 0.5f;

        public T Get<T>() => (T)m_Value;
    }
}
