/*
 * A trigger that tells the ChaseMan when a player-tagged object enters, so it starts a chase, and
 * clears its target when that object leaves.
 */
using UnityEngine;

public class ChaseManCollider : MonoBehaviour
{
    [SerializeField] ChaseMan m_ChaseMan;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            m_ChaseMan.m_Player = collision.gameObject.transform;
            m_ChaseMan.PlayerFound();
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            m_ChaseMan.m_Player = null;
        }
    }
}
