using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one list of instances per key. Objects are never removed from a list, so a list only grows
/// to the largest number of its objects that were active at the same time.
/// </summary>
public class ObjectPoolManager : SingletonMonoBehaviour<ObjectPoolManager>
{
    /// <summary> 생성한 오브젝트풀들을 담는 변수 </summary>
    Dictionary<string, List<GameObject>> poolObj = new Dictionary<string, List<GameObject>>();
    /// <summary> 생성한 오브젝트풀들의 포지션 딕셔너리 </summary>
    Dictionary<string, Vector3> poolObjPos = new Dictionary<string, Vector3>();

    /// <summary> 오브젝트풀 생성 </summary>
    public GameObject GetPoolObj(string keyName, string path, Transform target)
    {
        if (!poolObj.ContainsKey(keyName))
        {
            // 이름에 따른 새로운 오브젝트풀이 없을때 
            GameObject newPrefab = NewInstantiate(keyName, path, target);
            List<GameObject> tmpList = new List<GameObject>();
            tmpList.Add(newPrefab);
            poolObj.Add(keyName, tmpList);
            // 포지션 추가
            poolObjPos.Add(keyName, newPrefab.transform.position);
            return newPrefab;
        }
        // 오브젝트풀에 비활성화된 프리팹이 존재하면 재사용
        for (int i = 0; i < poolObj[keyName].Count; i++)
        {
            // An object counts as free once Destroy has deactivated it, even when its parent is shown.
            if (!poolObj[keyName][i].activeSelf)
            {
                // 포지션값 수정
                poolObj[keyName][i].transform.position = poolObjPos[keyName];
                poolObj[keyName][i].SetActive(true);

                return poolObj[keyName][i];
            }
        }
        // 이름에 따른 오브젝트풀이 있지만 프리팹 여유분이 없으면 새로운 프리팹 추가
        GameObject newObject = NewInstantiate(keyName, path, target);

        poolObj[keyName].Add(newObject);
        return newObject;
    }

    /// <summary> 프리팹 비활성화 </summary>
    public void Destroy(GameObject target)
    {
        target.SetActive(false);
    }

    /// <summary> 프리팹 생성 </summary>
    GameObject NewInstantiate(string keyName, string path, Transform target)
    {
        GameObject loadPrefab = null;

        // An empty path loads by key name alone, and any other path is passed along with the key.
        if (path == string.Empty)
        {
            loadPrefab = Token.GetPrefab(null, keyName);
        }
        else
        {
            loadPrefab = Token.GetPrefabPass(null, keyName, path);

        }

        GameObject newPrefab = Instantiate(loadPrefab);
        // Passing false keeps the prefab's local transform under the new parent instead of
        // preserving its world position.
        newPrefab.transform.SetParent(target, false);

        return newPrefab;
    }
}
