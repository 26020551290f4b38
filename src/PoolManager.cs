/*
 * Keeps reusable copies of a prefab whose component implements IPoolable; each pool is a
 * GameObject under one shared "Pools" root, filled by init with inactive clones. A clone returns
 * itself by raising Recycle, which deactivates it, reparents it under its pool and queues it again
 * for get.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PoolManager : MonoBehaviour
{
	public interface IPoolable
	{
    	event Action Recycle;
	}

	private static GameObject m_Pools = null;

	GameObject m_Prefab;
	Queue<GameObject> m_AvailableObjects = new Queue<GameObject>();

	private static void poolAdded(GameObject go) {
		if (m_Pools == null) {
			m_Pools = new GameObject ("Pools");
		}
			
		go.transform.SetParent (m_Pools.transform);
	}
	
	public static PoolManager addManager(IPoolable prefab, string name, int size)
	{
		PoolManager manager = new GameObject("Pool - " + name).AddComponent<PoolManager>();
		poolAdded (manager.gameObject);
		manager.init(prefab, size);
		return manager;
	}
	
	public static PoolManager addDedicatedManager(IPoolable prefab, string name)
	{
		PoolManager manager = new GameObject("Pool - " + name).AddComponent<PoolManager>();
		poolAdded (manager.gameObject);
		manager.init(prefab, 1);
		return manager;
	}

	public void init(IPoolable prefab, int size)
	{
		// The prefab must be a Component implementing IPoolable, so that its GameObject can be
		// cloned.
		m_Prefab = (prefab as Component).gameObject;
		
		for (int i = 0; i < size; i++)
		{
			GameObject go = Instantiate(m_Prefab, transform);
			go.name = m_Prefab.name + " " + i + ".";
			// go is declared inside the loop, so each handler recycles only its own clone.
			go.GetComponent<IPoolable>().Recycle += () => { recycleObject(go); };

			recycleObject(go);
		}
	}
	
	private void recycleObject(GameObject go)
	{
		go.transform.SetParent(transform, false);
		go.SetActive(false);
		m_AvailableObjects.Enqueue(go);
	}

	public GameObject get()
	{
		lock (this)
		{
			// An empty pool grows by one clone instead of failing.
			if (m_AvailableObjects.Count == 0)
			{
				Debug.LogError("UNIMPLEMENTED! " + m_Prefab.name);
				init(m_Prefab.GetComponent<IPoolable>(), 1);
			}

			return m_AvailableObjects.Dequeue();
		}
	}

	public GameObject getExactly()
	{
		lock (this)
		{
			if (m_AvailableObjects.Count == 0)
			{
				Debug.LogError("UNIMPLEMENTED!");
			}

			// Putting the item back at the end keeps it available. With a one-object dedicated
			// pool, every call returns that same object.
			var item = m_AvailableObjects.Dequeue();
			m_AvailableObjects.Enqueue(item);
			return item;
		}
	}
}
