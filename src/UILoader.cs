/*
 * Loads UI prefabs asynchronously from Resources/UI/, using the given type's name as the asset
 * name.
 */
using System.Collections;
using UnityEngine;

public class UILoader : MonoBehaviour
{
    const string uiPath = "UI/";
    public static UILoader uiloader;

    /// <summary>
    /// 加载ui
    /// </summary>
    /// <param name="type"></param>
    /// <param name="onLoad">回调函数</param>
    public static void Load(System.Type type, System.Action<GameObject> onLoad)
    {
        // The first call creates a GameObject carrying this component, so there is a MonoBehaviour
        // to host coroutines.
        if (uiloader == null)
            uiloader = new GameObject("uiloader", new System.Type[] { typeof(UILoader) }).GetComponent<UILoader>();
        uiloader.StartCoroutine(uiloader.AsyncLoadUI(type, onLoad));
    }

    /// <summary>
    /// 异步加载
    /// </summary>
    /// <param name="type"></param>
    /// <param name="onLoad">回调</param>
    /// <returns></returns>
    IEnumerator AsyncLoadUI(System.Type type, System.Action<GameObject> onLoad)
    {
        ResourceRequest request = Resources.LoadAsync<GameObject>(uiPath + type.Name);
        // The request is polled once per frame until the load completes.
        while (!request.isDone)
        {
            yield return null;
        }

        // The callback gets null if no GameObject asset exists at that path.
        GameObject go = request.asset as GameObject;
        if (onLoad != null)
            onLoad(go);
    }
}
