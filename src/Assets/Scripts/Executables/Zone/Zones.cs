using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using Common.Utils.Languages;
using MEC;
using R3;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
internal class ZoneObjectsManager
{
	/// <summary>
	/// Lists are created on demand by ResolveList and are never removed, so a key can keep an empty
	/// list after its last object goes; HasObject checks Count for that reason.
	/// </summary>
	private readonly Dictionary<string, List<ObjectData>> objectsMap = new Dictionary<string, List<ObjectData>>();

	public ZoneObjectsManager()
	{
		Clear();
	}

	public void Clear()
	{
		objectsMap.Clear();
	}

	/// <summary>
	/// List.Contains is a linear scan that skips an object already in its list, so repeated Add
	/// calls leave a single entry.
	/// </summary>
	public void Add(ObjectData objectData)
	{
		List<ObjectData> list = ResolveList(objectData.TileDataId);
		if (!list.Contains(objectData))
		{
			list.Add(objectData);
		}
	}

	/// <summary>
	/// Unlike Add, AddRange does not skip duplicates, so an object present in both managers ends up
	/// listed twice; merging a manager into itself would double every list, which the assertion
	/// rules out.
	/// </summary>
	public void AddObjects(ZoneObjectsManager other)
	{
		Assertion.Assert(this != other);
		foreach (KeyValuePair<string, List<ObjectData>> entry in other.objectsMap)
		{
			List<ObjectData> list = ResolveList(entry.Key);
			list.AddRange(entry.Value);
		}
	}

	/// <summary>
	/// Going through ResolveList means removing from an unknown id leaves behind a new, empty list
	/// for that id.
	/// </summary>
	public void Remove(ObjectData objectData)
	{
		ResolveList(objectData.TileDataId).Remove(objectData);
	}

	/// <summary>
	/// Find is treated as returning null for a missing key, so the list is created and stored only
	/// on the first lookup of each id.
	/// </summary>
	private List<ObjectData> ResolveList(string objectName)
	{
		List<ObjectData> list = objectsMap.Find(objectName);
		if (list != null)
		{
			return list;
		}
		list = new List<ObjectData>();
		objectsMap[objectName] = list;
		return list;
	}

	public bool HasObject(string objectName)
	{
		List<ObjectData> list = objectsMap.Find(objectName);
		return list != null && list.Count > 0;
	}

	/// <summary>
	/// Returns null for an id never seen, and otherwise the live internal list rather than a copy,
	/// so later Add and Remove calls show through it.
	/// </summary>
	public IReadOnlyList<ObjectData> GetObjects(string objectName)
	{
		return objectsMap.Find(objectName);
	}

	/// <summary>
	/// Nothing only when the id was never seen; an existing but empty list still comes back as a
	/// value.
	/// </summary>
	public Maybe<IReadOnlyList<ObjectData>> GetObjectsSafely(string objectName)
	{
		IReadOnlyList<ObjectData> objects = objectsMap.Find(objectName);
		if (objects == null)
		{
			return Maybe<IReadOnlyList<ObjectData>>.Nothing;
		}
		return new Maybe<IReadOnlyList<ObjectData>>(objects);
	}

	public int GetObjectCount(string objectName)
	{
		List<ObjectData> list = objectsMap.Find(objectName);
		if (list != null)
		{
			return list.Count;
		}
		return 0;
	}

	/// <summary>
	/// The int overload of Random.Range excludes its upper bound, so with 3 objects the index is 0,
	/// 1 or 2; null when there are none.
	/// </summary>
	public ObjectData GetRandomObject(string objectName)
	{
		List<ObjectData> list = objectsMap.Find(objectName);
		if (list != null && list.Count > 0)
		{
			return list[UnityEngine.Random.Range(0, list.Count)];
		}
		return null;
	}
}
/// <summary>
/// Instances are pooled and reused, so Init must set both fields; Passed stays writable so the
/// indoor coroutine can update an entry already in the result list.
/// </summary>
public class ZoneRequirementCheckResult
{
	private bool passed;

	private string text;

	public bool Passed
	{
		get
		{
			return passed;
		}
		set
		{
			passed = value;
		}
	}

	public string Text => text;

	public void Init(bool passed, string text)
	{
		this.passed = passed;
		this.text = text;
	}
}
public class ZoneRequirementsManager
{
	/// <summary>
	/// Both pools are static and shared by every zone's manager.
	/// </summary>
	private static readonly Pool<ZoneRequirementCheckResult> REQUIREMENT_RESULT_POOL = new Pool<ZoneRequirementCheckResult>();

	private static readonly Pool<List<IntVector2>> POSITION_LIST_POOL = new Pool<List<IntVector2>>();

	private readonly Zone zone;

	private readonly ReactiveProperty<bool> requirementsCompleted = new ReactiveProperty<bool>();

	private readonly List<ZoneRequirementCheckResult> requirementResults = new List<ZoneRequirementCheckResult>();

	/// <summary>
	/// True from the start of an indoor coroutine chain until its final result is written, which
	/// keeps a second chain from running at once.
	/// </summary>
	private bool checkingIndoorRequirement;

	/// <summary>
	/// Set when CheckRequirements runs during a check; the running check then throws away its
	/// answer and starts again with fresh positions.
	/// </summary>
	private bool indoorRecheckPending;

	/// <summary>
	/// Cached so the coroutine, finishing frames later, can combine the object checks with its
	/// indoor answer.
	/// </summary>
	private bool nonIndoorRequirementsPassed;

	/// <summary>
	/// The result entry the coroutine fills in; each CheckRequirements replaces it with a new
	/// entry.
	/// </summary>
	private ZoneRequirementCheckResult indoorResult;

	private readonly object[] zoneNameParameter = new object[1];

	private readonly FormattedText requiredObjectText = new FormattedText("{0} ({1}x)", 2);

	private const int NUM_POSITIONS_INDOOR_CHECK_PER_FRAME = 100;

	public bool RequirementsCompleted => requirementsCompleted.Value;

	public IReadOnlyList<ZoneRequirementCheckResult> RequirementsCheckResults => requirementResults;

	public ZoneRequirementsManager(Zone zone)
	{
		this.zone = zone;
		SubscribeDispatchOtherTask();
	}

	/// <summary>
	/// Sets the flag without checking any requirement, then sends the same notifications a passing
	/// check would.
	/// </summary>
	public void MarkAsRequirementsPassed()
	{
		requirementsCompleted.Value = true;
		NotifyZoneRequirementsChecked();
	}

	/// <summary>
	/// All previous results go back to the pool first, so references obtained from
	/// RequirementsCheckResults earlier may now point at reused entries. Every requirement is
	/// evaluated even after a failure, so the list shows all of them.
	/// </summary>
	public void CheckRequirements()
	{
		ZoneStaticData staticData = zone.StaticData;
		ClearResults();
		nonIndoorRequirementsPassed = true;
		for (int i = 0; i < staticData.RequirementsCount; i++)
		{
			if (!CheckRequiredObject(staticData.GetRequirementAt(i)))
			{
				nonIndoorRequirementsPassed = false;
			}
		}
		// For indoor zones a failing placeholder entry is shown and the flag keeps its old value
		// until the coroutine finishes.
		if (staticData.Indoors)
		{
			string translation = LocalizationCenter.GetTranslation("Indoors");
			indoorResult = ResolveNewResult(passed: false, translation);
			requirementResults.Add(indoorResult);
			if (!checkingIndoorRequirement)
			{
				checkingIndoorRequirement = true;
				Timing.RunCoroutine(ProcessIndoorRequirement());
			}
			else
			{
				indoorRecheckPending = true;
			}
		}
		else
		{
			requirementsCompleted.Value = nonIndoorRequirementsPassed;
			if (nonIndoorRequirementsPassed)
			{
				NotifyZoneRequirementsChecked();
			}
		}
	}

	/// <summary>
	/// A MinCount of 3 gives text like "Name (3x)" while a MinCount of 1 shows just the name; with
	/// 2 objects placed and 3 required the check fails.
	/// </summary>
	private bool CheckRequiredObject(ZoneObjectRequirement requirement)
	{
		string translation = LocalizationCenter.GetTranslation(requirement.ObjectName);
		string text = translation;
		if (requirement.MinCount > 1)
		{
			requiredObjectText.SetParameter(0, translation);
			requiredObjectText.SetParameter(1, requirement.MinCount.ToString());
			text = requiredObjectText.ToString();
		}
		int objectCount = zone.GetObjectCount(requirement.ObjectName);
		bool passed = objectCount >= requirement.MinCount;
		requirementResults.Add(ResolveNewResult(passed, text));
		return passed;
	}

	private static bool IsRoomLabelingSync(Tile tile)
	{
		return GameQueries.IS_ROOM_LABELING_SYNC.Execute(new IsRoomLabelingSync(tile.RoomLabelTimestamp));
	}

	private static bool IsIndoor(Tile tile)
	{
		return GameQueries.IS_INDOOR.Execute(new IsIndoor(tile.RoomLabel, tile.RoomLabelTimestamp));
	}

	/// <summary>
	/// Zone positions are copied into a pooled list so later changes to the zone do not alter this
	/// pass. Each tile is polled once per frame until its room label is in sync, so the indoor test
	/// reads current labels.
	/// </summary>
	private IEnumerator<float> ProcessIndoorRequirement()
	{
		TileGrid grid = TileUtils.ResolveTileGrid();
		List<IntVector2> zonePositions = POSITION_LIST_POOL.Request();
		zonePositions.Clear();
		zonePositions.AddRange(zone.Positions);
		for (int i = 0; i < zonePositions.Count; i++)
		{
			Tile tile = grid.GetTile(zonePositions[i]);
			while (!IsRoomLabelingSync(tile))
			{
				yield return Timing.WaitForOneFrame;
			}
		}
		yield return Timing.WaitUntilDone(Timing.RunCoroutine(CheckIndoor(grid, zonePositions)));
	}

	/// <summary>
	/// Stops at the first tile that is not indoors; indoor tiles are counted and the loop yields
	/// every 100, so 250 indoor tiles finish in the third frame. A zone with no positions counts as
	/// indoors.
	/// </summary>
	private IEnumerator<float> CheckIndoor(TileGrid grid, List<IntVector2> zonePositions)
	{
		int count = 0;
		bool indoor = true;
		for (int i = 0; i < zonePositions.Count; i++)
		{
			Tile tile = grid.GetTile(zonePositions[i]);
			if (!IsIndoor(tile))
			{
				indoor = false;
				break;
			}
			count++;
			if (count >= NUM_POSITIONS_INDOOR_CHECK_PER_FRAME)
			{
				yield return Timing.WaitForOneFrame;
				count = 0;
			}
		}
		// checkingIndoorRequirement stays true across the restart, so further calls keep setting
		// the pending flag instead of starting parallel chains.
		if (indoorRecheckPending)
		{
			indoorRecheckPending = false;
			POSITION_LIST_POOL.Recycle(zonePositions);
			Timing.RunCoroutine(ProcessIndoorRequirement());
			yield break;
		}
		indoorResult.Passed = indoor;
		requirementsCompleted.Value = (nonIndoorRequirementsPassed && indoor);
		checkingIndoorRequirement = false;
		NotifyZoneRequirementsChecked();
		// The list goes back to the pool only after its last use; on the restart path the new
		// chain requests its own list.
		POSITION_LIST_POOL.Recycle(zonePositions);
	}

	/// <summary>
	/// The signal object is static and shared, so old parameters are cleared before this zone is
	/// attached.
	/// </summary>
	private void NotifyZoneRequirementsChecked()
	{
		GameSignals.ZONE_REQUIREMENTS_CHECKED.ClearParameters();
		GameSignals.ZONE_REQUIREMENTS_CHECKED.AddParameter("Zone", zone);
		GameSignals.ZONE_REQUIREMENTS_CHECKED.Dispatch();
		DispatchOtherTask(RequirementsCompleted);
	}

	/// <summary>
	/// A task is shown while requirements are incomplete and the zone is active. Delivery and
	/// garbage zones use fixed keys, so all zones of either type share one entry; other types are
	/// keyed by zone id. Class zones use the zone's own name, and other types use the localized
	/// type description. ConvertFromId throws for an id missing from ALL_MAP.
	/// </summary>
	public void DispatchOtherTask(bool areRequirementsCompleted)
	{
		if (ZoneType.DELIVERY.Id.EqualsFast(zone.Type))
		{
			GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoDeliveryZoneTask", LocalizationCenter.GetTranslation("AddDeliveryZoneTask"), !areRequirementsCompleted && zone.IsActive));
		}
		else if (ZoneType.GARBAGE.Id.EqualsFast(zone.Type))
		{
			GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("NoGargabeZoneTask", LocalizationCenter.GetTranslation("AddGarbageZoneTask"), !areRequirementsCompleted && zone.IsActive));
		}
		else
		{
			if (string.IsNullOrEmpty(zone.Type))
			{
				return;
			}
			if (ZoneType.CLASS.Id.EqualsFast(zone.Type))
			{
				zoneNameParameter[0] = zone.Name;
			}
			else
			{
				zoneNameParameter[0] = ZoneType.ConvertFromId(zone.Type).LocalizedDescription;
			}
			GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.Dispatch(new OtherTasksParameter("IncompleteZoneTask" + zone.Id, LocalizationCenter.GetTranslation("IncompleteZoneTask"), zoneNameParameter, !areRequirementsCompleted && zone.IsActive));
		}
	}

	private void ClearResults()
	{
		for (int i = 0; i < requirementResults.Count; i++)
		{
			REQUIREMENT_RESULT_POOL.Recycle(requirementResults[i]);
		}
		requirementResults.Clear();
	}

	private ZoneRequirementCheckResult ResolveNewResult(bool passed, string text)
	{
		ZoneRequirementCheckResult result = REQUIREMENT_RESULT_POOL.Request();
		result.Init(passed, text);
		return result;
	}

	/// <summary>
	/// The subscription object returned by Subscribe is discarded, so the listener stays attached.
	/// </summary>
	public void SubscribeRequirementsCompleted(Action<bool> listener)
	{
		requirementsCompleted.Subscribe(listener);
	}

	public void SubscribeDispatchOtherTask()
	{
		SubscribeRequirementsCompleted(DispatchOtherTask);
	}
}
/// <summary>
/// Id and Type both read the same serialized type field, and only the Id setter writes it.
/// </summary>
[Serializable]
public class ZoneStaticData : Identifiable
{
	[SerializeField]
	private string type;

	[SerializeField]
	private string descriptionTermId;

	[SerializeField]
	private Color color = ColorUtils.WHITE;

	/// <summary>
	/// New zones default to a minimum of 5 by 5 tiles.
	/// </summary>
	[SerializeField]
	private int minWidth = 5;

	[SerializeField]
	private int minHeight = 5;

	[SerializeField]
	private bool indoors;

	[SerializeField]
	private bool staffOnly;

	[SerializeField]
	private List<ZoneObjectRequirement> objectRequirements = new List<ZoneObjectRequirement>();

	public string Id
	{
		get
		{
			return type;
		}
		set
		{
			type = value;
		}
	}

	public string Type => type;

	public Color Color
	{
		get
		{
			return color;
		}
		set
		{
			color = value;
		}
	}

	public int MinWidth
	{
		get
		{
			return minWidth;
		}
		set
		{
			minWidth = value;
		}
	}

	public int MinHeight
	{
		get
		{
			return minHeight;
		}
		set
		{
			minHeight = value;
		}
	}

	/// <summary>
	/// Linear search by ordinal string equality; null when no requirement has that name.
	/// </summary>
	public ZoneObjectRequirement Find(string objectName)
	{
		for (int i = 0; i < objectRequirements.Count; i++)
		{
			if (objectRequirements[i].ObjectName == objectName)
			{
				return objectRequirements[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The assertions require a non-empty name, a count of at least 1 and a name that is not
	/// already present, so each object name appears once.
	/// </summary>
	public void Add(ZoneObjectRequirement requirement)
	{
		Assertion.AssertNotEmpty(requirement.ObjectName);
		Assertion.Assert(requirement.MinCount > 0);
		Assertion.Assert(Find(requirement.ObjectName) == null);
		objectRequirements.Add(requirement);
	}

	public int RequirementsCount => objectRequirements.Count;

	public bool Indoors
	{
		get
		{
			return indoors;
		}
		set
		{
			indoors = value;
		}
	}

	public bool StaffOnly
	{
		get
		{
			return staffOnly;
		}
		set
		{
			staffOnly = value;
		}
	}

	/// <summary>
	/// Plain list indexing, so an index outside 0 to RequirementsCount minus 1 throws.
	/// </summary>
	public ZoneObjectRequirement GetRequirementAt(int index)
	{
		return objectRequirements[index];
	}

	public void RemoveRequirement(ZoneObjectRequirement requirement)
	{
		objectRequirements.Remove(requirement);
	}
}
/// <summary>
/// The private constructor limits instances to the static fields below, and equality compares ids
/// only.
/// </summary>
public class ZoneType : IEquatable<ZoneType>
{
	public static readonly ZoneType ART_ROOM = new ZoneType("ArtRoomZone", "ArtRoom", null);

	public static readonly ZoneType AV_ROOM = new ZoneType("AVRoomZone", "AVRoom", null);

	public static readonly ZoneType BUS_STOP = new ZoneType("BusStopZone", "BusStop", null);

	public static readonly ZoneType CAFETERIA = new ZoneType("CafeteriaZone", "Cafeteria", null);

	public static readonly ZoneType CLASS = new ZoneType("ClassZone", "Classroom", StaffType.TEACHER);

	public static readonly ZoneType CLINIC = new ZoneType("ClinicZone", "Clinic", StaffType.NURSE);

	public static readonly ZoneType CLUB = new ZoneType("ClubZone", "Club", null);

	public static readonly ZoneType COMMON_AREA = new ZoneType("CommonAreaZone", "CommonArea", null);

	public static readonly ZoneType COMPUTER_LAB = new ZoneType("ComputerLabZone", "ComputerLab", null);

	public static readonly ZoneType COURT = new ZoneType("CourtZone", "Court", null);

	public static readonly ZoneType DELIVERY = new ZoneType("DeliveryZone", "Delivery", null);

	public static readonly ZoneType ENTER_EXIT = new ZoneType("EnterExitZone", "EnterExit", null);

	public static readonly ZoneType FACULTY = new ZoneType("FacultyZone", "FacultyRoom", null);

	public static readonly ZoneType FACULTY_LOUNGE = new ZoneType("FacultyLoungeZone", "FacultyLounge", null);

	public static readonly ZoneType FIELD = new ZoneType("FieldZone", "Field", null);

	public static readonly ZoneType GARBAGE = new ZoneType("GarbageZone", "Garbage", null);

	public static readonly ZoneType JANITORS_ROOM = new ZoneType("JanitorsRoomZone", "JanitorsRoom", null);

	public static readonly ZoneType KITCHEN = new ZoneType("KitchenZone", "Kitchen", StaffType.COOK);

	public static readonly ZoneType LIBRARY = new ZoneType("LibraryZone", "Library", null);

	public static readonly ZoneType MUSIC_ROOM = new ZoneType("MusicRoomZone", "MusicRoom", null);

	public static readonly ZoneType OFFICE = new ZoneType("OfficeZone", "Office", null);

	public static readonly ZoneType POOL = new ZoneType("PoolZone", "SwimmingPool", null);

	public static readonly ZoneType SCIENCE_LAB = new ZoneType("ScienceLabZone", "ScienceLab", null);

	public static readonly ZoneType STAFF_LOUNGE = new ZoneType("StaffLoungeZone", "StaffLounge", null);

	public static readonly ZoneType TOILET = new ZoneType("ToiletZone", "Toilet", null);

	public static readonly ZoneType OVAL_TRACK = new ZoneType("OvalTrackZone", "Track", null);

	public static readonly ZoneType WORKERS_QUARTERS = new ZoneType("WorkersQuartersZone", "WorkersQuarters", null);

	public static readonly ZoneType SCHOOL_PARK_ZONE = new ZoneType("SchoolParkZone", "SchoolParkZone", null);

	public static readonly ZoneType RECYCLING_ZONE = new ZoneType("RecyclingZone", "RecyclingZone", null);

	public static readonly ZoneType ACTIVITY_HALL_ZONE = new ZoneType("ActivityHallZone", "ActivityHallZone", null);

	/// <summary>
	/// Static field initializers run before the static constructor body, so every instance exists
	/// when the map is built. A new type needs its own map entry or ConvertFromId cannot find it,
	/// and Dictionary.Add throws on a repeated id.
	/// </summary>
	public static readonly Dictionary<string, ZoneType> ALL_MAP;

	private readonly string id;

	private readonly string descriptionId;

	private readonly StaffType assignedStaff;

	public string Id => id;

	public string DescriptionId => descriptionId;

	public string LocalizedDescription => LocalizationCenter.GetTranslation(descriptionId);

	public StaffType AssignedStaff => assignedStaff;

	public static ZoneType ConvertFromId(string id)
	{
		return ALL_MAP[id];
	}

	private ZoneType(string id, string descriptionId, StaffType assignedStaff)
	{
		this.id = id;
		this.descriptionId = descriptionId;
		this.assignedStaff = assignedStaff;
	}

	public bool Equals(ZoneType other)
	{
		if ((object)other == null)
		{
			return false;
		}
		if ((object)this == (object)other)
		{
			return true;
		}
		if (!id.EqualsFast(other.id))
		{
			return false;
		}
		return true;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}
		if ((object)this == obj)
		{
			return true;
		}
		if (obj.GetType() != GetType())
		{
			return false;
		}
		return Equals((ZoneType)obj);
	}

	/// <summary>
	/// Hashes the id alone, matching Equals, so equal types share a bucket.
	/// </summary>
	public override int GetHashCode()
	{
		if (id == null)
		{
			return 0;
		}
		return id.GetHashCode();
	}

	/// <summary>
	/// object.Equals handles null on either side, then calls the virtual Equals.
	/// </summary>
	public static bool operator ==(ZoneType left, ZoneType right)
	{
		return object.Equals(left, right);
	}

	public static bool operator !=(ZoneType left, ZoneType right)
	{
		return !object.Equals(left, right);
	}

	static ZoneType()
	{
		Dictionary<string, ZoneType> dictionary = new Dictionary<string, ZoneType>();
		dictionary.Add(WORKERS_QUARTERS.Id, WORKERS_QUARTERS);
		dictionary.Add(CLASS.Id, CLASS);
		dictionary.Add(CAFETERIA.Id, CAFETERIA);
		dictionary.Add(TOILET.Id, TOILET);
		dictionary.Add(ENTER_EXIT.Id, ENTER_EXIT);
		dictionary.Add(FACULTY.Id, FACULTY);
		dictionary.Add(FACULTY_LOUNGE.Id, FACULTY_LOUNGE);
		dictionary.Add(KITCHEN.Id, KITCHEN);
		dictionary.Add(DELIVERY.Id, DELIVERY);
		dictionary.Add(JANITORS_ROOM.Id, JANITORS_ROOM);
		dictionary.Add(CLINIC.Id, CLINIC);
		dictionary.Add(GARBAGE.Id, GARBAGE);
		dictionary.Add(LIBRARY.Id, LIBRARY);
		dictionary.Add(COMPUTER_LAB.Id, COMPUTER_LAB);
		dictionary.Add(CLUB.Id, CLUB);
		dictionary.Add(COMMON_AREA.Id, COMMON_AREA);
		dictionary.Add(OFFICE.Id, OFFICE);
		dictionary.Add(STAFF_LOUNGE.Id, STAFF_LOUNGE);
		dictionary.Add(ART_ROOM.Id, ART_ROOM);
		dictionary.Add(AV_ROOM.Id, AV_ROOM);
		dictionary.Add(MUSIC_ROOM.id, MUSIC_ROOM);
		dictionary.Add(SCIENCE_LAB.Id, SCIENCE_LAB);
		dictionary.Add(FIELD.Id, FIELD);
		dictionary.Add(OVAL_TRACK.Id, OVAL_TRACK);
		dictionary.Add(POOL.Id, POOL);
		dictionary.Add(COURT.Id, COURT);
		dictionary.Add(BUS_STOP.Id, BUS_STOP);
		dictionary.Add(SCHOOL_PARK_ZONE.Id, SCHOOL_PARK_ZONE);
		dictionary.Add(RECYCLING_ZONE.Id, RECYCLING_ZONE);
		dictionary.Add(ACTIVITY_HALL_ZONE.Id, ACTIVITY_HALL_ZONE);
		ALL_MAP = dictionary;
	}
}
}
