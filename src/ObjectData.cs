/*
 * Holds the state of one placed tile object: its static tile data, its footprint position and
 * orientation, the rotated layout derived from them, and optional parameters, character slots and
 * typed components. Init fills the fields and marks the object active, then derives the max corner
 * and the image bounds from the rotated layout. Clear resets it to inactive. Most getters call
 * CheckIfActive, which only logs an error, so using a cleared object still returns whatever the
 * fields hold. Several values (rotated layout, max position, image rectangle, build item data) are
 * computed lazily and cached until Clear.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CommonEcs;
using Common;
using Common.Math;

using RTree;

namespace Game
{
  public class ObjectData
  {
    public static ObjectData Request()
    {
      return new ObjectData();
    }

    /// <summary>
    /// Builds a fresh instance and runs Init on it.
    /// </summary>
    public static ObjectData Request(int id, TileItemStaticData tileData, IntVector2 minPos, ObjectOrientation orientation, string layer)
    {
      ObjectData objectData = Request();
      objectData.Init(id, tileData, minPos, orientation, layer);
      return objectData;
    }


    private TileItemStaticData tileData;
    private TileItemStaticData buildItemData;

    private int objectId;
    private string tileDataId;
    private readonly IntVector2 minPos = new IntVector2();
    private IntVector2 maxPos;
    private ObjectOrientation orientation = ObjectOrientation.DOWN;
    private string layer;
    private string overrideViewName;
    private ObjectDataParameters parameters;

    private TileItemView view;

    private bool active = false;

    private List<CharacterSlot> slots;

    private Maybe<Rectangle> imageRectangle;

    private Dictionary<Type, IObjectDataClass> componentMap;

    private Resolve<TileItemLayout> rotatedLayout;

    /// <summary>
    /// Order matters. active is set before ResolveMaxPos because that method goes through
    /// RotatedLayout, which checks activity. ResolveMaxPos must run before CreateImageRectangle,
    /// which reads rotatedLayout.Value directly and relies on the layout already being resolved.
    /// </summary>
    public void Init(int id, TileItemStaticData tileData, IntVector2 minPos, ObjectOrientation orientation, string layer)
    {
      objectId = id;
      this.tileData = tileData;
      this.tileDataId = tileData.Id;
      // The position is copied into the readonly instance rather than keeping the caller's vector.
      this.minPos.Set(minPos);
      this.orientation = orientation;
      this.layer = layer;

      active = true;

      ResolveMaxPos();

      CreateImageRectangle();
    }

    public void Clear()
    {
      tileData = null;
      buildItemData = null;
      objectId = int.MinValue;
      tileDataId = null;
      orientation = null;
      layer = null;
      overrideViewName = null;
      parameters?.Clear();
      view = null;
      active = false;
      slots?.Clear();
      componentMap?.Clear();
      // Unmarking makes the next RotatedLayout access refill the same layout object for the new
      // orientation and tile data.
      rotatedLayout.UnmarkResolved();
    }

    /// <summary>
    /// Bounds of every IMAGE-flagged cell, offset by minPos. For example, minPos (10,5) with IMAGE
    /// at layout cells (1,0) and (2,1) gives (11,5,12,6). If no cell has the flag, the int
    /// sentinels are stored unchanged.
    /// </summary>
    private void CreateImageRectangle()
    {
      int minX = int.MaxValue;
      int minY = int.MaxValue;
      int maxX = int.MinValue;
      int maxY = int.MinValue;

      TileItemLayout layout = rotatedLayout.Value;
      for (int x = 0; x < layout.Width; ++x)
      {
        for (int y = 0; y < layout.Height; ++y)
        {
          if (!layout.ContainsFlag(x, y, TileItemLayout.IMAGE))
          {
            continue;
          }

          int tileX = minPos.x + x;
          minX = Mathf.Min(minX, tileX);
          maxX = Mathf.Max(maxX, tileX);

          int tileY = minPos.y + y;
          minY = Mathf.Min(minY, tileY);
          maxY = Mathf.Max(maxY, tileY);
        }
      }

      imageRectangle = new Maybe<Rectangle>(new Rectangle(minX, minY, maxX, maxY));
    }

    /// <summary>
    /// The max corner is inclusive. With minPos (10,5) and a 3x2 layout, the result is (12,6). An
    /// existing vector is reused after the first call.
    /// </summary>
    private void ResolveMaxPos()
    {
      TileItemLayout layout = RotatedLayout;
      if (maxPos == null)
      {
        maxPos = new IntVector2(minPos.x + layout.Width - 1, minPos.y + layout.Height - 1);
      }
      else
      {
        maxPos.Set(minPos.x + layout.Width - 1, minPos.y + layout.Height - 1);
      }
    }

    /// <summary>
    /// Setters of the persisted properties skip CheckIfActive, so they can be written while the
    /// object is inactive.
    /// </summary>
    [Persist]
    public int ObjectId
    {
      get
      {
        CheckIfActive();

        return objectId;
      }

      set
      {
        objectId = value;
      }
    }

    [Persist]
    public string TileDataId
    {
      get
      {
        CheckIfActive();

        return tileDataId;
      }

      set
      {
        tileDataId = value;
      }
    }

    [Persist]
    public IntVector2 MinPos
    {
      get
      {
        CheckIfActive();

        // Returns the internal vector itself, not a copy.
        return minPos;
      }

      set
      {
        minPos.Set(value);
      }
    }

    [Persist]
    public ObjectOrientation Orientation
    {
      get
      {
        CheckIfActive();

        return orientation;
      }

      set
      {
        orientation = value;
      }
    }

    public TileItemStaticData TileData
    {
      get
      {
        CheckIfActive();

        return tileData;
      }

      set
      {
        CheckIfActive();

        // tileDataId is updated together with the data so the two stay in step.
        tileData = value;
        tileDataId = tileData.Id;
      }
    }

    [Persist]
    public ObjectDataParameters Parameters
    {
      get
      {
        CheckIfActive();

        return parameters;
      }

      set
      {
        parameters = value;
      }
    }

    public TileItemView View
    {
      get
      {
        CheckIfActive();

        return view;
      }

      set
      {
        CheckIfActive();
        view = value;
      }
    }

        [Persist]
        public string Layer
        {
            get { return layer; }
            set { layer = value; }
        }

        [Persist]
        public string OverrideViewName
        {
            get
            {
                CheckIfActive();
                return overrideViewName;
            }
            set { overrideViewName = value; }
        }

    /// <summary>
    /// Allocates the layout once, then fills it from the orientation and the tile data. The result
    /// is cached until Clear unmarks it.
    /// </summary>
    public TileItemLayout RotatedLayout
    {
      get
      {
        CheckIfActive();

        if (!rotatedLayout.Resolved)
        {
          if (rotatedLayout.IsNullOrDefault)
          {
            rotatedLayout.Value = new TileItemLayout();
          }

          ObjectOrientation.ResolveRotatedLayout(orientation, tileData, rotatedLayout.InternalValue);
          rotatedLayout.MarkResolved();

        }

        return rotatedLayout.Value;
      }
    }

    /// <summary>
    /// Scans x first, then y, so it returns the tile of the IMAGE cell with the lowest x and, among
    /// those, the lowest y. If no cell has the flag, it asserts and returns null.
    /// </summary>
    public Tile FirstImageTile
    {
      get
      {
        TileItemLayout layout = RotatedLayout;
        for (int x = 0; x < layout.Width; ++x)
        {
          for (int y = 0; y < layout.Height; ++y)
          {
            if (!layout.ContainsFlag(x, y, TileItemLayout.IMAGE))
            {
              continue;
            }

            Tile tile = TileUtils.ResolveTile(MinPos.x + x, MinPos.y + y);
            Assertion.AssertNotNull(tile);

            return tile;
          }
        }

        Assertion.Assert(false, "Can't have a tile data with no Image flag: " + TileData.Id);

        return null;
      }
    }

    /// <summary>
    /// This property skips CheckIfActive because it is the activity flag itself.
    /// </summary>
    [Persist(true)]
    public bool Active
    {
      get
      {
        return active;
      }

      set
      {
        active = value;
      }
    }

    /// <summary>
    /// Only worker-task tiles have a build item, looked up through their "BuildItem" property. For
    /// other tiles the result stays null and the check repeats on each call.
    /// </summary>
    public TileItemStaticData BuildItemData
    {
      get
      {
        CheckIfActive();

        if (buildItemData == null)
        {
          if (tileData.WorkerTask)
          {
            string buildItemId = tileData.GetProperty("BuildItem");
            Assertion.AssertNotEmpty(buildItemId);

            buildItemData = TileUtils.ResolveStaticData(buildItemId);
          }
        }

        return buildItemData;
      }
    }

    public string GetParameter(string key)
    {
      CheckIfActive();

      return parameters?.Get(key);
    }

    public void ClearParameters()
    {
      CheckIfActive();

      parameters?.Clear();
    }

    /// <summary>
    /// The list is created on first use with room for one slot. Until then Slots returns null.
    /// </summary>
    public void AddCharacterSlot(CharacterSlot slot)
    {
      CheckIfActive();

      if (slots == null)
      {
        slots = new List<CharacterSlot>(1);
      }

      slots.Add(slot);
    }

    public void ClearSlots()
    {
      CheckIfActive();

      slots?.Clear();
    }

    public IReadOnlyList<CharacterSlot> Slots
    {
      get
      {
        CheckIfActive();

        return slots;
      }
    }

    public Rectangle Rectangle
    {
      get
      {
        CheckIfActive();

        return new Rectangle(minPos.x, minPos.y, MaxPos.x, MaxPos.y);
      }
    }

    public IntVector2 MaxPos
    {
      get
      {
        CheckIfActive();

        if (maxPos == null)
        {
          ResolveMaxPos();
          Assertion.AssertNotNull(maxPos);
        }

        return maxPos;
      }
    }

    public CharacterSlot GetRandomSlot()
    {
      CheckIfActive();

      if (slots == null || slots.Count == 0)
      {
        return null;
      }

      // Unity's integer Random.Range excludes the upper bound, so every index from 0 to Count-1
      // can be picked.
      int index = UnityEngine.Random.Range(0, slots.Count);
      return slots[index];
    }

    /// <summary>
    /// Returns the first slot in insertion order whose tile has no physical blocker, or null.
    /// </summary>
    public CharacterSlot GetUnblockedSlot()
    {
      CheckIfActive();

      if (slots == null)
      {
        return null;
      }

      foreach (CharacterSlot slot in slots)
      {
        if (slot.Tile.HasPhysicalBlocker)
        {
          continue;
        }

        return slot;
      }

      return null;
    }

    /// <summary>
    /// Components are keyed by the static type argument T, not the runtime type, so they must be
    /// fetched and removed with the same T. A duplicate key trips the assert and then overwrites
    /// the entry.
    /// </summary>
    public void AddComponent<T>(T component) where T : IObjectDataClass
    {
      CheckIfActive();

      if (componentMap == null)
      {
        componentMap = new Dictionary<Type, IObjectDataClass>();
      }

      Type type = typeof(T);
      Assertion.Assert(!componentMap.ContainsKey(type));

      componentMap[type] = component;
    }

    public T RemoveComponent<T>() where T : class, IObjectDataClass
    {
      CheckIfActive();

      if (componentMap == null)
      {
        return null;
      }

      Type type = typeof(T);

      T component = (T)componentMap.Find(type);
      componentMap.Remove(type);

      return component;
    }

    public T GetComponent<T>() where T : class, IObjectDataClass
    {
      CheckIfActive();

      if (componentMap == null)
      {
        return null;
      }

      Type type = typeof(T);
      return (T)componentMap.Find(type);
    }

    public Option<T> GetComponentAsOption<T>() where T : class, IObjectDataClass
    {
      var component = GetComponent<T>();
      return component == null ? Option<T>.NONE : Option<T>.Some(component); 
    }

    /// <summary>
    /// Reads active directly instead of calling CheckIfActive, so an inactive object returns false
    /// without logging.
    /// </summary>
    public bool IsDismantleMarker()
    {
      return active && parameters != null && DISMANTLE.EqualsFast(parameters.Get("TaskType"));
    }

    public bool IsRepairMarker()
    {
      return active && parameters != null && REPAIR.EqualsFast(parameters.Get("TaskType"));
    }

    /// <summary>
    /// Worker-task tiles and dismantle markers count as tasks. Repair markers do not.
    /// </summary>
    public bool IsTask
    {
      get
      {
        return (active && tileData.WorkerTask) || IsDismantleMarker();
      }
    }

    public const string DISMANTLE = "Dismantle";
    public const string REPAIR = "Repair";

    public Rectangle ImageRectangle
    {
      get
      {
        CheckIfActive();

        // Rebuilds the bounds if they have not been computed yet.
        if (imageRectangle.IsEmpty)
        {
          CreateImageRectangle();
          Assertion.Assert(imageRectangle.HasValue);
        }

        return imageRectangle.Value;
      }
    }

    public override string ToString()
    {
      // Goes through the TileDataId getter, so printing an inactive object logs an error.
      return TileDataId + " at " + minPos;
    }

    private void CheckIfActive()
    {
      if (!active)
      {
        Debug.LogError("Trying to use an ObjectData that's no longer active.");
      }
    }
  }
}
