using System.Collections.Generic;
using GARDAVEL.Helper;
using UnityEngine;

/// <summary>
/// Keeps pools of inactive objects made in Awake; GetPooledObject hands one out and RecycleObject
/// takes it back under the pooler, so pooled objects outlive the scenes they were used in.
/// </summary>
public class ObjectPooler : MonoSingleton<ObjectPooler>
{
    [System.Serializable]
    public class Pool
    {
        public string m_Key;
        public GameObject m_Prefab;
        public int m_Count;
        internal Stack<PooledObject> m_Free;
    }

    [SerializeField] private List<Pool> m_Pools;

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < m_Pools.Count; i++)
        {
            m_Pools[i].m_Free = new Stack<PooledObject>();
            for (int j = 0; j < m_Pools[i].m_Count; j++)
            {
                GameObject obj = Instantiate(m_Pools[i].m_Prefab, transform);
                obj.SetActive(false);

                // Added after Instantiate, so the object's first OnEnable finds no PooledObject.
                PooledObject pooled = obj.AddComponent<PooledObject>();
                pooled.Init(i);
                m_Pools[i].m_Free.Push(pooled);
            }
        }
    }

    /// <summary>
    /// Returns a free object still inactive and marked Active, or null when the pool is all out.
    /// </summary>
    public GameObject GetPooledObject(string key)
    {
        Pool pool = m_Pools.Find(p => p.m_Key == key);
        if (pool.m_Free.Count == 0)
        {
            return null;
        }

        PooledObject pooled = pool.m_Free.Pop();
        pooled.Active = true;
        return pooled.gameObject;
    }

    /// <summary>
    /// The object's Index names its pool; an object already given back is not counted twice.
    /// </summary>
    public void RecycleObject(GameObject obj)
    {
        PooledObject pooled = obj.GetComponent<PooledObject>();
        obj.SetActive(false);
        obj.transform.SetParent(transform);

        if (pooled.Active)
        {
            pooled.Active = false;
            m_Pools[pooled.Index].m_Free.Push(pooled);
        }
    }
}
