using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The path through the map's level nodes, rebuilt from the pooled buttons as the map scrolls.
/// </summary>
public class NodeSplines : MonoBehaviour
{
	[HideInInspector]
	public Vector3[] points = new Vector3[0];

	public void GenerateSpline()
	{
		List<LevelSelectButton> pool = LevelButtonSpawner.pool;
		if (null == pool) return;

		points = new Vector3[pool.Count];
		for (int i = 0; i < pool.Count; i++)
		{
			points[i] = pool[i].transform.position;
		}
	}
}
