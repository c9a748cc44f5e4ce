/*
 * Creates scene objects in code the way the Inspector would. Go makes an object under an optional
 * parent, and Add attaches a component and runs an optional setter on it. The UI helpers build on
 * these two.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small helpers the scene builders use to create objects as the Inspector would.
public static class Build
{
    public static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the object's local position, rotation and scale rather than
        // preserving its world values.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T component = go.AddComponent<T>();
        // The setter runs right after AddComponent, so callers can fill fields before they receive
        // the component.
        if (set != null)
            set(component);
        return component;
    }

    public static T Add<T>(string name, GameObject parent, Action<T> set = null) where T : Component
    {
        return Add(Go(name, parent), set);
    }

    public static Text Label(string name, GameObject parent, string text = "")
    {
        return Add<Text>(name, parent, t => t.text = text);
    }

    public static Button Button(string name, GameObject parent, UnityAction onClick = null)
    {
        GameObject go = Go(name, parent);
        // The Image is added before the Button so the button has a graphic.
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    public static Slider Slider(string name, GameObject parent)
    {
        return Add<Slider>(name, parent);
    }

    public static Image Image(string name, GameObject parent)
    {
        return Add<Image>(name, parent);
    }

    public static GameObject Prefab(string name)
    {
        return Engine.Prefab(name);
    }
}
