/*
 * Records an object's slot index in ObjectPooler and its active state; Init resets it to inactive,
 * and RecycleSelf returns its GameObject to the pool.
 */
using GARDAVEL.Helper;
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    private int m_PoolIndex;
    public bool m_Active;
    public int Index => m_PoolIndex;

    public bool Active { get => m_Active; set => m_Active = value; }

    public void Init(int index)
    {
        m_PoolIndex = index;
        m_Active = false;
    }

    public void RecycleSelf()
    {
        ObjectPooler.Instance.RecycleObject(gameObject);
    }
}
