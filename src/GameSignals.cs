/*
 * Shared static signals: senders dispatch them and components listen to them. Components deriving
 * from SignalHandlerAcademiaComponent attach their listeners through AddSignalListener, which
 * detaches them on destroy. Most are plain Signals named by a string. The TypedSignal ones are
 * declared with the parameter type they carry instead of a name.
 */
using Common.Signal;

namespace Game
{
    public static class GameSignals
    {
        /// <summary>
        /// The string is the signal's name; each plain Signal here has a distinct one.
        /// </summary>
        public static readonly Signal ADD_OBJECT = new Signal("AddObject");
        public static readonly Signal ADJUST_LABEL_FOR_ZONE = new Signal("AdjustLabelForZone");
        public static readonly TypedSignal<SortingLayerIdParameter> ADJUST_ZONE_LABEL_SORTING_LAYER = new TypedSignal<SortingLayerIdParameter>();
        public static readonly TypedSignal<VideoSettingsParameter> APPLY_ZONE_NAME_SETTINGS_TOGGLE = new TypedSignal<VideoSettingsParameter>();
        public static readonly Signal BOUGHT_LAND = new Signal("BoughtLand");
        public static readonly Signal CLEAR_TILES = new Signal("ClearTiles");
        public static readonly Signal COLLECT_NEAREST_SLOTS = new Signal("CollectNearestSlots");
        public static readonly Signal DAY_CHANGED = new Signal("DayChanged");
        /// <summary>
        /// Program dispatches this once the scene is built, before running frames.
        /// </summary>
        public static readonly Signal DESERIALIZATION_DONE = new Signal("DeserializationDone");
        public static readonly Signal DESERIALIZATION_STARTED = new Signal("DeserializationStarted");
        public static readonly Signal DOOR_FLAG_CHANGED = new Signal("DoorFlagChanged");
        public static readonly Signal GRID_CELLS_PREPARED = new Signal("GridCellsPrepared");
        /// <summary>
        /// Program reads its "ObjectData" parameter right after an ObjectUtils.AddObject call to
        /// get the object just added.
        /// </summary>
        public static readonly Signal OBJECT_ADDED = new Signal("ObjectAdded");
        public static readonly Signal OBJECT_COUNT_CHANGED_AFTER_REMOVAL = new Signal("ObjectCountChangedAfterRemoval");
        public static readonly Signal OBJECT_REMOVED = new Signal("ObjectRemoved");
        public static readonly Signal PROCESSED_NODE = new Signal("ProcessedNode");
        public static readonly Signal RESOLVE_CHARACTER_SLOTS_AT_ZONE = new Signal("ResolveCharacterSlotsAtZone");
        public static readonly Signal RESOLVE_PATH = new Signal("ResolvePath");
        public static readonly Signal RESOLVE_PATH_WITH_GOAL_IDENTIFIER = new Signal("ResolvePathWithGoalIdentifier");
        public static readonly Signal START_JPE = new Signal("StartJpe");
        public static readonly Signal TILE_GRID_INITIALIZATION_DONE = new Signal("TileGridInitializationDone");
        public static readonly Signal TOGGLE_ZONE_EDIT_MODE_OFF = new Signal("ToggleZoneEditModeOff");
        public static readonly Signal TOGGLE_ZONE_EDIT_MODE_ON = new Signal("ToggleZoneEditModeOn");
        public static readonly TypedSignal<AchievementRequirementParams> UPDATE_ACHIEVEMENT_REQUIREMENT = new TypedSignal<AchievementRequirementParams>();
        public static readonly TypedSignal<OtherTasksParameter> UPDATE_OTHER_TASK_IN_TODO_PANEL = new TypedSignal<OtherTasksParameter>();
        public static readonly Signal ZONE_CREATED = new Signal("ZoneCreated");
        public static readonly Signal ZONE_MERGED = new Signal("ZoneMerged");
        public static readonly Signal ZONE_REMOVED = new Signal("ZoneRemoved");
        public static readonly Signal ZONE_REQUIREMENTS_CHECKED = new Signal("ZoneRequirementsChecked");
    }
}
