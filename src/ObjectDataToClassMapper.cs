/*
 * Generic component that binds one T instance to each added ObjectData whose tile data id matches
 * objectName or any name in otherObjectNames, and unbinds it when that object is removed. Saving
 * writes every bound instance. Loading only parks instances by object id, and the matching
 * object's add signal later picks up its parked instance instead of creating a fresh one.
 * Subclasses react through InstanceAdded and InstanceRemoved and can read the bound instances.
 */
using System.Collections.Generic;
using System.Xml;

using Common;
using Common.Signal;
using Common.Xml;

using UnityEngine;


namespace Game
{
  public abstract class ObjectDataToClassMapper<T> : SignalHandlerAcademiaComponent where T : class, IObjectDataClass, new()
  {
    /// <summary>
    /// Maps each managed object to its instance; it is the source for Instances, InstanceCount and
    /// Serialize.
    /// </summary>
    private readonly Dictionary<ObjectData, T> map = new Dictionary<ObjectData, T>();
    /// <summary>
    /// Loaded instances waiting for their object to be added. Each entry is used at most once and
    /// is removed when claimed.
    /// </summary>
    private readonly Dictionary<int, T> loadedInstances = new Dictionary<int, T>();

    [SerializeField]
    private List<T> classList = new List<T>();

    [SerializeField]
    private string objectName;

    [SerializeField]
    private string[] otherObjectNames;

    protected override void Awake()
    {
      base.Awake();

      // At least one name to manage must be configured.
      Assertion.Assert(!string.IsNullOrEmpty(objectName) || otherObjectNames.Length > 0);

      AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
      AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
    }

    protected virtual void OnObjectAdded(ISignalParameters parameters)
    {
      ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
      if (!ShouldManage(objectData))
        return;
      
      AddClassComponent(objectData);
    }

    private bool ShouldManage(ObjectData objectData)
    {
      if (objectData.IsDismantleMarker())
        return false;

      return IsOneOfObjectsToManage(objectData.TileDataId);
    }

    private bool IsOneOfObjectsToManage(string tileDataId)
    {
      if (otherObjectNames != null)
      {
        for (int n = 0; n < otherObjectNames.Length; n++)
        {
          if (tileDataId == otherObjectNames[n])
            return true;
        }
      }

      // The main name only matches when it is set; for example, an empty objectName never matches
      // an empty tile data id.
      return !string.IsNullOrEmpty(objectName) && objectName == tileDataId;
    }

    protected void AddClassComponent(ObjectData objectData)
    {
      T instance = ResolveObjectClassInstance(objectData);
      
      map[objectData] = instance;
      classList.Add(instance);

      // The instance is attached only when the object has no T component yet, but it is recorded
      // in map either way.
      if (objectData.GetComponent<T>() == null)
      {
        objectData.AddComponent(instance);
      }

      InstanceAdded(instance);
    }

    protected virtual void InstanceAdded(T instance)
    { }

    protected virtual void OnObjectRemoved(ISignalParameters parameters)
    {
      ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;
      if (!ShouldManage(objectData))
        return;

      RemoveClassComponent(objectData);
    }

    protected void RemoveClassComponent(ObjectData objectData)
    {
      T instance = Remove(objectData);

      InstanceRemoved(instance);
    }

    private T Remove(ObjectData objectData)
    {
      T instance = map.Find(objectData);
      Assertion.AssertNotNull(instance);

      // Detaches the component and forgets the mapping before the subclass hook runs in
      // RemoveClassComponent.
      objectData.RemoveComponent<T>();
      map.Remove(objectData);

      classList.Remove(instance);
      return instance;
    }

    protected virtual void InstanceRemoved(T instance)
    { }

    private T ResolveObjectClassInstance(ObjectData objectData)
    {
      // For example, if a save held an instance with ObjectId 7, the add signal for object 7
      // claims that instance, removes it from the pending set and binds it to the live object.
      T instance = loadedInstances.Find(objectData.ObjectId);

      if (instance != null)
      {
        loadedInstances.Remove(objectData.ObjectId);

        instance.ObjectData = objectData;
        return instance;
      }
      else
      {
        // Objects with no saved state get a new T bound to them.
        T component = new T();
        component.ObjectData = objectData;

        return component;
      }
    }

    protected string ObjectName
    {
      get { return objectName; }
      set { objectName = value; }
    }

    protected T GetInstance(ObjectData objectData)
    {
      return map.Find(objectData);
    }

    protected void ClearLoadedInstances()
    {
      loadedInstances.Clear();
    }

    protected void AddLoadedInstance(T instance)
    {
      loadedInstances[instance.ObjectId] = instance;
    }

    protected IEnumerable<T> Instances
    {
      get
      {
        return map.Values;
      }
    }

    protected int InstanceCount
    {
      get
      {
        return map.Count;
      }
    }

    public override void Serialize(XmlWriter writer)
    {
      foreach (KeyValuePair<ObjectData, T> kv in map)
      {
        // One write per bound instance, in the dictionary's enumeration order.
        WRITER.Write(writer, kv.Value);
      }
    }

    /// <summary>
    /// Static fields of a generic class exist separately for each T, so each mapper type has its
    /// own writer, loader and type name.
    /// </summary>
    private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(T));
    protected static readonly InstanceLoader LOADER = new InstanceLoader(typeof(T));
    protected static readonly string INSTANCE_TYPE_NAME = typeof(T).Name;

    public override void Deserialize(SimpleXmlNode node)
    {
      // Drops any parked instances from an earlier load before reading new ones.
      ClearLoadedInstances();

      for (int n = 0; n < node.Children.Count; n++)
      {
        var child = node.Children[n];

        // Only children tagged with T's type name are loaded as instances.
        if (child.TagName != INSTANCE_TYPE_NAME)
          continue;
        
        T instance = new T();
        LOADER.Load(child, instance);
        
        // If two saved instances share an ObjectId, the later one replaces the earlier.
        loadedInstances[instance.ObjectId] = instance;
      }
    }
  }
}
