// Stand-in for the Unity engine's modules the scripts use: NavMesh agents, UI, UnityEvent, scene
// loading, the Unity Ads service (plain: it always has an ad once initialised) and Analytics.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The whole ground is walkable, so the point itself is on the mesh.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    /// <summary>Walks straight to its destination at speed while not stopped.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float baseOffset;
        public float stoppingDistance;
        public bool isStopped;
        public bool updateRotation = true;
        [NonSerialized] Vector3 destination;
        public bool hasPath { get; private set; }
        /// <summary>
        /// pathStatus is fixed at PathComplete, so checks for partial or invalid paths never see
        /// anything else here.
        /// </summary>
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        /// <summary>
        /// Any target is accepted and true returned, even on a disabled agent, where Unity logs an
        /// error and returns false.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath || isStopped) return;
            Vector3 to = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (to.magnitude <= stoppingDistance) return;
            // The agent faces its heading at once; Unity's agent turns toward it gradually at its
            // angular speed.
            if (updateRotation && new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
            transform.position = to.magnitude <= step ? destination : transform.position + to.normalized * step;
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners added in code, and persistent calls that a scene file holds (target, method and
    /// arguments), which are cloned with their target remapped.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [Serializable]
        public class PersistentCall
        {
            public Object target;
            public string methodName;
            public object[] arguments;
        }

        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<Action> listeners = new List<Action>();

        public void AddListener(Action call) => listeners.Add(call);
        public void RemoveListener(Action call) => listeners.Remove(call);

        /// <summary>What the scene editor stores when a button is wired to a method.</summary>
        public void AddPersistentListener(Object target, string methodName, params object[] arguments)
            => persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, arguments = arguments });

        public void Invoke()
        {
            foreach (PersistentCall p in persistentCalls.ToList())
            {
                if (!p.target) continue;
                System.Reflection.MethodInfo m = p.target.GetType().GetMethods()
                    .First(x => x.Name == p.methodName && x.GetParameters().Length == p.arguments.Length);
                EngineLoop.Call(() => m.Invoke(p.target, p.arguments));
            }
            foreach (Action a in listeners.ToList()) EngineLoop.Call(() => { a(); return null; });
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        public string text;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public Sprite overrideSprite;
        public float fillAmount = 1;
        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image => GetComponent<Image>();
    }

    /// <summary>Setting a new value raises onValueChanged, as Unity's does.</summary>
    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent { }
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            // The value is stored unclamped and listeners get no argument, unlike Unity's Slider,
            // which clamps to its minimum and maximum and passes the new value.
            set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active = new Scene { buildIndex = 0, name = "Game" };
        static Scene? pending;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(int sceneBuildIndex) => pending = new Scene { buildIndex = sceneBuildIndex, name = "Scene" + sceneBuildIndex };
        public static void LoadScene(string sceneName) => pending = new Scene { buildIndex = -1, name = sceneName };

        /// <summary>At the end of the frame every object not kept by DontDestroyOnLoad goes.</summary>
        internal static void ProcessLoad()
        {
            if (pending == null) return;
            active = pending.Value;
            pending = null;
            foreach (GameObject go in EngineLoop.objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
                EngineLoop.DestroyTree(go, true);
            Debug.Log("Scene loaded: " + active.name);
        }

        internal static void Reset()
        {
            active = new Scene { buildIndex = 0, name = "Game" };
            pending = null;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public class MetaData
    {
        readonly string category;
        Dictionary<string, object> values = new Dictionary<string, object>();
        public MetaData(string category) { this.category = category; }
        public void Set(string key, object value) => values[key] = value;
        public override string ToString() => category + " " + string.Join(", ", values.Select(p => p.Key + "=" + p.Value));
    }

    /// <summary>Ad service stand-in: once initialised it always has an ad.</summary>
    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId) => Initialize(gameId, false);

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Unity Ads initialized " + gameId);
        }

        public static bool IsReady() => isInitialized;
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show() => Show(null, null);

        public static void Show(string placementId, ShowOptions options = null)
        {
            Debug.Log("Unity Ads shown " + placementId);
            // The callback gets Finished at once, before Show returns; Unity calls back once the
            // ad closes and can report Skipped or Failed.
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }

        public static void SetMetaData(MetaData metaData) => Debug.Log("Unity Ads metadata " + metaData);

        internal static void Reset() => isInitialized = false;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics event " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
