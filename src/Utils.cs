using UnityEngine;

public static class Utils
{
    public static void LookAtTarget(this Transform myTransform, Transform lookTransform, float offset = -90f, float slerpTime = -1f)
    {
        if (lookTransform == null)
            return;
        LookAtPoint(myTransform, lookTransform.position, offset, slerpTime);
    }
    public static void LookAtPoint(this Transform myTransform, Vector2 point, float offset = -90f, float slerpTime = -1f)
    {
        float angle = Mathf.Atan2(point.y - myTransform.position.y, point.x - myTransform.position.x) * Mathf.Rad2Deg;
        Quaternion rotation = Quaternion.Euler(0f, 0f, angle + offset);
        myTransform.rotation = slerpTime <= 0f ? rotation : Quaternion.Slerp(myTransform.rotation, rotation, slerpTime);
    }

    public static T Clone<T>(this T original) where T : UnityEngine.Object
    {
        if (original == null)
            return null;

        #if UNITY_EDITOR
        if(Application.isPlaying)
            return UnityEngine.Object.Instantiate(original);
        else
            return UnityEditor.PrefabUtility.InstantiatePrefab(original) as T;
        #else
        return UnityEngine.Object.Instantiate(original);
        #endif
    }

    public static void ClearChildren(this Transform transform)
    {
        int count = transform.childCount;
        for(int i = count - 1; i >= 0; --i)
        {
            if (Application.isPlaying)
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            else
                UnityEngine.Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }
}
