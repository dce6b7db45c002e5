/*
 * Indexes the objects of one place by tile layer in two maps: one for ordinary objects and one for
 * task objects, with at most one object per layer in each. A worker-task object is filed under the
 * layer of the item it builds, while other tasks, such as dismantle markers, use their own layer.
 * Remove recomputes the key the same way Add did, so IsTask, the tile data and the layer must not
 * change between the two calls.
 */
using Common;
using System.Collections.Generic;

namespace Game
{
  public class ObjectDataContainer
  {
    private readonly Dictionary<string, ObjectData> objectMap = new Dictionary<string, ObjectData>();
    private readonly Dictionary<string, ObjectData> taskObjectMap = new Dictionary<string, ObjectData>();

    public void Add(ObjectData data)
    {
      if (data.IsTask)
      {
        if (data.TileData.WorkerTask)
        {
          Assertion.Assert(!taskObjectMap.ContainsKey(data.BuildItemData.TileLayer));
          taskObjectMap[data.BuildItemData.TileLayer] = data;
        }
        else
        {
          Assertion.Assert(!taskObjectMap.ContainsKey(data.Layer));
          taskObjectMap[data.Layer] = data;
        }
      }
      else
      {
        Assertion.Assert(objectMap.Find(data.Layer) == null);
        objectMap[data.Layer] = data;
      }
    }

    public ObjectData Get(string layer)
    {
      // Lookups take the target layer. The tasks layer itself is never used as a key, so passing
      // it trips the assert.
      Assertion.Assert(!TileLayers.TASKS.EqualsFast(layer));
      return objectMap.Find(layer);
    }

    public ObjectData GetTask(string layer)
    {
      Assertion.Assert(!TileLayers.TASKS.EqualsFast(layer));
      return taskObjectMap.Find(layer);
    }


    public void Remove(ObjectData objectData)
    {
      if (objectData.IsTask)
      {
        if (objectData.TileData.WorkerTask)
        {
          Assertion.Assert(taskObjectMap.ContainsKey(objectData.BuildItemData.TileLayer));
          taskObjectMap.Remove(objectData.BuildItemData.TileLayer);
        }
        else
        {
          Assertion.Assert(taskObjectMap.ContainsKey(objectData.Layer));
          taskObjectMap.Remove(objectData.Layer);
        }
      }
      else
      {
        Assertion.Assert(objectMap.ContainsKey(objectData.Layer));
        objectMap.Remove(objectData.Layer);
      }
    }

    public bool IsEmpty
    {
      get
      {
        return objectMap.Count == 0 && taskObjectMap.Count == 0;
      }
    }

    public void Clear()
    {
      objectMap.Clear();
      taskObjectMap.Clear();
    }

    /// <summary>
    /// Only the ordinary objects are logged; task objects are left out.
    /// </summary>
    public void PrintContents()
    {
      UnityEngine.Debug.Log("Objects: ");
      foreach (var obj in objectMap)
      {
        UnityEngine.Debug.Log(obj.Value.TileDataId);
      }
    }
  }
}
