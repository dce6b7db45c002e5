/*
 * Tracks one grid tile where characters can be placed: the objects that offer it, one occupant and
 * any number of timed reservations. Objects are stored as entries keyed by object id, so one tile
 * can serve several objects. Reservations use pooled ReserveeEntry records, and occupying the slot
 * returns all of them to the pool. The manager's update loop calls ReleaseIfOccupantHasGone and
 * ClearReservationIfReservedTooLong on every slot. The addition and removal processes add and
 * remove entries as objects are placed or removed.
 */
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.Math;

using RTree;

namespace Game
{
  public class CharacterSlot
  {
    /// <summary>
    /// One pool shared by all slots. Entries are requested in ResolveNewReservee and recycled in
    /// ClearReservation and ClearAllReservation.
    /// </summary>
    private static readonly Pool<ReserveeEntry> RESERVEE_POOL = new Pool<ReserveeEntry>();

    /// <summary>
    /// The limit is in game minutes. ClearReservationIfReservedTooLong converts it to real seconds
    /// on each call.
    /// </summary>
    private static readonly FloatGameVariable MAX_RESERVATION_GAME_MINUTES = new FloatGameVariable("MaxReservationGameMinutes");

    private GameObject occupant;

    private Transform occupantTransform;

    private readonly IntVector2 position = new IntVector2();

    /// <summary>
    /// Zero-area rectangle at the tile position, so the slot can be stored in the manager's R-tree
    /// and found by area queries.
    /// </summary>
    private readonly Rectangle rectangle;

    private readonly Tile tile;

    private readonly Dictionary<int, CharacterSlotEntry> entries = new Dictionary<int, CharacterSlotEntry>();

    private readonly Dictionary<GameObject, ReserveeEntry> reserveeMap = new Dictionary<GameObject, ReserveeEntry>();

    /// <summary>
    /// Scratch list for expired reservees. They are gathered first and removed afterwards because
    /// removing from reserveeMap while enumerating it would break the enumerator.
    /// </summary>
    private readonly SimpleList<GameObject> clearReservationList = new SimpleList<GameObject>();

    public CharacterSlot(Tile tile)
    {
      this.tile = tile;
      Assertion.AssertNotNull(this.tile);
      position.Set(tile.Position);
      rectangle = new Rectangle(position.x, position.y, position.x, position.y);
    }

    public bool Occupied { get { return occupant != null; } }

    public IntVector2 Position { get { return position; } }

    /// <summary>
    /// A repeated call by an existing reservee returns early and keeps its original timestamp, so
    /// re-reserving does not extend the reservation. The current occupant cannot reserve, and
    /// reserving an occupied slot trips the assertion.
    /// </summary>
    public void AddReservation(GameObject reservee)
    {
      if (ReservedBy(reservee))
        return;
      if (IsOccupiedBy(reservee))
        return;

      Assertion.Assert(!Occupied, reservee);
      reserveeMap[reservee] = ResolveNewReservee(reservee);
    }

    private static ReserveeEntry ResolveNewReservee(GameObject reservee)
    {
      var result = RESERVEE_POOL.Request();
      result.Init(reservee);
      return result;
    }

    /// <summary>
    /// Occupying again with the same object does nothing. If the previous occupant is still inside
    /// the tile, the assertion fires; if it has walked off, it is released first. The new occupant
    /// must stand on the tile, and occupying drops every pending reservation.
    /// </summary>
    public void Occupy(GameObject newOccupant)
    {
      if (Occupied && occupant == newOccupant)
        return;
      if (occupant != null)
      {
        if (tile.Contains(occupant.transform.position))
        {
          Assertion.Assert(false, "Can't occupy. Someone else is occupying the slot: " + occupant.name, newOccupant);
        }
        else
          Release(occupant);
      }
      var pos = newOccupant.transform.position;
      Assertion.Assert(tile.Contains(pos));
      this.occupant = newOccupant;
      this.occupantTransform = occupant.transform;
      ClearAllReservation();
    }

    /// <summary>
    /// Entries go back to the pool before the map is cleared, so none are lost.
    /// </summary>
    private void ClearAllReservation()
    {
      foreach (var kv in reserveeMap)
        RESERVEE_POOL.Recycle(kv.Value);
      reserveeMap.Clear();
    }

    /// <summary>
    /// Covers occupants that left without calling Release. The position is compared with the tile
    /// on each pass of the manager's update loop.
    /// </summary>
    public void ReleaseIfOccupantHasGone()
    {
      if (!Occupied)
        return;
      if (tile.Contains(occupantTransform.position))
        return;
      Release(occupant);
    }

    /// <summary>
    /// Example: at 0.5 real seconds per game minute and a limit of 30, any reservation made more
    /// than 15 seconds ago by Time.time is removed.
    /// </summary>
    public void ClearReservationIfReservedTooLong(float secondsPerGameMinute)
    {
      if (!Reserved)
        return;
      var maxReservationSeconds = secondsPerGameMinute * MAX_RESERVATION_GAME_MINUTES.Value;
      clearReservationList.Clear();
      foreach (var kv in reserveeMap)
      {
        if (Time.time - kv.Value.LastReservationTime > maxReservationSeconds)
          clearReservationList.Add(kv.Key);
      }
      for (var i = 0; i < clearReservationList.Count; i++)
        ClearReservation(clearReservationList[i]);
      clearReservationList.Clear();
    }

    public bool IsOccupiedBy(GameObject occupantCompare)
    {
      return occupant == occupantCompare;
    }

    /// <summary>
    /// Unconditional. Release(GameObject) is the guarded form.
    /// </summary>
    public void Release()
    {
      this.occupant = null;
      this.occupantTransform = null;
    }

    /// <summary>
    /// A reservee that is not in the map is ignored.
    /// </summary>
    public void ClearReservation(GameObject reservee)
    {
      if (!Reserved)
        return;
      var entry = reserveeMap.Find(reservee);
      if (entry != null)
      {
        RESERVEE_POOL.Recycle(entry);
        reserveeMap.Remove(reservee);
      }
    }

    /// <summary>
    /// Releases only when the caller is the current occupant. On an empty slot it just re-clears
    /// the already null fields.
    /// </summary>
    public void Release(GameObject occupantReleaser)
    {
      if (occupant != null)
      {
        if (occupant != occupantReleaser)
          return;
      }
      Release();
    }

    /// <summary>
    /// Adding again for the same ObjectId replaces the earlier entry.
    /// </summary>
    public void AddEntry(ObjectData objectData, int flagValue)
    {
      var entry = new CharacterSlotEntry(objectData, flagValue);
      entries[objectData.ObjectId] = entry;
    }

    /// <summary>
    /// Both the entry's existence and its matching tile item id are asserted before removal.
    /// </summary>
    public void RemoveEntry(int objectId, string tileItemId)
    {
      var entry = entries.Find(objectId);

      Assertion.AssertNotNull(entry);

      Assertion.Assert(entry.TileItemId.EqualsFast(tileItemId));

      entries.Remove(objectId);
    }

    public bool ContainsObject(string objectName)
    {
      return GetEntry(objectName) != null;
    }

    public ObjectData GetObject(string objectName)
    {
      var entry = GetEntry(objectName);

      return entry?.ObjectData;
    }

    /// <summary>
    /// Linear scan by tile item id. If several entries share the id, which one is returned follows
    /// dictionary enumeration order.
    /// </summary>
    public CharacterSlotEntry GetEntry(string objectName)
    {
      foreach (var kv in entries)
      {
        if (kv.Value.TileItemId.EqualsFast(objectName))
          return kv.Value;
      }
      return null;
    }

    /// <summary>
    /// Lookup by object id, returning Maybe.Nothing instead of null when absent.
    /// </summary>
    public Maybe<CharacterSlotEntry> GetEntry(int objectDataId)
    {
      var entry = entries.Find(objectDataId);
      if (entry == null) 
        return Maybe<CharacterSlotEntry>.Nothing;
      return new Maybe<CharacterSlotEntry>(entry);
    }

    public bool IsEmpty { get { return entries.Count == 0; } }

    public Rectangle Rectangle { get { return rectangle; } }

    public Tile Tile { get { return tile; } }

    public bool HasTileFlag(int tileFlag)
    {
      return tile.HasFlag(tileFlag);
    }

    public GameObject Occupant { get { return occupant; } }

    public bool Reserved { get { return reserveeMap.Count > 0; } }

    public bool ReservedBy(GameObject reservee)
    {
      return reserveeMap.ContainsKey(reservee);
    }

    public IEnumerable<KeyValuePair<int, CharacterSlotEntry>> Entries { get { return entries; } }

    public int ReservationCount { get { return reserveeMap.Count; } }
  }
}
