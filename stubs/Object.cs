// Stand-in for UnityEngine's objects, components, MonoBehaviour lifecycle, coroutines and frame loop: written from this game's calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute { }

  public class Object
  {
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    public static GameObject Instantiate(GameObject original, Transform parent)
    {
      GameObject copy = original.Copy(parent);
      copy.Wake();
      return copy;
    }

    public static void Destroy(Object o)
    {
      // Destruction takes effect at once here, with no OnDestroy call; Unity delays destruction to
      // the end of the current frame.
      if (o is Component c)
      {
        c.gameObject.components.Remove(c);
        c.destroyed = true;
      }
      else if (o is GameObject g)
      {
        g.transform.SetParent(null);
        Engine.roots.Remove(g);
        foreach (GameObject x in g.Tree())
        {
          x.destroyed = true;
          x.components.ForEach(k => k.destroyed = true);
        }
      }
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new();
    public readonly Transform transform;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
      this.name = name;
      transform = new Transform { gameObject = this };
      components.Add(transform);
      Engine.roots.Add(this);
    }

    public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// No OnEnable or OnDisable is called here, unlike Unity.
    /// </summary>
    public void SetActive(bool value)
    {
      activeSelf = value;
      Wake();
    }

    public T AddComponent<T>() where T : Component, new()
    {
      T c = new T { gameObject = this };
      components.Add(c);
      if (c is MonoBehaviour b) Engine.behaviours.Add(b);
      Wake();
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal IEnumerable<GameObject> Tree() => transform.children.ToList().SelectMany(t => t.gameObject.Tree()).Prepend(this);

    // Awake, once, for each script of this object and its children that has become active in the hierarchy
    internal void Wake()
    {
      if (!activeInHierarchy) return;
      foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
      {
        if (b.awoken || b.destroyed) continue;
        b.awoken = true;
        Engine.Call(b, "Awake");
      }
      foreach (Transform t in transform.children.ToList()) t.gameObject.Wake();
    }

    // copies the object and its children: their built-in components' settings and the scripts' public and [SerializeField] fields
    internal GameObject Copy(Transform parent)
    {
      // The copy keeps the original's name; Unity appends "(Clone)".
      GameObject g = new GameObject(name) { activeSelf = activeSelf };
      g.transform.SetParent(parent);
      g.transform.localPosition = transform.localPosition;
      g.transform.localScale = transform.localScale;
      foreach (Component c in components.Where(c => c != transform))
      {
        Component n = (Component)Activator.CreateInstance(c.GetType());
        for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
        {
          if (t == typeof(MonoBehaviour)) continue;
          foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          {
            // References are copied as they are, so a field that pointed into the original's tree
            // still points there. Unity's Instantiate redirects such references to the matching
            // copies.
            if (t.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField))) f.SetValue(n, f.GetValue(c));
          }
        }
        n.gameObject = g;
        g.components.Add(n);
        if (n is MonoBehaviour b) Engine.behaviours.Add(b);
      }
      foreach (Transform t in transform.children.ToList()) t.gameObject.Copy(g.transform);
      return g;
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    public T[] GetComponentsInChildren<T>(bool includeInactive) =>
      gameObject.Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
  }

  public class Transform : Component
  {
    internal readonly List<Transform> children = new();
    public Transform parent { get; private set; }
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3(1, 1, 1);

    /// <summary>
    /// Only a direct child with the exact name matches here; Unity also accepts a path of names
    /// separated by '/'.
    /// </summary>
    public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);

    public void SetParent(Transform p)
    {
      if (parent != null) parent.children.Remove(this);
      else Engine.roots.Remove(gameObject);
      parent = p;
      if (p != null) p.children.Add(this);
      else Engine.roots.Add(gameObject);
    }
  }

  public class Behaviour : Component
  {
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && !destroyed && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour
  {
    internal bool awoken, started;

    public Coroutine StartCoroutine(IEnumerator routine)
    {
      Coroutine c = new Coroutine { owner = this, routine = routine };
      if (c.Step()) Engine.coroutines.Add(c);
      return c;
    }

    public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Call(this, methodName));

    public static void print(object message) => Console.WriteLine(message);
  }

  public sealed class Coroutine
  {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    int frame;
    float until;

    // runs up to the next yield; false once the routine has ended
    internal bool Step()
    {
      if (!routine.MoveNext()) return false;
      frame = Engine.frame;
      // Anything other than WaitForSeconds, including another Coroutine or IEnumerator, waits just
      // one frame here; in Unity, yielding a Coroutine waits until that coroutine ends.
      until = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
      return true;
    }

    internal bool Ready => frame < Engine.frame && until <= Time.time + 0.0001f;
  }

  public class WaitForSeconds
  {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
  }

  // the host's side of the engine: the scene's roots, and one frame at a time
  public static class Engine
  {
    internal static readonly List<GameObject> roots = new();
    internal static readonly List<MonoBehaviour> behaviours = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static int frame;
    static readonly Dictionary<(Type, string), MethodInfo> methods = new();

    public static IReadOnlyList<GameObject> Roots => roots;

    public static void Clear()
    {
      roots.Clear();
      behaviours.Clear();
      coroutines.Clear();
      frame = 0;
      Time.time = 0f;
      Input.heldButtons = new bool[3];
      Input.mouseScrollDelta = default;
      Application.quitRequested = false;
    }

    // one frame: Start where it is due, Update, then the coroutines whose wait is over; the time moves on by Time.deltaTime
    public static void Frame()
    {
      frame++;
      Time.time = frame * Time.deltaTime;
      behaviours.RemoveAll(b => b.destroyed);
      foreach (MonoBehaviour b in behaviours.ToList())
      {
        if (!b.awoken || b.started || !b.isActiveAndEnabled) continue;
        b.started = true;
        if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
      }
      foreach (MonoBehaviour b in behaviours.ToList())
      {
        if (b.started && b.isActiveAndEnabled) Call(b, "Update");
      }
      foreach (Coroutine c in coroutines.ToList())
      {
        if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
        else if (c.Ready && !c.Step()) coroutines.Remove(c);
      }
    }

    internal static object Call(object o, string n)
    {
      if (!methods.TryGetValue((o.GetType(), n), out MethodInfo m))
      {
        m = o.GetType().GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        methods[(o.GetType(), n)] = m;
      }
      return m?.Invoke(o, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
  }
}
