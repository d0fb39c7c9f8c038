/*
 * Static helpers that find transforms and components in a hierarchy, attach children, reuse list
 * rows and build colours. The name and type searches are depth-first: each level checks itself or
 * its direct children before descending, and each search returns null when nothing matches.
 */
using UnityEngine;

public class GlobalTools {
    #region Find
    /// <summary>
    /// Tries Find on the direct children first, then recurses into each child in index order. A
    /// shallow match under an earlier branch therefore wins, and null comes back if no level
    /// matches.
    /// </summary>
    public static Transform FindChild(Transform self, string childname)
    {
        Transform tf = self.Find(childname);
        if (tf != null)
        {
            return tf;
        }
        else
        {
            for (int i = 0; i < self.childCount; i++)
            {
                tf = FindChild(self.GetChild(i),childname);
                if (tf != null)
                {
                    return tf;
                }
            }
        }
        return tf;
    }
    public static T FindChild<T>(Transform self, string childname) where T : Component
    {
        Transform tf = FindChild(self, childname);
        if (tf == null)
        {
            return null;
        }
        else
        {
            return tf.GetComponent<T>();
        }
    }

    /// <summary>
    /// Checks self, then each child and that child's whole subtree in order, and returns the first
    /// component of type T found.
    /// </summary>
    public static T FindChild<T>(Transform self) where T:Component
    {
        T tf = self.GetComponent<T>();
        if (tf != null)
        {
            return tf;
        }
        else
        {
            for (int i = 0; i < self.childCount; i++)
            {
                tf = self.GetChild(i).GetComponent<T>();
                if (tf != null)
                {
                    return tf;
                }
                tf = FindChild<T>(self.GetChild(i));
                if (tf != null)
                {
                    return tf;
                }
            }
        }
        return tf;
    }
    /// <summary>
    /// Walks from self up through each parent and returns the first T found. If the root is reached
    /// without a match, it returns the default.
    /// </summary>
    public static T FindUp<T>(Transform self) where T : Component
    {
        T tf = self.GetComponent<T>();
        if (tf != null)
        {
            return tf;
        }
        while (tf == null)
        {
            Transform t = self.parent;
            if (t == null)
            {
                break;
            }
            tf = t.GetComponent<T>();
            if (tf != null)
            {
                break;
            }
            self = t;
        }
        return tf;
    }
    public static Transform AddChild(GameObject go, Transform parent,float scale = 1)
    {
        // Resets the transform to the parent's origin with a uniform scale, e.g. scale 2 gives a
        // localScale of (2,2,2).
        go.transform.SetParent(parent);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one*scale;
        return go.transform;
    }
    public static Transform GetChildInstantiate(int i, Transform grid)
    {
        // Reuses child i if it exists, otherwise clones child 0, so grid needs at least one child.
        // The clone is not parented under grid.
        return i < grid.childCount ? grid.GetChild(i) : GameObject.Instantiate(grid.GetChild(0).gameObject).transform;
    }
    public static Color GetColor(int r, int g, int b, int a)
    {
        // Maps 0–255 channels to Unity's 0–1 range, e.g. 255 gives 1 and 51 gives 0.2.
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
    #endregion
}
