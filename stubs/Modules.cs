// Stand-in for the Unity modules the scripts import (AI, UI, EventSystems, SceneManagement, Serialization),
// and for TextMeshPro and Cinemachine, written for this project. No navigation, drawing or camera work is done.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public int avoidancePriority = 50;
        public bool SetDestination(Vector3 target) { destination = target; return true; }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        public EventSystem() { current = this; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public void Select() { EventSystem.current.SetSelectedGameObject(gameObject); }
        // the button's selected look: nothing is drawn here
        public void OnSelect(BaseEventData eventData) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // the build index last asked for, for the host to load
        public static int requestedScene { get; internal set; } = -1;
        public static void LoadScene(int sceneBuildIndex) { requestedScene = sceneBuildIndex; }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : System.Attribute { }
}

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text;
    }
}

namespace Cinemachine
{
    public class CinemachineTargetGroup : MonoBehaviour
    {
        private readonly List<Transform> members = new List<Transform>();
        public void AddMember(Transform t, float weight, float radius) { if (!members.Contains(t)) members.Add(t); }
        public void RemoveMember(Transform t) { members.Remove(t); }
        public int FindMember(Transform t) => members.IndexOf(t);
    }
}
