using System;
using System.Reflection;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What Unity's scene and prefab files do: makes objects, adds components and sets their
/// serialized fields, whatever their access.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var c = go.AddComponent<T>();
        foreach (var (field, value) in fields) Set(c, field, value);
        return c;
    }

    /// <summary>Sets a serialized field, or the backing field of a [field: SerializeField] property.</summary>
    public static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    ?? t.GetField("<" + field + ">k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            f.SetValue(target, value);
            return;
        }
        throw new ArgumentException(target.GetType().Name + " has no field " + field);
    }

    /// <summary>A struct with its serialized fields set.</summary>
    public static T Value<T>(params (string field, object value)[] fields) where T : struct
    {
        object boxed = default(T);
        foreach (var (field, value) in fields) Set(boxed, field, value);
        return (T)boxed;
    }

    public static EventReference Sound(string path) => new EventReference { Path = "event:/" + path };

    public static Image Image(GameObject go, Sprite sprite = null)
    {
        var image = go.AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    public static TMP_Text Text(string name, Transform parent, string text)
    {
        var label = Obj(name, parent).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    /// <summary>A button with an image, and a label when one is given.</summary>
    public static Button Button(string name, Transform parent, Action onClick = null, string label = null)
    {
        var go = Obj(name, parent);
        Image(go, GameAssets.Blank);
        var button = go.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(() => onClick());
        if (label != null) Text("Label", go.transform, label);
        return button;
    }
}
