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
        T[] poolTmp = new T[newSize];
        if (pool != null)
        {
            for (int i = 0; i < pool.Length; i++)
            {
                if (pool[i] != null)
                {
                    poolTmp[i] = pool[i];
                }
            }
        }
        pool = poolTmp;

        for (int i = curPoolSize; i < newSize; i++)
        {
            GameObject aux = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
            aux.transform.SetParent(container);
            aux.transform.localScale = Vector3.one;
            aux.SetActive(false);
            pool[i] = aux.GetComponent<T>();
        }
        curPoolSize = newSize;
    }

    public T getFromPool(int i)
    {
        if (!pool[i].gameObject.activeSelf)
        {
            pool[i].gameObject.SetActive(true);
        }
        return pool[i];
    }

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
