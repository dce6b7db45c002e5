/*
 * Keeps one component of type T for each zone whose type is listed in zoneTypes, creating it when
 * a zone is created and dropping it when the zone is removed. Live components are indexed both by
 * zone object and by zone id. A third map holds components read from save data, keyed by their
 * ZoneId, until ResolveNewComponent hands them to the matching zone. Serialize writes only live
 * components, and Deserialize fills the loaded map, so loading must happen before the zones are
 * recreated for saved components to be reused. Subclasses react through the virtual hooks.
 */
using System;
using System.Xml;
using Common;
using Common.Signal;
using Common.Xml;
using UnityEngine;

namespace Game {
    public class ZoneComponentManager<T> : SignalHandlerAcademiaComponent where T : IZoneComponent, new() {
        [SerializeField] private string[] zoneTypes;

        private readonly ListDictionary<Zone, T> zoneMap = new ListDictionary<Zone, T>();
        private readonly ListDictionary<int, T> zoneIdMap = new ListDictionary<int, T>();
        private readonly ListDictionary<int, T> loadedMap = new ListDictionary<int, T>();

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each T gets its own
        /// writer and loader.
        /// </summary>
        private static readonly InstanceWriter WRITER = new InstanceWriter(typeof(T));
        private static readonly InstanceLoader LOADER = new InstanceLoader(typeof(T));

        #region init

        protected override void Awake() {
            base.Awake();
            // With an empty list every zone signal would be ignored and no component would ever be
            // made.
            Assertion.Assert(zoneTypes.Length > 0);

            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneCreated);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            AddSignalListener(GameSignals.ZONE_MERGED, OnZoneMerged);
        }

        private void OnZoneCreated(ISignalParameters parameters) {
            var zone = parameters.GetParameter("Zone") as Zone;
            if (!IsOneOfZoneTypes(zone.Type)) {
                return;
            }

            // A zone announced twice trips this assert instead of getting a second component.
            Assertion.Assert(!zoneMap.ContainsKey(zone));
            var component = ResolveNewComponent(zone);
            zoneMap.Add(zone, component);
            zoneIdMap.Add(zone.Id, component);
            // The zone stores the component under typeof(T), so one zone holds at most one
            // component per manager type.
            zone.AddComponent(component);
            OnComponentAdded(component);
        }

        protected virtual void OnComponentAdded(T component) {
        }

        private void OnZoneMerged(ISignalParameters parameters) {
            var zone = parameters.GetParameter("Zone") as Zone;
            if (!IsOneOfZoneTypes(zone.Type)) {
                return;
            }

            // Merges are resolved by id rather than by the zone object, so the zone reported here
            // only needs to carry the right Id.
            var component = zoneIdMap.Find(zone.Id);
            Assertion.AssertNotNull(component, gameObject);
            OnZoneMerged(component);
        }

        protected virtual void OnZoneMerged(T component) {
        }

        private void OnZoneRemoved(ISignalParameters parameters) {
            var zone = parameters.GetParameter("Zone") as Zone;
            if (!IsOneOfZoneTypes(zone.Type)) {
                return;
            }

            var component = zoneMap.Find(zone);
            Assertion.AssertNotNull(component);
            // Both live indexes are cleared together so zoneMap and zoneIdMap stay in step; the
            // component is dropped, not kept for reuse.
            zoneMap.Remove(zone);
            zoneIdMap.Remove(zone.Id);
            OnComponentRemoved(component);
        }

        protected virtual void OnComponentRemoved(T component) {
        }

        private bool IsOneOfZoneTypes(string zoneType) {
            for (var i = 0; i < zoneTypes.Length; i++) {
                // The zone matches if its type equals any configured type; for example zoneTypes
                // {"Lab","Office"} accepts "Office" on the second pass.
                if (zoneTypes[i].EqualsFast(zoneType)) {
                    return true;
                }
            }

            return false;
        }

        private T ResolveNewComponent(Zone zone) {
            // A component restored from save data wins over a fresh one and is taken out of the
            // loaded map, so it is reused only once. OnNewComponentCreated runs only for
            // components built here.
            var component = loadedMap.Find(zone.Id);
            if (component != null) {
                component.Zone = zone;
                loadedMap.Remove(zone.Id);
                return component;
            }

            component = new T();
            component.Zone = zone;
            OnNewComponentCreated(component);
            return component;
        }

        protected virtual void OnNewComponentCreated(T component) {
        }

        #endregion

        #region getters

        protected T FindWithZone(Zone zone) {
            return zoneMap.Find(zone);
        }

        /// <summary>
        /// Falls back to the loaded map, so saved components can be found before their zone has
        /// been created.
        /// </summary>
        protected T FindWithZoneId(int zoneId) {
            var result = zoneIdMap.Find(zoneId);
            if (result == null) {
                result = loadedMap.Find(zoneId);
            }

            return result;
        }

        protected void ClearLoadedComponents() {
            loadedMap.Clear();
        }

        protected void AddToLoadedComponents(T component) {
            loadedMap.Add(component.ZoneId, component);
        }

        /// <summary>
        /// Only live components; entries still waiting in the loaded map are not listed or counted.
        /// </summary>
        protected System.Collections.Generic.IReadOnlyList<T> Components => zoneMap.ListEntries;

        public int ComponentCount {
            get { return zoneMap.Count; }
        }

        #endregion

        #region Persistence

        public override void Serialize(XmlWriter writer) {
            for (var i = 0; i < zoneMap.ListEntries.Count; i++) {
                WRITER.Write(writer, zoneMap.ListEntries[i]);
            }
        }

        public override void Deserialize(SimpleXmlNode node) {
            // Cleared first so a second load does not mix with components from an earlier one.
            loadedMap.Clear();
            var instanceName = typeof(T).Name;
            for (var i = 0; i < node.Children.Count; i++) {
                var childNode = node.Children[i];
                // Children whose tag is not T's class name are skipped, so other data under the
                // same node is left alone.
                if (!childNode.TagName.EqualsFast(instanceName)) {
                    continue;
                }

                var component = new T();
                LOADER.Load(childNode, component);

                // The saved ZoneId is the key used to match the component to its zone later, so it
                // must have been present in the data.
                Assertion.Assert(component.ZoneId >= 0);
                AddToLoadedComponents(component);
            }
        }

        #endregion
    }
}
