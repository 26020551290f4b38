/*
 * Returns itself to a pool through Recycle when subscribed, otherwise destroys its GameObject.
 */
using UnityEngine;

public class ExplosionTriangle : MonoBehaviour, PoolManager.IPoolable {
	public event System.Action Recycle;

	public void destroy()
	{
		if (Recycle != null) {
			Recycle ();
		} else {
			Destroy (gameObject);
		}
	}
}
