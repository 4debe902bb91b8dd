// Stand-in for Unity's player loop (Time, coroutines and yield instructions, life-cycle messages, deferred Destroy): frames are run by Engine.Step, which the console player calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        /// <summary>
        /// deltaTime and fixedDeltaTime are both fixed at 0.02 here, whereas Unity measures
        /// deltaTime each frame and lets fixedDeltaTime be set; time is therefore paced by frames:
        /// WaitForSeconds(0.5f) yielded at frame 10 (time 0.2) gets until 0.7 and resumes at frame
        /// 35.
        /// </summary>
        public static float deltaTime => Engine.FrameTime;
        public static float fixedDeltaTime => Engine.FrameTime;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string method;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool finished;
        internal Engine.Wait wait;
        internal int afterFrame;
        internal float until;
        internal Coroutine waitingFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            this.owner = owner;
            this.routine = routine;
            this.method = method;
        }
    }

    public static class Engine
    {
        internal enum Wait
        {
            Frame,
            Fixed,
            EndOfFrame,
            Coroutine,
        }

        internal const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static bool inStep;
        static bool inEndOfFrame;

        // One frame of 0.02 s.
        public static void Step()
        {
            inStep = true;
            inEndOfFrame = false;
            Time.frameCount++;
            Time.time = (float)(Time.frameCount * (double)FrameTime);
            Input.BeginFrame();

            // Unity runs FixedUpdate zero or more times a frame and resumes WaitForFixedUpdate
            // coroutines after each run; here no FixedUpdate message is sent at all, and fixed
            // waits resume once, at the start of each Step.
            Resume(Wait.Fixed);
            MonoBehaviour[] snapshot = behaviours.ToArray();
            foreach (MonoBehaviour b in snapshot)
            {
                StartIfNeeded(b);
            }
            RunMessage(snapshot, "Update");
            Resume(Wait.Frame);
            // Unity handles OnMouse events before Update; here OnMouseDown comes after Update and
            // the resumed yield-null coroutines, and OnMouseUp, OnMouseEnter and the other mouse
            // messages are never sent.
            DispatchMouse();
            RunMessage(behaviours.ToArray(), "LateUpdate");
            GUI.Labels.Clear();
            // OnGUI is sent once a frame here, whereas Unity sends it at least twice (layout and
            // repaint) plus once for each input event.
            RunMessage(behaviours.ToArray(), "OnGUI");
            inEndOfFrame = true;
            Resume(Wait.EndOfFrame);
            DestroyPending();

            Input.EndFrame();
            inStep = false;
        }

        static void RunMessage(MonoBehaviour[] snapshot, string message)
        {
            foreach (MonoBehaviour b in snapshot)
            {
                if (b.enableCalled && !b.destroyed && Message(b.GetType(), message) != null)
                {
                    StartIfNeeded(b);
                    if (b.enableCalled && !b.destroyed)
                    {
                        Send(b, message);
                    }
                }
            }
        }

        static void StartIfNeeded(MonoBehaviour b)
        {
            if (b.started || !b.enableCalled || b.destroyed)
            {
                return;
            }
            b.started = true;
            IEnumerator routine = Send(b, "Start") as IEnumerator;
            if (routine != null)
            {
                StartCoroutine(b, routine, null);
            }
        }

        // OnMouseDown for the topmost collider under the mouse on Camera.main, when button 0 went down.
        static void DispatchMouse()
        {
            if (!Input.GetMouseButtonDown(0))
            {
                return;
            }
            Camera cam = Camera.main;
            if (cam == null)
            {
                return;
            }
            // The hit is a point test at the mouse's world position with a zero direction, against
            // 2D boxes only; Unity's OnMouseDown also reaches 3D colliders.
            RaycastHit2D hit = Physics2D.Raycast(cam.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (!hit)
            {
                return;
            }
            foreach (Component c in hit.collider.go.components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if (b != null && b.enableCalled && !b.destroyed)
                {
                    IEnumerator routine = Send(b, "OnMouseDown") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(b, routine, null);
                    }
                }
            }
        }

        // ---- life cycle ----

        internal static MethodInfo Message(Type type, string name)
        {
            Dictionary<string, MethodInfo> byName;
            if (!messages.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo>();
                messages[type] = byName;
            }
            MethodInfo method;
            if (!byName.TryGetValue(name, out method))
            {
                for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                byName[name] = method;
            }
            return method;
        }

        // Calls a message method on a MonoBehaviour; an exception is logged and the frame goes on.
        internal static object Send(Behaviour b, string message)
        {
            if (!(b is MonoBehaviour))
            {
                return null;
            }
            MethodInfo method = Message(b.GetType(), message);
            if (method == null)
            {
                return null;
            }
            try
            {
                return method.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return null;
        }

        internal static void Track(Component c)
        {
            MonoBehaviour b = c as MonoBehaviour;
            if (b != null)
            {
                behaviours.Add(b);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (!c.go.inScene)
            {
                return;
            }
            Track(c);
            Behaviour b = c as Behaviour;
            if (b != null && c.go.activeInHierarchy)
            {
                Wake(b);
            }
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.isEnabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy)
            {
                b.enableCalled = true;
                Send(b, "OnEnable");
            }
        }

        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                Behaviour b = c as Behaviour;
                if (b != null && !b.destroyed)
                {
                    Wake(b);
                }
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                if (child.go.active && go.activeInHierarchy)
                {
                    Activate(child.go);
                }
            }
        }

        static void Deactivate(GameObject go, bool wholeTree)
        {
            foreach (Component c in go.components.ToArray())
            {
                Disable(c);
            }
            foreach (Transform child in go.transformField.children.ToArray())
            {
                if (wholeTree || child.go.active)
                {
                    Deactivate(child.go, wholeTree);
                }
            }
        }

        // OnDisable for an enabled behaviour, and its coroutines stop.
        static void Disable(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null)
            {
                StopAll(m);
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || go.destroyed)
            {
                return;
            }
            bool now = go.activeInHierarchy;
            if (now && !wasActive)
            {
                Activate(go);
            }
            else if (!now && wasActive)
            {
                Deactivate(go, false);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.inScene || b.destroyed || !b.awoken || !b.go.activeInHierarchy)
            {
                return;
            }
            if (b.isEnabled && !b.enableCalled)
            {
                b.enableCalled = true;
                Send(b, "OnEnable");
            }
            else if (!b.isEnabled && b.enableCalled)
            {
                b.enableCalled = false;
                Send(b, "OnDisable");
            }
        }

        // ---- Destroy (at the end of the frame) ----

        internal static void ScheduleDestroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        static void DestroyPending()
        {
            if (pendingDestroy.Count == 0)
            {
                return;
            }
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch)
                {
                    DestroyNow(obj);
                }
            }
            objects.RemoveAll(go => go.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                Deactivate(go, true);
                Transform parent = go.transformField.parentField;
                if (parent != null)
                {
                    parent.children.Remove(go.transformField);
                    go.transformField.parentField = null;
                }
                MarkDestroyed(go);
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
            }
            else if (c != null)
            {
                Disable(c);
                c.go.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            go.inScene = false;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                MonoBehaviour m = c as MonoBehaviour;
                if (m != null)
                {
                    StopAll(m);
                }
            }
            foreach (Transform child in go.transformField.children)
            {
                MarkDestroyed(child.go);
            }
        }

        // ---- coroutines ----

        internal static bool CanStartCoroutine(MonoBehaviour owner)
        {
            if (owner.destroyed || owner.go == null || !owner.go.inScene || !owner.go.activeInHierarchy)
            {
                string name = owner.go != null ? owner.go.name : "";
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (!CanStartCoroutine(owner))
            {
                return null;
            }
            Coroutine c = new Coroutine(owner, routine, method);
            owner.coroutines.Add(c);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c.finished)
            {
                return;
            }
            c.finished = true;
            c.owner.coroutines.Remove(c);
            if (c.waitingFor != null)
            {
                c.waitingFor.waiters.Remove(c);
            }
            // Whoever waited on a stopped coroutine goes on next frame.
            foreach (Coroutine w in c.waiters)
            {
                if (!w.finished && w.waitingFor == c)
                {
                    w.waitingFor = null;
                    w.wait = Wait.Frame;
                    w.afterFrame = Time.frameCount;
                    w.until = 0f;
                }
            }
            c.waiters.Clear();
        }

        static void StopAll(MonoBehaviour m)
        {
            foreach (Coroutine c in m.coroutines.ToArray())
            {
                StopCoroutine(c);
            }
        }

        static void Finish(Coroutine c)
        {
            c.finished = true;
            c.owner.coroutines.Remove(c);
            Coroutine[] waiters = c.waiters.ToArray();
            c.waiters.Clear();
            foreach (Coroutine w in waiters)
            {
                if (!w.finished && w.waitingFor == c)
                {
                    w.waitingFor = null;
                    Advance(w);
                }
            }
        }

        static void Advance(Coroutine c)
        {
            if (c.finished)
            {
                return;
            }
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.finished)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            object y = c.routine.Current;
            c.wait = Wait.Frame;
            c.afterFrame = Time.frameCount;
            c.until = 0f;
            c.waitingFor = null;
            Coroutine target = y as Coroutine;
            IEnumerator nested = y as IEnumerator;
            WaitForSeconds seconds = y as WaitForSeconds;
            if (y is WaitForFixedUpdate)
            {
                c.wait = Wait.Fixed;
            }
            else if (y is WaitForEndOfFrame)
            {
                c.wait = Wait.EndOfFrame;
                if (inStep && !inEndOfFrame)
                {
                    c.afterFrame = Time.frameCount - 1;
                }
            }
            else if (seconds != null)
            {
                c.until = Time.time + seconds.seconds;
            }
            else if (nested != null)
            {
                target = StartCoroutine(c.owner, nested, null);
            }
            if (target != null && !target.finished && !c.finished)
            {
                c.wait = Wait.Coroutine;
                c.waitingFor = target;
                target.waiters.Add(c);
            }
        }

        static void Resume(Wait kind)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.finished && c.wait == kind && Time.frameCount > c.afterFrame && (kind != Wait.Frame || Time.time + 0.0001f >= c.until))
                {
                    Advance(c);
                }
            }
            running.RemoveAll(c => c.finished);
        }
    }
}
