// A stand-in for the Unity engine, not Unity: the objects src/ uses and the frame loop the start drives.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
  public static Dictionary<string, System.Action> Scenes = new();
  public static List<GameObject> Objects = new();
  public static string Scene;
  public static bool Quit;
  internal static string _pending;
  internal static float _now;
  internal static List<(MonoBehaviour behaviour, string method, float next, float rate)> _invokes = new();
  internal static List<GameObject> _doomed = new();
  private static HashSet<(object, string)> _sent = new();
  private static HashSet<(Collider2D, Collider2D)> _touching = new();

  /// <summary>
  /// Builds the scene's objects in place of the old ones, then sends Awake and Start.
  /// </summary>
  public static void Load(string name)
  {
    Scene = name;
    _pending = null;
    Objects = new();
    _invokes.Clear();
    _touching.Clear();
    _sent.Clear();
    Scenes[name]();
    Once(Objects, "Awake");
    Once(Objects, "Start");
  }

  /// <summary>
  /// One frame of dt seconds with these keys pressed and, before Update, a click on this button.
  /// </summary>
  public static void Frame(float dt, IEnumerable<KeyCode> keys, UI.Button click = null)
  {
    Time.deltaTime = dt;
    _now += dt;
    Input._keys = new(keys);
    click?.onClick.Invoke();
    Behaviours(Objects).ForEach(b => Send(b, "Update"));
    Behaviours(Objects).ForEach(b => Send(b, "LateUpdate"));
    for (var i = 0; i < _invokes.Count; i++)
    {
      var invoke = _invokes[i];
      for (; invoke.next <= _now; invoke.next += invoke.rate)
        Send(invoke.behaviour, invoke.method);
      _invokes[i] = invoke;
    }
    var colliders = Objects.Where(g => g.activeSelf).Select(g => g.GetComponent<Collider2D>()).Where(c => c != null).ToList();
    var touching = colliders.Where(c => c.GetComponent<Rigidbody2D>() != null).SelectMany(body => colliders
      .Where(c => c != body && Overlap(body, c)).SelectMany(c => new[] { (body, c), (c, body) })).ToHashSet();
    foreach (var (a, b) in touching.Except(_touching))
      Tell(a, "OnTriggerEnter2D", b);
    foreach (var (a, b) in _touching.Except(touching))
      Tell(a, "OnTriggerExit2D", b);
    _touching = touching;
    foreach (var g in _doomed.SelectMany(Tree).ToList())
    {
      Objects.Remove(g);
      g._destroyed = true;
    }
    _doomed.Clear();
    _invokes.RemoveAll(i => i.behaviour.gameObject._destroyed);
    if (_pending != null)
      Load(_pending);
    Once(Objects, "Start");
  }

  /// <summary>
  /// Takes an object and its children out of the scene, as a prefab asset.
  /// </summary>
  public static void Prefab(GameObject g) => Tree(g).ToList().ForEach(o => Objects.Remove(o));

  internal static IEnumerable<GameObject> Tree(GameObject g) =>
    g.transform._children.SelectMany(c => Tree(c.gameObject)).Prepend(g);

  internal static void Once(IEnumerable<GameObject> objects, string message) =>
    Behaviours(objects).Where(b => _sent.Add((b, message))).ToList().ForEach(b => Send(b, message));

  /// <summary>
  /// Only an object's own flag is checked, so a behaviour under a hidden parent still gets Update
  /// here, while in Unity a hidden parent stops its children's behaviours too.
  /// </summary>
  private static List<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects) =>
    objects.Where(g => g.activeSelf).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();

  private static void Send(object behaviour, string message, params object[] args) =>
    behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);

  private static bool Overlap(Collider2D a, Collider2D b)
  {
    var d = a.transform.position - b.transform.position;
    var reach = (a.size + b.size) / 2f;
    return Mathf.Abs(d.x) < reach && Mathf.Abs(d.y) < reach;
  }

  private static void Tell(Collider2D to, string message, Collider2D other) =>
    Behaviours(new[] { to.gameObject }).ForEach(b => Send(b, message, other));
}

public class Object
{
  internal bool _destroyed;

  /// <summary>
  /// Copies the whole object tree; references into the tree point at the copies.
  /// </summary>
  public static T Instantiate<T>(T original) where T : Object
  {
    var map = new Dictionary<Object, Object>();
    // The cast accepts only components: passing a GameObject throws InvalidCastException here,
    // while Unity's Instantiate copies either.
    Copy(((Component)(Object)original).gameObject, null, map);
    foreach (var copy in map.Values)
      for (var type = copy.GetType(); type != typeof(Object); type = type.BaseType)
        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (field.GetValue(copy) is Object value && map.TryGetValue(value, out var inner))
            field.SetValue(copy, inner);
    Engine.Once(map.Values.OfType<GameObject>(), "Awake");
    return (T)map[original];
  }

  public static void Destroy(GameObject g) => Engine._doomed.Add(g);

  private static void Copy(GameObject g, Transform parent, Dictionary<Object, Object> map)
  {
    var copy = new GameObject { tag = g.tag };
    copy.SetActive(g.activeSelf);
    copy.transform.position = g.transform.position;
    copy.transform.SetParent(parent);
    map[g] = copy;
    map[g.transform] = copy.transform;
    foreach (var c in g._components.Where(c => c is not Transform))
    {
      var clone = (Component)c.MemberwiseClone();
      copy._components.Add(clone);
      map[c] = clone;
    }
    g.transform._children.ForEach(c => Copy(c.gameObject, copy.transform, map));
  }

  private static Object Live(Object o) => o is null || o._destroyed ? null : o;

  public static bool operator ==(Object a, Object b) => ReferenceEquals(Live(a), Live(b));
  public static bool operator !=(Object a, Object b) => !(a == b);
}

public class GameObject : Object
{
  internal List<Component> _components = new();
  public string tag;
  public Transform transform { get; }
  public bool activeSelf { get; private set; } = true;

  public GameObject()
  {
    transform = Add<Transform>();
    Engine.Objects.Add(this);
  }

  /// <summary>
  /// The host's way of adding a component, as the editor does.
  /// </summary>
  public T Add<T>() where T : Component, new()
  {
    var c = new T { gameObject = this };
    _components.Add(c);
    return c;
  }

  /// <summary>
  /// Only the flag changes here, while Unity also sends OnEnable or OnDisable to the object's
  /// behaviours.
  /// </summary>
  public void SetActive(bool value) => activeSelf = value;
  public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
  /// <summary>
  /// Hidden objects can be found here, while Unity's FindGameObjectWithTag returns only active
  /// ones.
  /// </summary>
  public static GameObject FindGameObjectWithTag(string tag) => Engine.Objects.Find(g => g.tag == tag);
}

public class Component : Object
{
  public GameObject gameObject { get; internal set; }
  public Transform transform => gameObject.transform;
  public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
  public void InvokeRepeating(string methodName, float time, float repeatRate) =>
    Engine._invokes.Add((this, methodName, Engine._now + time, repeatRate));
}

public class Transform : Component
{
  internal List<Transform> _children = new();
  private Vector3 _position;
  public Vector3 localScale = new Vector3(1f, 1f, 1f);
  /// <summary>
  /// The host's record of the angles turned by Rotate.
  /// </summary>
  public Vector3 angles;
  public Transform parent { get; private set; }

  /// <summary>
  /// World position; the children move along.
  /// </summary>
  public Vector3 position
  {
    get => _position;
    set
    {
      var delta = value - _position;
      foreach (var g in Engine.Tree(gameObject))
        g.transform._position += delta;
    }
  }

  public void SetParent(Transform p)
  {
    parent?._children.Remove(this);
    parent = p;
    p?._children.Add(this);
  }

  public void Rotate(float x, float y, float z) => angles += new Vector3(x, y, z);
  public Transform GetChild(int index) => _children[index];
}
