/*
 * Registers itself with LevelManager when loaded and asks LevelManager to reload when a
 * player-tagged object touches its trigger.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public Transform m_StartPoint;

    void Awake()
    {
        LevelManager.Instance.m_CurrentLevel = this;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // The argument true is passed as it stands; its meaning belongs to LevelManager.
            LevelManager.Instance.Reload(true);
        }
    }
}
