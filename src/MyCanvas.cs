/*
 * Runs screen navigation as two stacks kept in step: Views holds the live view scripts and Histroy
 * holds the ViewInfo entries used to rebuild them, both with index 0 as the top. Opening a view
 * only destroys the current view's GameObject. That entry then reads as null under Unity's
 * destroyed-object comparison, so going back can rebuild it from history. Every change schedules a
 * snapshot one frame later into debugCurrent and debugHistroy.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MyCanvas : MonoBehaviour
{
    public static MyCanvas Main;

    public StackList<ViewInfo> Histroy = new StackList<ViewInfo>();

    public StackList<BaseView> Views = new StackList<BaseView>();

    public string debugCurrent;
    public List<string> debugHistroy;

    public float ScaleX
    {
        get
        {
            return transform.lossyScale.x;
        }
    }

    public float ScaleY
    {
        get
        {
			return transform.lossyScale.y;
        }
    }

    /// <summary>
    /// The ProtectImage.Add here is matched by ProtectImage.Sub one frame after Start opens the
    /// first view.
    /// </summary>
    void Awake()
    {
        Main = this;
        Application.targetFrameRate = 60;
        Application.runInBackground = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        ProtectImage.Add(null, false);
    }

    IEnumerator Start()
    {
        IntoView(View<MainMenuView>.Info);

        yield return 1;
        ProtectImage.Sub();
    }

    /// <summary>
    /// 当前页面的名称
    /// </summary>
    public string CurrentViewName
    {
        get
        {
            if (Views.Count > 0 && Views.Peek() != null)
            {
                return Views.Peek().name;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// 当前页面的Script
    /// </summary>
    public BaseView CurrentView
    {
        get
        {
            if (Views.Count > 0 && Views.Peek() != null)
            {
                return Views.Peek();
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 刷新当前页面
    /// </summary>
    public void RefreshCurrentView()
    {
        ViewInfo info = Histroy.Peek();
        RemoveCurrentView();
        info.GetInstance();
        debug();
    }

    /// <summary>
    /// 关闭（删除）当前页面
    /// </summary>
    public void CloseCurrentView()
    {
        if (Views.Count > 0 && Views.Peek() != null)
        {
            DestroyImmediate(Views.Peek().gameObject);
        }
        debug();
    }

    /// <summary>
    /// 移除当前页面,显示上一页面
    /// </summary>
    public void RemoveCurrentView()
    {
        // Pops both stacks together so they stay the same length; a view that is already destroyed
        // is not destroyed again.
        if (Views.Count > 0)
        {
            BaseView view = Views.Pop();
            if (view != null)
            {
                DestroyImmediate(view.gameObject);
            }
            Histroy.Pop();
        }
        debug();
    }

    /// <summary>
    /// 通过回退路径退回
    /// </summary>
    public void ReturnLastView(int step = 1)
    {
        for (int i = 0; i < step; i++)
        {
            RemoveCurrentView();
        }

        // A top entry that reads as null was left by CloseCurrentView and is rebuilt from history;
        // Views must still hold an entry here or Peek throws.
        if (Views.Peek() == null)
            RefreshCurrentView();
        debug();
    }

    /// <summary>
    /// 显示页面,并把上一页面加入路径
    /// </summary>
    /// <param name="info">页面信息</param>
    public void IntoView(ViewInfo info)
    {
        CloseCurrentView();
        info.GetInstance();
        debug();
    }

    /// <summary>
    /// 回到根
    /// </summary>
    public void ReturnRoot()
    {
        // Leaves only the bottom entry, then rebuilds it even if its view is still alive.
        while (Histroy.Count > 1)
        {
            RemoveCurrentView();
        }
        RefreshCurrentView();
    }

    /// <summary>
    /// 回到某个页面
    /// </summary>
    public void ReturnTo(ViewInfo info)
    {
        // Index 0 is the current view, so a match at i means i pops; an info that is not in
        // history does nothing.
        for (int i = 0; i < Histroy.Count; i++)
        {
            if (Histroy[i] == info)
            {
                ReturnLastView(i);
                break;
            }
        }
    }

    public void debug()
    {
        StartCoroutine(waitRefresh());

    }

    private IEnumerator waitRefresh()
    {
        yield return 1;
        
        
        debugCurrent = CurrentViewName;
        debugHistroy = new List<string>();
        foreach (var item in Histroy)
        {
            debugHistroy.Add(item.Path);
        }
    }
}

/// <summary>
/// A List used as a stack with its top at index 0, so foreach walks newest to oldest; Peek and Pop
/// on an empty list throw ArgumentOutOfRangeException.
/// </summary>
public class StackList<T> : List<T>
{
    public void Push(T obj)
    {
        Insert(0, obj);
    }

    public T Peek()
    {
        return base[0];
    }

    public T Pop()
    {
        T tmp = base[0];
        this.RemoveAt(0);
        return tmp;
    }
}
