/*
 * A zone is a set of grid tile positions with a bounding box, a type, id, gender rule, name and
 * the objects placed inside it. Positions are kept in a hash set for membership tests and a list
 * for indexed and random access, and Add keeps both and the bounding box in step while telling
 * observers. Objects added through AddObject drive the requirements manager, whose completion plus
 * the active flag makes the zone usable. Components are stored per type, and label bounds start as
 * the bounding box until the resolver coroutine narrows them.
 */
using Common;
using Common.Math;
using Common.Query;
using Common.Signal;
using RTree;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game {
    public class Zone {
        /// <summary>
        /// The set and positionsList must hold the same positions; only Add and Clear touch both.
        /// </summary>
        private readonly HashSet<IntVector2> positions = new HashSet<IntVector2>();
        private readonly SimpleList<IntVector2> positionsList = new SimpleList<IntVector2>();
        private readonly IntAabb2 boundingBox = new IntAabb2();

        private String type;
        private int id;
        private string name;
        private bool active;
        /// <summary>
        /// genderIndex and gender mirror each other; only the GenderIndex setter keeps them in
        /// sync.
        /// </summary>
        private int genderIndex = Game.Gender.ANY.Index;
        private Gender gender = Game.Gender.ANY;

        private readonly ZoneObjectsManager objectsManager;
        private Dictionary<Type, IZoneComponent> componentMap;
        private readonly SimpleList<ZoneObserver> observers = new SimpleList<ZoneObserver>();

        private bool staffOnly;

        private ZoneStaticData staticData;

        private readonly ZoneRequirementsManager requirementsManager;

        private SimpleList<Action> changedListeners;

        private readonly IntAabb2 labelBounds = new IntAabb2();
        private readonly ZoneLabelBoundsResolver labelBoundsResolver;

        /// <summary>
        /// Orders by y first and then x, so positions sort row by row: (5,1) comes before (0,2),
        /// and (1,3) before (2,3).
        /// </summary>
        private static readonly Comparison<IntVector2> POSITIONS_COMPARISON = (a, b) => {
            var yCompare = a.y - b.y;
            return yCompare != 0 ? yCompare : a.x - b.x;
        };

        /// <summary>
        /// These three fields let the first requirements check after loading skip evaluation; see
        /// CheckRequirements.
        /// </summary>
        private bool requirementsCompletedOnSave;

        private bool loadedFromFile;

        private int checkRequirementCount;

        public Zone() {
            objectsManager = new ZoneObjectsManager();
            requirementsManager = new ZoneRequirementsManager(this);
            labelBoundsResolver = new ZoneLabelBoundsResolver(this);
        }

        /// <summary>
        /// Builds the zone from an inclusive rectangle: min (0,0) and max (2,1) give 6 positions
        /// and a matching bounding box.
        /// </summary>
        public Zone(String zoneType, int id, IntVector2 min, IntVector2 max) : this() {
            type = zoneType;
            this.id = id;
            active = true;
            Clear();
            Add(min, max);
            // The label starts out covering the whole bounding box until RecalculateLabelBounds
            // narrows it.
            labelBounds.Copy(BoundingBox);
            requirementsManager.DispatchOtherTask(RequirementsCompleted);
        }

        public void Clear() {
            positions.Clear();
            positionsList.Clear();
            BoundingBox.Empty();
        }

        public void Add(IntVector2 min, IntVector2 max) {
            // Both bounds are inclusive; if min exceeds max on an axis nothing is added.
            for (var x = min.x; x <= max.x; ++x) {
                for (var y = min.y; y <= max.y; ++y) {
                    Add(new IntVector2(x, y));
                }
            }
        }

        public void Add(IntVector2 position) {
            // Duplicates are ignored, so the list, the set and observers each see a position only
            // once.
            if (positions.Contains(position)) {
                return;
            }

            positions.Add(position);
            positionsList.Add(position);
            // The box only grows here; after positions change in other ways RecreateBoundingBox
            // rebuilds it from the set.
            BoundingBox.AddToContain(position);
            for (var i = 0; i < observers.Count; i++) {
                observers[i].OnPositionAdded(position);
            }
        }

        public void Add(IEnumerable<IntVector2> positions) {
            foreach (var position in positions) {
                Add(position);
            }
        }

        public IntVector2 MinimumBounds => BoundingBox.Min;
        public IntVector2 MaximumBounds => BoundingBox.Max;
        public IntVector2 Center => BoundingBox.Center;

        [Persist]
        public String Type {
            get => type;
            set => type = value;
        }

        [Persist]
        public bool IsActive {
            get => active;
            set => active = value;
        }

        [Persist]
        public int Id {
            get => id;
            set => id = value;
        }

        public bool IsUsable => IsActive && RequirementsCompleted;

        public Rectangle Rectangle {
            get {
                var min = BoundingBox.Min;
                var max = BoundingBox.Max;
                return new Rectangle(min.x, min.y, max.x, max.y);
            }
        }

        [Persist(3)]
        public int GenderIndex {
            get => genderIndex;

            set {
                genderIndex = value;
                // Converts the stored index to a Gender and tells changed listeners, so loading
                // GenderIndex also refreshes gender.
                gender = Game.Gender.Convert(genderIndex);
                NotifyChanged();
            }
        }

        public Gender Gender {
            get {
                Assertion.Assert(gender != Game.Gender.NONE);
                return gender;
            }
        }

        #region active/deactive

        public void Deactivate() {
            active = false;
        }

        #endregion

        public IntVector2 GetRandomPosition() {
            // Random.Range with int bounds excludes the maximum, giving an index from 0 to Count -
            // 1 into the list, which holds as many entries as the set.
            var randomIndex = UnityEngine.Random.Range(0, positions.Count);
            return positionsList.Buffer[randomIndex];
        }

        public bool Contains(IntVector2 tilePos) {
            return positions.Contains(tilePos);
        }

        public int LabelWidth => labelBounds.Max.x - labelBounds.Min.x + 1;
        public int LabelHeight => labelBounds.Max.y - labelBounds.Min.y + 1;

        public ZoneStaticData StaticData {
            get {
                // Fetched once per zone through the query system using the zone type, then cached;
                // the type must already be set.
                if (staticData == null) {
                    Assertion.AssertNotEmpty(type);
                    var request = QuerySystem.Start("GetZoneStaticData");
                    request.AddParameter("ZoneType", type);
                    staticData = QuerySystem.Complete<ZoneStaticData>(request);
                }

                return staticData;
            }
        }

        public bool ContainsObjectRectangle(ObjectData objectData) {
            // Only the two corner tiles are tested; IsWithinZone tests every tile of the object's
            // layout.
            return Contains(objectData.MinPos)
                   && Contains(objectData.MaxPos);
        }

        #region Object Management

        public void AddObject(ObjectData objectData) {
            // Objects outside the zone are ignored, and requirements are rechecked only while they
            // are still unmet.
            if (!ContainsObjectRectangle(objectData)) {
                return;
            }

            objectsManager.Add(objectData);
            if (!RequirementsCompleted) {
                CheckRequirements();
            }
        }

        public void RemoveObject(ObjectData objectData) {
            objectsManager.Remove(objectData);
            // Removing a dirt or item layer object updates the object list but does not recheck
            // requirements.
            if (TileLayers.DIRT.EqualsFast(objectData.Layer)
                || TileLayers.ITEMS.EqualsFast(objectData.Layer)) {
                return;
            }

            CheckRequirements();
        }

        public void SubscribeRequirementsCompleted(Action<bool> listener) {
            requirementsManager.SubscribeRequirementsCompleted(listener);
        }

        public bool HasObject(string objectName) {
            return objectsManager.HasObject(objectName);
        }

        public IReadOnlyList<ObjectData> GetObjects(string objectName) {
            return objectsManager.GetObjects(objectName);
        }

        public Maybe<IReadOnlyList<ObjectData>> GetObjectsSafely(string objectName) {
            return objectsManager.GetObjectsSafely(objectName);
        }

        public int GetObjectCount(string objectName) {
            return objectsManager.GetObjectCount(objectName);
        }

        public ObjectData GetRandomObject(string objectName) {
            return objectsManager.GetRandomObject(objectName);
        }

        public void ClearObjects() {
            objectsManager.Clear();
        }

        #endregion

        public void AddComponent<T>(T component) where T : IZoneComponent {
            if (componentMap == null) {
                componentMap = new Dictionary<Type, IZoneComponent>();
            }

            var type = typeof(T);
            // The key is the static type argument, so a component added as one type can only be
            // read back with that same type.
            Assertion.Assert(!componentMap.ContainsKey(type));
            componentMap[type] = component;
        }

        public T GetComponent<T>() where T : class, IZoneComponent {
            if (componentMap == null) {
                // With no components added yet the lookup gives null.
                return default;
            }

            var type = typeof(T);
            return (T) componentMap.Find(type);
        }

        public Option<T> GetComponentAsOption<T>() where T : class, IZoneComponent {
            var component = GetComponent<T>();
            return component == null ? Option<T>.NONE : Option<T>.Some(component);
        }

        //use this method to test is an AI or a Staff will be able to use this Zone
        public bool IsAllowed(Gender gender) {
            // A zone with gender ANY or NONE admits everyone, a NONE request is admitted anywhere,
            // and otherwise the genders must match exactly: a female zone refuses a male request.
            if (Gender == Game.Gender.ANY || Gender == Game.Gender.NONE) {
                return true;
            }

            if (gender == Game.Gender.NONE) {
                return true;
            }

            return Gender == gender;
        }

        #region Requirements Management

        public void CheckRequirements() {
            try {
                checkRequirementCount++;
                // The counter rises before the test, so only the very first call on a zone loaded
                // with requirements met marks them passed without evaluating; later calls evaluate
                // normally.
                if (loadedFromFile && requirementsCompletedOnSave && checkRequirementCount <= 1) {
                    requirementsManager.MarkAsRequirementsPassed();
                    return;
                }

                requirementsManager.CheckRequirements();

                if (!RequirementsCompleted) {
                    return;
                }

                // Enter/exit zones never report to achievements.
                if (type.EqualsFast(ZoneType.ENTER_EXIT.Id)) {
                    return;
                }

                // Any other zone reports its id and type each time a check finds its requirements
                // complete.
                var param = new AchievementRequirementParams("ZonesCreated");
                param.AddIntParameter("ZoneIntId", Id);
                param.AddStringParameter("ZoneType", type);

                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.Dispatch(param);
            }
            finally {
            }
        }

        public void DispatchOtherTask() {
            requirementsManager.DispatchOtherTask(RequirementsCompleted);
        }

        public bool RequirementsCompleted => requirementsManager.RequirementsCompleted;

        public IReadOnlyList<ZoneRequirementCheckResult> RequirementsCheckResults => requirementsManager.RequirementsCheckResults;

        #endregion

        #region Change Management

        public void AddChangedListener(Action listener) {
            // Created on first use with room for one listener.
            if (changedListeners == null) {
                changedListeners = new SimpleList<Action>(1);
            }

            changedListeners.Add(listener);
        }

        public void NotifyChanged() {
            if (changedListeners == null) {
                return;
            }

            for (var i = 0; i < changedListeners.Count; i++) {
                changedListeners[i].Invoke();
            }
        }

        #endregion

        #region Label Bounds Management

        public void RecreateBoundingBox() {
            BoundingBox.Empty();
            foreach (var position in positions) {
                BoundingBox.AddToContain(position);
            }
        }

        public IEnumerable<IntVector2> Positions => positions;

        [Persist]
        public IntAabb2 LabelBounds {
            get {
                // An empty label box falls back to a copy of the bounding box, for zones whose
                // label was never set or loaded.
                if (labelBounds.IsEmpty) {
                    labelBounds.Copy(BoundingBox);
                }

                return labelBounds;
            }
            // Copies into the existing instance, which the resolver edits in place through this
            // property.
            set => labelBounds.Copy(value);
        }

        public void ResolveMiddle(IntVector2 holder) {
            // Writes into the caller's vector instead of returning a new one.
            holder.Set(BoundingBox.Center);
        }

        #endregion

        /// <summary>
        /// Scratch vector reused by IsWithinZone to avoid allocating for every tile test.
        /// </summary>
        private readonly IntVector2 withinZonePosition = new IntVector2();

        public bool IsWithinZone(ObjectData objectData) {
            // Tests every tile of the rotated layout from MinPos: a 2 by 3 layout at (4,5) checks
            // x 4 to 5 and y 5 to 7 and stops at the first tile outside.
            var layout = objectData.RotatedLayout;
            var min = objectData.MinPos;
            for (var x = 0; x < layout.Width; x++) {
                for (var y = 0; y < layout.Height; y++) {
                    withinZonePosition.x = min.x + x;
                    withinZonePosition.y = min.y + y;
                    if (!Contains(withinZonePosition)) {
                        return false;
                    }
                }
            }

            return true;
        }

        public void AddObjects(Zone otherZone) {
            // Copies the other zone's objects into this zone; positions are not merged here.
            objectsManager.AddObjects(otherZone.objectsManager);
        }

        public void AddObserver(ZoneObserver observer) {
            if (!observers.Contains(observer)) {
                observers.Add(observer);
            }
        }

        public void NotifyMerged() {
            for (var i = 0; i < observers.Count; i++) {
                observers[i].OnZoneMerged();
            }
        }

        public IEnumerator RecalculateLabelBounds() {
            // Waits for the resolver coroutine to finish, then passes the final label bounds to
            // every observer.
            yield return labelBoundsResolver.Recalculate();
            for (var i = 0; i < observers.Count; i++) {
                observers[i].OnLabelBoundsRecalculated(labelBounds);
            }
        }

        public int PositionsCount => positions.Count;

        [Persist(false)]
        public bool StaffOnly {
            // True if either the local flag or the zone type's static data says so; the setter
            // changes only the local flag, and reading may query static data.
            get => staffOnly || StaticData.StaffOnly;
            set => staffOnly = value;
        }

        public IntAabb2 BoundingBox => boundingBox;

        [Persist("")]
        public string Name {
            get => name;
            set {
                // Observers get the new name before it is stored and only when it differs.
                if (!string.Equals(name, value)) {
                    NotifyNameChanged(value);
                }

                name = value;
            }
        }

        [Persist]
        public bool RequirementsCompletedOnSave {
            get => requirementsCompletedOnSave;
            set => requirementsCompletedOnSave = value;
        }

        [Persist]
        public bool LoadedFromFile {
            get => loadedFromFile;
            set => loadedFromFile = value;
        }

        private void NotifyNameChanged(string newName) {
            for (var i = 0; i < observers.Count; i++) {
                observers[i].OnNameChanged(newName);
            }
        }

        public void SortPositions() {
            // Sorts only the list, so GetPositionAt follows row order afterwards while the set is
            // unchanged.
            positionsList.InsertionSort(POSITIONS_COMPARISON);
        }

        public IntVector2 GetPositionAt(int index) {
            // No range check here; index must be below PositionsCount.
            return positionsList.Buffer[index];
        }
    }
}
