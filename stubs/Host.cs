// Stand-in for the Unity engine's player loop, written for this project: the host (the example, a test) builds
// a scene in code, sets its serialized fields, feeds input and steps frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        // Unloads the scene and the engine's state, as loading a new scene would.
        public static void NewScene()
        {
            GameObject.scene.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Input.axes.Clear();
            Time.timeScale = 1f;
            EventSystem.current = null;
            SceneManager.requestedScene = -1;
            Application.quitRequested = false;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        // One frame of 0.1 s: Awake and OnEnable for behaviours newly active, Start once, then Update, in creation order.
        static void Frame()
        {
            Time.deltaTime = 0.1f * Time.timeScale;
            List<MonoBehaviour> live = new List<MonoBehaviour>();
            foreach (GameObject g in GameObject.scene.ToArray())
                if (g.activeInHierarchy)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour b) live.Add(b);
            foreach (MonoBehaviour b in live)
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake", null);
                    if (b.enabled) Call(b, "OnEnable", null);
                }
            foreach (MonoBehaviour b in live)
                if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (MonoBehaviour b in live)
                if (b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update", null);
            Input.down.Clear();
            Input.up.Clear();
        }

        public static void Press(string button) { Input.down.Add(button); }
        public static void Release(string button) { Input.up.Add(button); }
        public static void SetAxis(string axis, float value) { Input.axes[axis] = value; }

        // Sets a field, private or public, as a scene file does.
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Members);
                if (f != null) { f.SetValue(target, value); return; }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        // Calls a method of any access by name, with the value if it takes one.
        internal static void Call(object target, string method, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, Members);
                if (m == null) continue;
                m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
                return;
            }
        }
    }
}
