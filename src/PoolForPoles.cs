using System.Collections.Generic;
using UnityEngine;

public class PoolForPoles : MonoBehaviour
{
    public static PoolForPoles instance = null;

    public GameObject polePrefab;

    private List<GameObject> pool = new List<GameObject>();

    private void Awake()
    {
        //Making PoolForPoles as a Singleton
        if (instance != null && instance != this)
        {
            Object.Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    /// <summary>
    /// Places a pole at the position, reusing a pooled one when there is one.
    /// </summary>
    public GameObject GetPole(Vector3 position)
    {
        if (pool.Count == 0)
        {
            return Instantiate(polePrefab, position, Quaternion.identity);
        }

        GameObject pole = pool[pool.Count - 1];
        pool.RemoveAt(pool.Count - 1);
        pole.transform.position = position;
        pole.SetActive(true);
        return pole;
    }

    /// <summary>
    /// Puts a placed pole back in the pool, deactivated for reuse, instead of destroying it.
    /// </summary>
    public void Destroy(GameObject pole)
    {
        pole.SetActive(false);
        pool.Add(pole);
    }
}
