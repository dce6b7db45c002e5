/*
 * Base IObjectDataClass that stores a persisted object id and the ObjectData it is bound to, and
 * keeps the two consistent.
 */
using Common;
using UnityEngine;

namespace Game
{
  public abstract class ObjectDataClassAdapter : IObjectDataClass
  {
    [Persist]
    public int ObjectId
    {
      get
      {
        return objectId;
      }

      set
      {
        objectId = value;
      }
    }

    public virtual ObjectData ObjectData
    {
      get
      {
        return objectData;
      }

      set
      {
        // An id that is already set, for example one restored from a save, must match the assigned
        // data. An unset id is taken from the data.
        if (objectId >= 0)
        {
          Assertion.Assert(value.ObjectId == objectId);
        }
        else
        {
          objectId = value.ObjectId;
        }

        objectData = value;
      }
    }

    public bool Active
    {
      get
      {
        return objectData.Active;
      }
    }

    /// <summary>
    /// -1 means no id has been assigned yet.
    /// </summary>
    private int objectId = -1;
    private ObjectData objectData;
  }
}
