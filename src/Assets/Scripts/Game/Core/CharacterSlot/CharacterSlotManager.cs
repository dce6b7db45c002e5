/*
 * Owns every character slot in three views: a list walked by the update coroutine, a map by grid
 * position, and an R-tree for area searches. Object added and removed signals run the addition and
 * removal processes over the object's rotated layout. Zone resolution and nearest-slot searches
 * fill lists supplied by the caller. A new day releases all occupants. The coroutine visits every
 * slot in batches to drop departed occupants and stale reservations. Awake wires listeners and the
 * processes before Start launches the coroutine.
 */
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.Math;
using Common.Signal;

using RTree;
using MEC;

namespace Game
{
  public class CharacterSlotManager : AcademiaComponent
  {
    private readonly SimpleList<CharacterSlot> masterList = new SimpleList<CharacterSlot>();

    private readonly IntVec2Dictionary<CharacterSlot> slotMap = new IntVec2Dictionary<CharacterSlot>();

    /// <summary>
    /// Holds each slot's single-tile rectangle and is searched by the CollectNearestSlots
    /// overloads.
    /// </summary>
    private readonly RTree<CharacterSlot> slotTree = new RTree<CharacterSlot>(7, 1);

    private CharacterSlotAdditionProcess additionProcess;

    private CharacterSlotRemovalProcess removalProcess;

    private CoroutineHandle updateHandle;

    /// <summary>
    /// Answers with the usable slot at a position, or null, through ResolveSlotAt.
    /// </summary>
    public static readonly Query<IntVector2, CharacterSlot> GET_CHARACTER_SLOT_AT_TILE_POSITION = new Query<IntVector2, CharacterSlot>();

    /// <summary>
    /// Example: with 450 slots a pass yields after the 200th and 400th slots and again at the end,
    /// so it spans three frames.
    /// </summary>
    private const int SLOTS_TO_PROCESS_PER_FRAME = 200;

    /// <summary>
    /// The search half-width starts at 3 and grows by 3 (3, 6, … 99). The next step, 102, exceeds
    /// MAX_SIDE and ends the search empty. Side 3 covers a 7x7 tile square.
    /// </summary>
    private const int MAX_SIDE = 100;
    private const int EXPAND_SIZE = 3;

    private void Awake()
    {
      GameSignals.OBJECT_ADDED.AddListener(AddSlots);
      GameSignals.OBJECT_REMOVED.AddListener(RemoveSlots);
      GameSignals.RESOLVE_CHARACTER_SLOTS_AT_ZONE.AddListener(ResolveSlotsAtZone);
      GameSignals.DAY_CHANGED.AddListener(OnNewDay);
      GameSignals.COLLECT_NEAREST_SLOTS.AddListener(CollectNearestSlots);

      additionProcess = new CharacterSlotAdditionProcess(masterList, slotMap, slotTree);
      removalProcess = new CharacterSlotRemovalProcess(slotMap);

      GET_CHARACTER_SLOT_AT_TILE_POSITION.RegisterProvider(ResolveSlotAt);
    }

    /// <summary>
    /// Null when no slot exists there or the slot is unusable.
    /// </summary>
    private CharacterSlot ResolveSlotAt(IntVector2 position)
    {
      if (!slotMap.TryGet(position, out CharacterSlot slot))
        return null;
      if (!IsUsableSlot(slot))
        return null;
      return slot;
    }

    private void OnDestroy()
    {
      GameSignals.OBJECT_ADDED.RemoveListener(AddSlots);
      GameSignals.OBJECT_REMOVED.RemoveListener(RemoveSlots);
      GameSignals.RESOLVE_CHARACTER_SLOTS_AT_ZONE.RemoveListener(ResolveSlotsAtZone);
      GameSignals.DAY_CHANGED.RemoveListener(OnNewDay);
      GameSignals.COLLECT_NEAREST_SLOTS.RemoveListener(CollectNearestSlots);
      Timing.KillCoroutines(updateHandle);
    }

    private void Start()
    {
      updateHandle = Timing.RunCoroutine(ExecuteUpdate());
    }

    /// <summary>
    /// The game-minute rate is read once per pass, so a pass that spans several frames uses one
    /// value.
    /// </summary>
    private IEnumerator<float> ExecuteUpdate()
    {
      while (Application.isPlaying)
      {
        var count = 0;
        var secondsPerGameMinute = GameQueries.GET_SECONDS_PER_GAME_MINUTE.Execute();
        for (var i = 0; i < masterList.Count; i++)
        {
          // Update reservation and occupancy
          masterList[i].ReleaseIfOccupantHasGone();
          masterList[i].ClearReservationIfReservedTooLong(secondsPerGameMinute);

          // Control FPS
          if (++count >= SLOTS_TO_PROCESS_PER_FRAME)
          {
            count = 0;
            yield return 0f;
          }
        }
        yield return 0f;
      }
    }

    /// <summary>
    /// Worker-task objects and objects on the TASKS layer get no slots.
    /// </summary>
    private void AddSlots(ISignalParameters parameters)
    {
      var objectData = parameters.GetParameter("ObjectData") as ObjectData;

      Assertion.Assert(objectData.Active, gameObject);
      if (objectData.TileData.WorkerTask)
        return;
      if (objectData.Layer.EqualsFast(TileLayers.TASKS))
        return;

      additionProcess.Prepare(objectData);
      objectData.RotatedLayout.TraverseValues(additionProcess.Delegate);
    }

    /// <summary>
    /// The filters match AddSlots, so removal only walks objects that received slots. ClearSlots
    /// then drops the object's own slot links after every entry has been removed.
    /// </summary>
    private void RemoveSlots(ISignalParameters parameters)
    {
      var objectData = parameters.GetParameter("ObjectData") as ObjectData;

      Assertion.Assert(objectData.Active, gameObject);
      if (objectData.TileData.WorkerTask)
        return;
      if (objectData.Layer.EqualsFast(TileLayers.TASKS))
        return;

      removalProcess.Prepare(objectData);
      objectData.RotatedLayout.TraverseValues(removalProcess.Delegate);
      objectData.ClearSlots();
    }

    /// <summary>
    /// Appends to the supplied list without clearing it. A slot shared by several listed objects is
    /// added once for each.
    /// </summary>
    private void ResolveSlotsAtZone(ISignalParameters parameters)
    {
      var zone = parameters.GetParameter("Zone") as Zone;
      var zoneSlots = parameters.GetParameter("SlotList") as SimpleList<CharacterSlot>;
      var objectNames = parameters.GetParameter("ObjectNames") as string[];

      for (var i = 0; i < objectNames.Length; i++)
      {
        var dataList = zone.GetObjects(objectNames[i]);
        if (dataList == null)
          continue;

        foreach (var data in dataList)
        {
          var slotList = data.Slots;
          foreach (var slot in slotList)
          {
            if (!IsUsableSlot(slot))
              continue;
            zoneSlots.Add(slot);
          }
        }
      }
    }

    /// <summary>
    /// A slot is usable only while at least one object still offers it and its tile has no physical
    /// blocker.
    /// </summary>
    private bool IsUsableSlot(CharacterSlot slot)
    {
      if (slot.IsEmpty)
        return false;
      if (slot.Tile.HasPhysicalBlocker)
        return false;
      return true;
    }

    /// <summary>
    /// Packs the arguments into the shared signal; the ResolveSlotsAtZone listener fills zoneSlots.
    /// </summary>
    public static void ResolveCharacterSlotsAtZone(Zone zone, SimpleList<CharacterSlot> zoneSlots, string[] objectNames)
    {
      var signal = GameSignals.RESOLVE_CHARACTER_SLOTS_AT_ZONE;
      
      signal.ClearParameters();
      signal.AddParameter("Zone", zone);
      signal.AddParameter("SlotList", zoneSlots);
      signal.AddParameter("ObjectNames", objectNames);

      signal.Dispatch();
    }

    /// <summary>
    /// Clears occupants only; reservations stay until they time out.
    /// </summary>
    private void OnNewDay(ISignalParameters parameters)
    {
      slotMap.TraverseItems(slot => {
        slot.Release();
      });
    }

    /// <summary>
    /// Scratch buffer shared by all three searches, cleared before each ring.
    /// </summary>
    private readonly SimpleList<CharacterSlot> uncheckedResult = new SimpleList<CharacterSlot>();
    /// <summary>
    /// Grows a square around the tile until some slot offering objectId is found. For tile (50,50)
    /// it checks 47..53, then 44..56, and so on. It returns every match in the first non-empty
    /// square, unsorted. The result stays empty if none is found by side 99.
    /// </summary>
    private void CollectNearestSlots(Tile tile, string objectId, SimpleList<CharacterSlot> result)
    {
      var side = EXPAND_SIZE;
      result.Clear();
      while (result.Count == 0)
      {
        if (side > MAX_SIDE)
          return;
        uncheckedResult.Clear();
        var cell = tile.Cell;
        var x0 = cell.x - side;
        var y0 = cell.y - side;
        var x1 = cell.x + side;
        var y1 = cell.y + side;
        var rectangle = new Rectangle(x0, y0, x1, y1);

        slotTree.Intersects(rectangle, uncheckedResult);
        for (var i = 0; i < uncheckedResult.Count; i++)
        {
          if (uncheckedResult[i].ContainsObject(objectId))
            result.Add(uncheckedResult[i]);
        }
        side += EXPAND_SIZE;
      }
    }

    /// <summary>
    /// Same widening search, matching slots that offer any listed id. Empty slots are skipped
    /// first.
    /// </summary>
    private void CollectNearestSlots(Tile tile, string[] objectList, SimpleList<CharacterSlot> result)
    {
      var side = EXPAND_SIZE;
      result.Clear();
      while (result.Count == 0)
      {
        if (side > MAX_SIDE)
          return;
        uncheckedResult.Clear();
        var cell = tile.Cell;
        var x0 = cell.x - side;
        var y0 = cell.y - side;
        var x1 = cell.x + side;
        var y1 = cell.y + side;
        var rectangle = new Rectangle(x0, y0, x1, y1);
        slotTree.Intersects(rectangle, uncheckedResult);
        
        for (var i = 0; i < uncheckedResult.Count; i++)
        {
          var slot = uncheckedResult[i];
          if (slot.IsEmpty)
            continue;
          if (ContainsAtLeastOneObject(slot, objectList))
            result.Add(slot);
        }
        side += EXPAND_SIZE;
      }
    }

    private static bool ContainsAtLeastOneObject(CharacterSlot slot, string[] objectList)
    {
      for (var i = 0; i < objectList.Length; i++)
      {
        if (slot.ContainsObject(objectList[i]))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Same widening search, keeping non-empty slots that satisfy the caller's predicate.
    /// </summary>
    private void CollectNearestSlots(Tile tile, System.Func<CharacterSlot,bool> condition, SimpleList<CharacterSlot> result)
    {
      var side = EXPAND_SIZE;
      result.Clear();
      while (result.Count == 0)
      {
        if (side > MAX_SIDE)
          return;
        uncheckedResult.Clear();
        var cell = tile.Cell;
        var x0 = cell.x - side;
        var y0 = cell.y - side;
        var x1 = cell.x + side;
        var y1 = cell.y + side;
        var rectangle = new Rectangle(x0, y0, x1, y1);

        slotTree.Intersects(rectangle, uncheckedResult);
        for (var i = 0; i < uncheckedResult.Count; i++)
        {
          var slot = uncheckedResult[i];
          if (slot.IsEmpty)
            continue;
          if (condition(slot))
            result.Add(slot);
        }
        side += EXPAND_SIZE;
      }
    }

    /// <summary>
    /// A condition takes precedence over ObjectIdList, which takes precedence over a single
    /// ObjectId.
    /// </summary>
    private void CollectNearestSlots(ISignalParameters parameters)
    {
      var tile = parameters.GetParameter("Tile") as Tile;
      var result = parameters.GetParameter("ResultList") as SimpleList<CharacterSlot>;

      if (parameters.HasParameter("CharacterSlotCondition"))
      {
        var condition = parameters.GetParameter("CharacterSlotCondition") as System.Func<CharacterSlot,bool>;
        CollectNearestSlots(tile, condition, result);
      }
      else if (parameters.HasParameter("ObjectIdList"))
      {
        var objectList = parameters.GetParameter("ObjectIdList") as string[];
        CollectNearestSlots(tile, objectList, result);
      }
      else
      {
        var objectId = parameters.GetParameter("ObjectId") as string;
        CollectNearestSlots(tile, objectId, result);
      }
    }
  }
}
