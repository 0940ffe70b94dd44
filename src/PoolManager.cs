/*
 * Keeps a pool of prefab instances that only ever grows, each carrying component T and parented
 * under one container. A caller asks for at least N slots with checkPoolResize, activates slots
 * 0..N-1 through getFromPool, then calls backToPool(N) to hide every slot past the last one used.
 * The slot count is the only shared state. Slots are reused by index and are never destroyed.
 */
using UnityEngine;

public class PoolManager<T> where T : MonoBehaviour
{
    private T[] pool;
    private int curPoolSize;

    private Transform container;
    private GameObject prefab;

    public int CurPoolSize => curPoolSize;

    public PoolManager(Transform container, GameObject prefab)
    {
        // The array starts with one empty slot so that resizePool always has an array to copy
        // from. Its length is max(1, curPoolSize), which always fits inside the larger array that
        // is made.
        pool = new T[1];
        this.container = container;
        this.prefab = prefab;
        curPoolSize = 0;
    }

    public void checkPoolResize(int newSize)
    {
        if(newSize > curPoolSize)
        {
            resizePool(newSize);
        }
    }

    private void resizePool(int newSize)
    {
        T[] resized = new T[newSize];
        if (pool != null)
        {
            for (int i = 0; i < pool.Length; i++)
            {
                if (pool[i] != null)
                {
                    resized[i] = pool[i];
                }
            }
        }
        pool = resized;

        // Only the new slots get instances. Growing from 3 to 5 creates objects for indices 3 and
        // 4 and keeps 0 to 2.
        for (int i = curPoolSize; i < newSize; i++)
        {
            GameObject instance = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            instance.transform.SetParent(container);
            // SetParent keeps world transforms by default, so the local scale is reset to 1
            // afterwards.
            instance.transform.localScale = Vector3.one;
            instance.SetActive(false);
            pool[i] = instance.GetComponent<T>();
        }
        curPoolSize = newSize;
    }

    /// <summary>
    /// i must be below CurPoolSize. Slots are activated here and not when they are created.
    /// </summary>
    public T getFromPool(int i)
    {
        if (!pool[i].gameObject.activeSelf)
        {
            pool[i].gameObject.SetActive(true);
        }
        return pool[i];
    }

    /// <summary>
    /// Hides every slot from startFrom up to the pool size, leaving the earlier slots as they are.
    /// </summary>
    public void backToPool(int startFrom)
    {
        for (int i = startFrom; i < curPoolSize; i++)
        {
            if (pool[i].gameObject.activeSelf)
            {
                pool[i].gameObject.SetActive(false);
            }
        }
    }
}
