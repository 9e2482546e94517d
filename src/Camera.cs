/*
 * Follows the object named Player on the x and y axes each physics step. When it has no reference,
 * such as before the player exists or after it is destroyed, it looks the object up by name again.
 */
using UnityEngine;

public class Camera : MonoBehaviour
{
    [SerializeField] Transform m_Player;

    private void FixedUpdate()
    {
        if (m_Player)
        {
            transform.position = new Vector3(m_Player.position.x, m_Player.position.y, -10);
        } else
        {
            FindPlayer();
        }
    }

    public void FindPlayer()
    {
        GameObject player = GameObject.Find("Player");
        if (player)
        {
            m_Player = player.transform;
        }
    }
}
