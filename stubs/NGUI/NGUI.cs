// Stand-in for the NGUI library (outside code): a small working replacement with the members the
// scripts call. Widgets keep their state; a click is what NGUI does: UIButton.current is set and the
// button's onClick handlers run. UIGrid.Reposition really lays the children out.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;
    public float alpha { get { return color.a; } set { color.a = value; } }
    public void SetDimensions(int w, int h) { width = w; height = h; }
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int fontSize = 20;
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
    public override void MakePixelPerfect()
    {
        if (sprite2D != null) SetDimensions((int)sprite2D.textureRect.width, (int)sprite2D.textureRect.height);
    }
}

/// <summary>A target component and the name of one of its methods (or a plain callback).</summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public MonoBehaviour target;
    public string methodName;
    readonly Callback callback;

    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }
    public EventDelegate(Callback call) { callback = call; }

    public bool Execute()
    {
        if (callback != null) { callback(); return true; }
        if (target == null || string.IsNullOrEmpty(methodName)) return false;
        Engine.Send(target, methodName);
        return true;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToList()) d.Execute();
    }

    // As NGUI: a callback already in the list is not added again.
    public static void Add(List<EventDelegate> list, Callback call) { if (!list.Any(d => d.callback == call)) list.Add(new EventDelegate(call)); }
    public static void Add(List<EventDelegate> list, EventDelegate del) { list.Add(del); }
    public static void Set(List<EventDelegate> list, Callback call) { list.Clear(); Add(list, call); }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Sprite normalSprite2D;
    bool isOn = true;

    public bool isEnabled { get { return isOn && enabled; } set { isOn = value; } }

    /// <summary>What NGUI does on a tap: the handlers run with UIButton.current set to this.</summary>
    public void OnClick()
    {
        if (!isEnabled || !gameObject.activeInHierarchy) return;
        var before = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = before;
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDragOver = new List<EventDelegate>();
    public List<EventDelegate> onDragOut = new List<EventDelegate>();

    /// <summary>Runs one list of handlers with UIEventTrigger.current set to this, as NGUI does.</summary>
    public void Fire(List<EventDelegate> list)
    {
        var before = current;
        current = this;
        EventDelegate.Execute(list);
        current = before;
    }
}

/// <summary>Lays its (active) children out in rows or columns of cellWidth by cellHeight.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f, cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;
    public bool sorting;

    public void Reposition()
    {
        var children = transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeSelf).ToList();
        if (sorting) children = children.OrderBy(t => t.name, StringComparer.Ordinal).ToList();
        int x = 0, y = 0;
        foreach (var t in children)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
        }
    }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
    public Vector4 baseClipRegion = new Vector4(0, 0, 640, 960);
    public Vector2 clipOffset;

    public Vector2 GetViewSize() { return new Vector2(baseClipRegion.z, baseClipRegion.w); }
    public Vector2 GetWindowSize() { return GetViewSize(); }
    public void SetRect(float x, float y, float width, float height) { baseClipRegion = new Vector4(x, y, width, height); }
}

public class UIScrollView : MonoBehaviour
{
    public Vector2 dragAmount;
    public void ResetPosition() { dragAmount = Vector2.zero; }
    public void SetDragAmount(float x, float y, bool updateScrollbars) { dragAmount = new Vector2(x, y); }
}
