using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On map prefabs. The spawn points are its children pt_player, pt_enemy_* and pt_boss, given in the
/// map's local space.
/// </summary>
public class MapPrefabInfo : MonoBehaviour
{
    #region Function
    public Vector3 GetPlayerSpawnPt()
    {
        return transform.FindChild("pt_player").localPosition;
    }

    public Vector3[] GetEnemySpawnPt()
    {
        List<Vector3> l_pts = new List<Vector3>();
        foreach (Transform t in transform)
        {
            if (t.name.StartsWith("pt_enemy_"))
            {
                l_pts.Add(t.localPosition);
            }
        }
        return l_pts.ToArray();
    }

    public Vector3 GetRandomEnemySpawnPt()
    {
        Vector3[] pts = GetEnemySpawnPt();
        return pts[Random.Range(0, pts.Length)];
    }

    public Vector3 GetBossSpawnPt()
    {
        return transform.FindChild("pt_boss").localPosition;
    }
    #endregion
}
