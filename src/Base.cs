/*
 * Opens UI prefabs by view type and keeps the open views stacked under one shared root.
 * ViewBase<T>.Open asks UILoader for a prefab named after T and instantiates it under uiRoot. It
 * then registers the view with AddToQueue, runs the caller's callback and Setup, and finally
 * closes any earlier Default view by reflection. Base holds three static lists keyed by queueType,
 * and rebuilds sibling order on every add. RemoveFromQueue takes a view out of its list and
 * destroys it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 为了快速创建遍写一个ui盘子所以用的泛型
/// </summary>
/// <typeparam name="T"></typeparam>
public class ViewBase<T> : Base where T: ViewBase<T>
{
    public static void Open(System.Action<T> onOpen = null, params object[] data)
    {
        System.Type type = typeof(T);//这个自动推断出类型
        Debug.Log("start open "+type.Name);
        // Everything below runs only after the asynchronous load finishes, so Open returns before
        // the view exists.
        UILoader.Load(type, (GameObject go) =>
        {
            Debug.Log(go.name+" is loaded!");
            GameObject go1 = GameObject.Instantiate(go, uiRoot);
            go1.name = go.name;
            T ui = go1.GetComponent<T>();
            // AddToQueue also records typeof(T) on the view, which is the type later used to find
            // Close on whatever view this one replaces.
            Base old = AddToQueue(ui,typeof(T));
            if (onOpen != null)
                onOpen(ui);
            // onOpen runs before Setup, so the callback sees the view before it has received data.
            ui.Setup(data);//首先进行初始化

            // The old view is closed only after the new one is registered and set up, so the stack
            // never goes empty in between.
            if (old)
            {
                //反射方法，需要的话缓存一下
                var method = old.type.GetMethod("Close");
                method.Invoke(old,null);
            }
        });
    }

    public void Close()
    {
        RemoveFromQueue(this);//关闭当前ui
    }
    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="data"></param>
    protected virtual void Setup(params object[] data)
    {
        Debug.Log(name+" setup");
    }
}
/// <summary>
/// 基类
/// </summary>
public class Base : BH.Core.Base.BaseView
{
    /// <summary>
    /// 栈使用的队列类型
    /// </summary>
    public ViewType queueType;

    /// <summary>
    /// 做关闭的时候，反射的时候做的缓存
    /// </summary>
    public System.Type type;

    /// <summary>
    /// 移除之前创建的ui
    /// </summary>
    /// <param name="old"></param>
    protected static void RemoveFromQueue(Base old)
    {
        switch (old.queueType)
        {
            case ViewType.Default:
                // Views whose queueType matches no case are skipped here but still destroyed
                // below.
                defaultQueue.Remove(old);
                break;
            case ViewType.Tip:
                tipQueue.Remove(old);
                break;
            case ViewType.Permanent:
                permanentQueue.Remove(old);
                break;
        }

        Destroy(old.gameObject);
    }
    protected static List<Base> defaultQueue;
    protected static List<Base> tipQueue;
    protected static List<Base> permanentQueue;
    /// <summary>
    /// 添加uI到队列中
    /// </summary>
    protected static Base AddToQueue(Base _new, System.Type type)
    {
        // The three lists are created lazily on the first open.
        if (defaultQueue == null)
            defaultQueue = new List<Base>();
        if (tipQueue == null)
            tipQueue = new List<Base>();
        if (permanentQueue == null)
            permanentQueue = new List<Base>();
        //遍历默认队列，判断当前要打开的UI是否已经创建过，
        //比如判断已经创建了主页，但为创建商店、商店返回来，就需要找到主页return
        Base old = defaultQueue.Find((Base obj) => { return obj.queueType == _new.queueType; });
        _new.type = type;
        // Old was looked up before this add, so it is never _new. Only Default views enter
        // defaultQueue, so a match exists only when _new is Default, and Find returns the earliest
        // one.
        switch (_new.queueType)
        {
            case ViewType.Default:
                defaultQueue.Add(_new);
                break;
            case ViewType.Tip:
                tipQueue.Add(_new);
                break;
            case ViewType.Permanent:
                permanentQueue.Add(_new);
                break;
        }
        // Siblings are renumbered as default, then permanent, then tip; later siblings draw on
        // top, so tips cover everything else.
        int depth = 0;
        defaultQueue.ForEach((Base obj) =>
        {
            obj.transform.SetSiblingIndex(depth++);
        });
            permanentQueue.ForEach((Base obj) =>
            {
                obj.transform.SetSiblingIndex(depth++);
            });
        tipQueue.ForEach((Base obj) =>
        {
            obj.transform.SetSiblingIndex(depth++);
        });
        return old;
    }
    private static Transform _uiRoot;
    protected static Transform uiRoot
    {
        get
        {
            // Unity's null check re-runs the lookup if the cached root was destroyed, for example
            // by a scene change.
            if (!_uiRoot)
            {
                _uiRoot = GameObject.Find("Canvas").transform.Find("UI");
            }
            return _uiRoot;
        }
    }
}
