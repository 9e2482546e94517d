/*
 * Slides a door between its closed position at local zero and m_OpenPos when a player-tagged
 * object enters or leaves the trigger, and switches the light sprite to match. Open and close run
 * as coroutines that share the m_Animating flag. A request made while the other motion is still
 * running waits and then plays after it.
 */
using System.Collections;
using UnityEngine;

public class Door : MonoBehaviour
{
    [SerializeField] Vector3 m_OpenPos;
    [SerializeField] float m_OpenTime;
    [SerializeField] Transform m_Door;
    /// <summary>
    /// Set while a motion plays, so an opposite request waits instead of fighting over the door's
    /// position.
    /// </summary>
    bool m_Animating;

    [SerializeField] SpriteRenderer m_DoorLight;
    [SerializeField] Sprite m_OpenSprite;
    [SerializeField] Sprite m_ClosedSprite;

    /// <summary>
    /// Non-null while that direction is queued or running. The trigger handlers check these so a
    /// second entry or exit starts no duplicate.
    /// </summary>
    Coroutine m_OpenRoutine;
    Coroutine m_CloseRoutine;

    IEnumerator C_Open()
    {
        // For example, a player who steps out halfway through opening makes the close routine wait
        // here until the door is fully open.
        while (m_Animating)
        {
            yield return new WaitForEndOfFrame();
        }
        float timer = 0;
        m_Animating = true;
        m_DoorLight.sprite = m_OpenSprite;
        while (timer < 1)
        {
            m_Door.localPosition = Vector3.Lerp(Vector3.zero, m_OpenPos, timer);
            yield return new WaitForEndOfFrame();
            // Progress rises by deltaTime / m_OpenTime, e.g. 0.5 s gives 2 per second.
            timer += Time.deltaTime / m_OpenTime;
            timer = Mathf.Min(timer, 1f);
        }
        // The loop ends before placing the last step, so the door is set at its end here.
        m_Door.localPosition = m_OpenPos;
        m_Animating = false;
        m_OpenRoutine = null;
    }

    IEnumerator C_Close()
    {
        while (m_Animating)
        {
            yield return new WaitForEndOfFrame();
        }
        float timer = 0;
        m_Animating = true;
        m_DoorLight.sprite = m_ClosedSprite;
        while (timer < 1)
        {
            // Closing always starts from the fully open position, because it only begins after any
            // opening has finished.
            m_Door.localPosition = Vector3.Lerp(m_OpenPos, Vector3.zero, timer);
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime / m_OpenTime;
            timer = Mathf.Min(timer, 1f);
        }
        m_Door.localPosition = Vector3.zero;
        m_Animating = false;
        m_CloseRoutine = null;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Player" && m_OpenRoutine == null)
        {
            m_OpenRoutine = StartCoroutine(C_Open());
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player" && m_CloseRoutine == null)
        {
            m_CloseRoutine = StartCoroutine(C_Close());
        }
    }
}
