/*
 * Keeps a static pool of scene objects under keys made of a key and an object name joined with a
 * slash, so a prefab can be shown and hidden without being cloned again. CreateObject reuses an
 * inactive instance first. Otherwise it loads the prefab from Resources once, caches it, clones it
 * and registers the clone. MyDestory only hides an object, so a later CreateObject can pick it up
 * again. Both dictionaries are static, so every caller shares them and they outlive scene objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool : MonoBehaviour {
    /// <summary>
    /// Live instances per combined key. Destroyed entries compare equal to null and are skipped,
    /// not removed.
    /// </summary>
    static Dictionary<string,List<GameObject>> instances = new Dictionary<string, List<GameObject>>();
    /// <summary>
    /// Loaded prefabs per combined key, kept so Resources.Load runs once per key. Clear and
    /// ClearAll leave this cache alone.
    /// </summary>
    static Dictionary<string, List<GameObject>> loadRes = new Dictionary<string, List<GameObject>>();
    static void Add(string key,GameObject go)
    {
        if(!instances.ContainsKey(key))
        {
            instances.Add(key,new List<GameObject>());
        }
        instances[key].Add(go);
    }
    static void AddRes(string key, GameObject go)
    {
        if (!loadRes.ContainsKey(key))
        {
            loadRes.Add(key, new List<GameObject>());
        }
        loadRes[key].Add(go);
    }
    public static void MyDestory(GameObject destoryGo)
    {
        destoryGo.SetActive(false);
    }

    static GameObject FindUsable(string key)
    {
        if (instances.ContainsKey(key))
        {
            for (int i = 0; i < instances[key].Count; i++)
            {
                // Only inactive instances count as free, because MyDestory hides objects instead
                // of destroying them.
                if (instances[key][i] != null && instances[key][i].activeSelf == false)
                {
                    return instances[key][i];
                }
            }
        }
        return null;
    }
    static GameObject FindUsableRes(string key)
    {
        if (loadRes.ContainsKey(key))
        {
            for (int i = 0; i < loadRes[key].Count; i++)
            {
                if (loadRes[key][i] != null)
                {
                    return loadRes[key][i];
                }
            }
        }
        return null;
    }
    public static GameObject CreateObject(string key,string objName,string path)
    {
        GameObject go = FindUsable(key+"/"+objName);

        if(go != null)
        {
            go.SetActive(true);
        }
        else
        {
            GameObject originGo = FindUsableRes(key + "/" + objName);
            if (originGo == null)
            {
                // path plus objName must name a prefab under Resources. The prefab is cached
                // before the first clone is made.
                originGo = Resources.Load(path+"/"+objName) as GameObject;
                AddRes(key + "/" + objName, originGo);
            }
            go = Instantiate(originGo);
            Add(key + "/" + objName, go);
        }
        return go;
    }
    public static void Clear(string key)
    {
        // Instances are stored under the combined key, so key must be given in that same
        // key/objName form. Removed instances stay in the scene but can no longer be reused.
        instances.Remove(key);
    }
    public static void ClearAll()
    {
        instances.Clear();
    }
}
