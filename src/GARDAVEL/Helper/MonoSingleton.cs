using System.Collections;
using UnityEngine;

namespace GARDAVEL.Helper {
    /// <summary>
    /// Static access to the last instance whose Awake ran; a second instance replaces the first.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour {
        // We are being lazy and violating SOLID a bit but honestly don't know how to make the setter not implementable from other classes
        public static T Instance { get; private set; }

        /// <summary>
        /// Coroutine that waits frames until some instance has registered.
        /// </summary>
        public static IEnumerator WaitOnInstance()
        {
            while (Instance == null)
                yield return null;
        }

        /// <summary>
        /// Subclasses that override Awake must call base.Awake, or Instance stays null.
        /// </summary>
        protected virtual void Awake() {
            Instance = this as T;
        }
    }   
}
