/*
 * Keeps a count of placed objects per item id from the add and remove signals, skipping dismantle
 * markers. It answers the GET_OBJECT_COUNT query from these counts. After each removal it sends
 * OBJECT_COUNT_CHANGED_AFTER_REMOVAL, so listeners see the count that already includes the
 * removal.
 */
using Common;
using Common.Signal;
using System.Collections.Generic;

namespace Game
{
  public class ObjectCountManager : SignalHandlerAcademiaComponent
  {
    private readonly Dictionary<string, int> countMap = new Dictionary<string, int>(100);

    protected override void Awake()
    {
      base.Awake();

      AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
      AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);

      // Ids that have never been added give 0 instead of failing.
      GameQueries.GET_OBJECT_COUNT.RegisterProvider((ObjectName request) => {
        int result;
        if (countMap.TryGetValue(request.objectName, out result))
        {
          return result;
        }

        return 0;
      });
    }

    private void OnObjectAdded(ISignalParameters parameters)
    {
      ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;

      if (objectData == null)
      {
        return;
      }

      if (objectData.IsDismantleMarker())
      {
        return;
      }


      // Counts are kept by the item id of the tile data, so every placed object of the same item
      // shares one counter.
      string id = objectData.TileData.ItemId;

      if (countMap.ContainsKey(id))
      {
        int count = countMap[id];
        countMap[id] = count + 1;
      }
      else
      {
        countMap[id] = 1;
      }
    }

    private void OnObjectRemoved(ISignalParameters parameters)
    {
      ObjectData objectData = parameters.GetParameter("ObjectData") as ObjectData;

      if (objectData == null)
      {
        return;
      }

      if (objectData.IsDismantleMarker())
      {
        return;
      }

      string id = objectData.TileData.ItemId;

      Assertion.Assert(countMap.ContainsKey(id));

      int count = countMap[id];
      int newCount = count - 1;
      // Clamped so that a count never goes below zero.
      countMap[id] = (newCount < 0) ? 0 : newCount;

      Signal signal = GameSignals.OBJECT_COUNT_CHANGED_AFTER_REMOVAL;
      // The signal object is shared, so its old parameters are cleared before this object is
      // attached.
      signal.ClearParameters();
      signal.AddParameter("ObjectData", objectData);
      signal.Dispatch();
    }

    /// <summary>
    /// Static helper that goes through the registered query, so callers need no reference to this
    /// component.
    /// </summary>
    public static int GetObjectCount(string objectName)
    {
      return GameQueries.GET_OBJECT_COUNT.Execute(new ObjectName(objectName));
    }
  }
}
