/*
 * Tests zones inside a scene made by SceneBuilder, covering requirement checks, indoor detection
 * over frames, label bounds, component adapters with save and reload, on-screen labels, views,
 * gender rules and special-room upkeep. Tests that use a Recorder create it after the scene and
 * dispose it first, so its listeners on the static GameSignals are gone before the scene is torn
 * down. Place and PlaceRing put real objects into the scene, and Send dispatches zone signals with
 * fresh parameters. RunCoroutine drives a zone's coroutines without a Unity loop and counts the
 * frames they yield.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Common;
using Common.Math;
using Common.Signal;
using Common.Xml;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ZoneTests
    {
        private const string TABLE = SceneBuilder.TABLE;
        /// <summary>
        /// Read once when the type initializes, so every test compares against the same zone type
        /// ids.
        /// </summary>
        private static readonly string CLASS = ZoneType.CLASS.Id;
        private static readonly string LIBRARY = ZoneType.LIBRARY.Id;

        // Records what zones tell the game while it lives.
        private sealed class Recorder : ZoneObserver, IDisposable
        {
            /// <summary>
            /// One entry per ZONE_REQUIREMENTS_CHECKED dispatch, in dispatch order; the `as Zone`
            /// cast stores null when the parameter is not a Zone.
            /// </summary>
            public readonly List<Zone> Checked = new List<Zone>();
            public readonly List<OtherTasksParameter> Tasks = new List<OtherTasksParameter>();
            public readonly List<AchievementRequirementParams> Achievements = new List<AchievementRequirementParams>();
            /// <summary>
            /// Keeps its default value until the zone notifies this observer.
            /// </summary>
            public IntAabb2 LabelBounds;

            /// <summary>
            /// Listening starts here, so only signals sent after construction are recorded.
            /// </summary>
            public Recorder()
            {
                GameSignals.ZONE_REQUIREMENTS_CHECKED.AddListener(OnChecked);
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.AddListener(Tasks.Add);
                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.AddListener(Achievements.Add);
            }

            private void OnChecked(ISignalParameters parameters) => Checked.Add(parameters.GetParameter("Zone") as Zone);

            /// <summary>
            /// Dispose builds new delegates for the same methods and targets; C# delegates made
            /// from the same method and target compare equal.
            /// </summary>
            public void Dispose()
            {
                GameSignals.ZONE_REQUIREMENTS_CHECKED.RemoveListener(OnChecked);
                GameSignals.UPDATE_OTHER_TASK_IN_TODO_PANEL.RemoveListener(Tasks.Add);
                GameSignals.UPDATE_ACHIEVEMENT_REQUIREMENT.RemoveListener(Achievements.Add);
            }

            public void OnLabelBoundsRecalculated(IntAabb2 labelBounds) => LabelBounds = labelBounds;
            /// <summary>
            /// The other observer callbacks are deliberately empty; only label bounds are recorded.
            /// </summary>
            public void OnPositionAdded(IntVector2 position) { }
            public void OnZoneMerged() { }
            public void OnNameChanged(string newName) { }
        }

        private static IntVector2 At(int x, int y) => new IntVector2(x, y);

        /// <summary>
        /// Returns the ObjectData that OBJECT_ADDED carries after the add, so the result is
        /// whatever that signal's parameters last held.
        /// </summary>
        private static ObjectData Place(string itemId, int x, int y)
        {
            ObjectUtils.AddObject(itemId, At(x, y), ObjectOrientation.DOWN);
            return GameSignals.OBJECT_ADDED.GetParameter("ObjectData") as ObjectData;
        }

        /// <summary>
        /// Builds a wall border on the inclusive rectangle. The second loop skips minY and maxY so
        /// corners are placed once: for (39,39)-(45,44) that gives 7·2 + 4·2 = 22 walls around the
        /// interior 40..44 × 40..43.
        /// </summary>
        private static void PlaceRing(int minX, int minY, int maxX, int maxY)
        {
            for (int x = minX; x <= maxX; ++x)
            {
                Place(SceneBuilder.WALL, x, minY);
                Place(SceneBuilder.WALL, x, maxY);
            }
            for (int y = minY + 1; y < maxY; ++y)
            {
                Place(SceneBuilder.WALL, minX, y);
                Place(SceneBuilder.WALL, maxX, y);
            }
        }

        private static void Send(Signal signal, Zone zone, string name = null)
        {
            // Clearing first stops parameters from an earlier dispatch of the same signal from
            // lingering; Name is added even when it is null.
            signal.ClearParameters();
            signal.AddParameter("Zone", zone);
            signal.AddParameter("Name", name);
            signal.Dispatch();
        }

        // Runs a coroutine as Unity does: a yielded enumerator runs nested, anything else waits a frame.
        private static int RunCoroutine(IEnumerator routine)
        {
            // Nested enumerators run to their end before the parent resumes, and every other
            // yield, null included, counts as one frame. For example, a parent that yields null
            // and then a nested routine yielding null twice returns 3.
            Stack<IEnumerator> stack = new Stack<IEnumerator>(new[] { routine });
            int frames = 0;
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    // After a pop, the next pass calls MoveNext on the parent, which carries on
                    // past the yield that started the nested routine.
                    stack.Pop();
                }
                else if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                }
                else
                {
                    frames++;
                }
            }
            // A routine that never finishes keeps this loop running forever.
            return frames;
        }

        [Fact]
        public void ClassZoneCompletesWithItsTablesAndTellsTheGame()
        {
            // Zone 1 covers tiles 20..25 × 20..24, and its first requirement starts as "Table
            // (2x)".
            using (SceneBuilder scene = SceneBuilder.Build())
            using (Recorder recorder = new Recorder())
            {
                Zone zone = scene.AddZone(CLASS, 1, At(20, 20), At(25, 24));
                zone.Name = "Class 1A";
                zone.CheckRequirements();
                Assert.Equal("Table (2x)", zone.RequirementsCheckResults[0].Text);

                zone.AddObject(Place(TABLE, 21, 21));
                zone.AddObject(Place(TABLE, 23, 21));

                // Two tables meet the minimum. Across the explicit check and both additions,
                // exactly one requirements-checked signal is expected.
                Assert.True(zone.RequirementsCompleted);
                Assert.True(Assert.Single(zone.RequirementsCheckResults).Passed);
                Assert.Same(zone, Assert.Single(recorder.Checked));
                // The task id is "IncompleteZoneTask" plus the zone's int id. show is false once
                // the zone is complete, and the zone's name is its first text parameter.
                OtherTasksParameter task = recorder.Tasks[^1];
                Assert.Equal("IncompleteZoneTask1", task.taskId);
                Assert.Equal("IncompleteZoneTask", task.text);
                Assert.Equal("Class 1A", task.textParameters[0]);
                Assert.False(task.show);
                // A completed zone yields one ZonesCreated achievement update with its int id and
                // type id.
                AchievementRequirementParams achievement = Assert.Single(recorder.Achievements);
                Assert.Equal("ZonesCreated", achievement.RequirementId);
                Assert.Equal(1, achievement.GetIntParameter("ZoneIntId"));
                Assert.Equal(CLASS, achievement.GetStringParameter("ZoneType"));
            }
        }

        [Fact]
        public void IndoorsIsDecidedOverFramesByTheRoomLabelling()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            using (Recorder recorder = new Recorder())
            {
                // The ring encloses exactly the walled zone's tiles 40..44 × 40..43, while the
                // open zone at 60..64 has no walls.
                PlaceRing(39, 39, 45, 44);
                Zone walled = scene.AddZone(LIBRARY, 1, At(40, 40), At(44, 43));
                Zone open = scene.AddZone(LIBRARY, 2, At(60, 40), At(64, 43));
                walled.AddObject(Place(TABLE, 41, 41));
                open.AddObject(Place(TABLE, 61, 41));
                // Result index 1 is the Indoors requirement; index 0 is the table requirement.
                Assert.Equal("Indoors", walled.RequirementsCheckResults[1].Text);

                // After deserialization is done, one frame is not enough: no zone has been checked
                // yet.
                GameSignals.DESERIALIZATION_DONE.Dispatch();
                scene.RunFrames(1);
                Assert.Empty(recorder.Checked);
                Assert.False(walled.RequirementsCompleted);

                // After ten more frames both zones are checked, walled first. Only the walled one
                // passes Indoors.
                scene.RunFrames(10);
                Assert.Equal(new[] { walled, open }, recorder.Checked);
                Assert.True(walled.RequirementsCompleted);
                Assert.False(open.RequirementsCompleted);
                Assert.False(open.RequirementsCheckResults[1].Passed);
                // The last task update comes after the open zone's check, so it is shown.
                OtherTasksParameter task = recorder.Tasks[^1];
                Assert.Equal("Library", task.textParameters[0]);
                Assert.True(task.show);

                // A room closed during play, its zone checked in the same frame, waits for the re-flood
                PlaceRing(140, 90, 146, 96);
                Zone closed = scene.AddZone(LIBRARY, 3, At(141, 91), At(145, 95));
                closed.AddObject(Place(TABLE, 142, 92));
                // Twelve frames are given here so that Indoors passes for the newly closed room.
                scene.RunFrames(12);
                Assert.True(closed.RequirementsCheckResults[1].Passed);
                Assert.True(closed.RequirementsCompleted);
            }
        }

        [Fact]
        public void LabelBoundsTakeTheWidestRowAndExpandPastOneForeignTile()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            using (Recorder observer = new Recorder())
            {
                // The base rectangle is 10..14 × 10..12. The extra row y=9 spans x 10..13 and row
                // y=13 spans only 10..11. The other zone owns tile (14,9).
                Zone zone = scene.AddZone(CLASS, 1, At(10, 10), At(14, 12));
                Zone other = scene.AddZone(ZoneType.ENTER_EXIT.Id, 2, At(14, 9), At(14, 9));
                zone.Add(At(10, 9), At(13, 9));
                zone.Add(At(10, 13), At(11, 13));
                TileGrid grid = scene.TileGrid;
                // Tile ownership is set by hand on the grid, matching the positions added to the
                // zone above.
                for (int x = 10; x <= 13; ++x)
                {
                    grid.GetTile(x, 9).Zone = zone;
                    grid.GetTile(x, 13).Zone = x <= 11 ? zone : null;
                }
                zone.AddObserver(observer);

                // The recalculation yields eight frames. Row 9 is kept with one foreign tile at
                // (14,9), so the bounds become (10,9)-(14,12); the narrower row 13 is left out.
                Assert.Equal(8, RunCoroutine(zone.RecalculateLabelBounds()));
                // Same instance: the observer receives the zone's own IntAabb2 rather than an
                // equal copy.
                Assert.Same(zone.LabelBounds, observer.LabelBounds);
                Assert.Equal(At(10, 9), zone.LabelBounds.Min);
                Assert.Equal(At(14, 12), zone.LabelBounds.Max);

                // Now row 9 has two foreign tiles, (13,9) and (14,9), so it is dropped and the
                // bounds fall back to the base rectangle.
                grid.GetTile(13, 9).Zone = other;
                RunCoroutine(zone.RecalculateLabelBounds());
                Assert.Equal(At(10, 10), zone.LabelBounds.Min);
                Assert.Equal(At(14, 12), zone.LabelBounds.Max);
            }
        }

        [Fact]
        public void ZoneComponentsFollowTheirZonesAndReload()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                Zone zone = scene.AddZone(CLASS, 3, At(20, 20), At(25, 24));
                scene.AddZone(ZoneType.ENTER_EXIT.Id, 4, At(30, 20), At(31, 21));
                ZoneComponentAdapter component = zone.GetComponent<ZoneComponentAdapter>();
                Assert.Same(zone, component.Zone);
                // Two zones exist but the count is one, so the entrance zone gets no component.
                Assert.Equal(1, scene.ZoneComponents.ComponentCount);

                Send(GameSignals.ZONE_MERGED, zone);
                // Merging a zone that has no component is expected to throw.
                Assert.ThrowsAny<Exception>(() => Send(GameSignals.ZONE_MERGED, new Zone(LIBRARY, 9, At(40, 40), At(41, 41))));

                StringWriter text = new StringWriter();
                // The declaration is omitted so the text holds only the Zones element.
                using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    writer.WriteStartElement("Zones");
                    scene.ZoneComponents.Serialize(writer);
                    writer.WriteEndElement();
                }
                // Removing the zone drops its component, so the count returns to zero before the
                // reload.
                Send(GameSignals.ZONE_REMOVED, zone);
                Assert.Equal(0, scene.ZoneComponents.ComponentCount);

                scene.ZoneComponents.Deserialize(SimpleXmlReader.Read(text.ToString()).Children[0]);
                // Re-adding zone id 3 after deserializing attaches a new adapter bound to the new
                // zone object.
                Zone recreated = scene.AddZone(CLASS, 3, At(20, 20), At(25, 24));
                ZoneComponentAdapter loaded = recreated.GetComponent<ZoneComponentAdapter>();
                Assert.NotSame(component, loaded);
                Assert.Same(recreated, loaded.Zone);
            }
        }

        [Fact]
        public void ZoneLabelsArePlacedShownAndRecycled()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // The canvas width should be 210 tiles × tile world width × 64, compared to three
                // decimal places.
                Assert.Equal(210 * scene.TileGrid.TileWorldWidth * 64, scene.ZoneLabelCanvas.GetComponent<RectTransform>().rect.width, 3);

                Zone zone = scene.AddZone(CLASS, 5, At(10, 10), At(14, 12));
                zone.Name = "Room 5";
                Send(GameSignals.ADJUST_LABEL_FOR_ZONE, zone, "Classroom");
                ZoneLabel label = Assert.Single(scene.ZoneLabels);
                TextMeshProUGUI text = label.GetComponent<TextMeshProUGUI>();
                // The name sits between markup tags, and the type text follows on its own line.
                Assert.Contains(">Room 5<", text.text);
                Assert.EndsWith(Environment.NewLine + "Classroom", text.text);
                // The rect is 320 × 192 and centered on its pivot.
                Assert.Equal(new Rect(-160, -96, 320, 192), label.RectTransform.rect);
                // The label sits halfway between the centers of the zone's corner tiles (10,10)
                // and (14,12).
                Vector3 middle = (scene.TileGrid.GetTile(10, 10).Cell.centerWorldPosition + scene.TileGrid.GetTile(14, 12).Cell.centerWorldPosition) * 0.5f;
                Assert.Equal(middle, label.RectTransform.position);
                Assert.True(text.enabled);

                // With the name setting off, edit mode shows the text and leaving edit mode hides
                // it again. An empty name leaves only the type text.
                GameSignals.APPLY_ZONE_NAME_SETTINGS_TOGGLE.Dispatch(new VideoSettingsParameter(false));
                Assert.False(text.enabled);
                GameSignals.TOGGLE_ZONE_EDIT_MODE_ON.Dispatch();
                Assert.True(text.enabled);
                zone.Name = "";
                Send(GameSignals.ADJUST_LABEL_FOR_ZONE, zone, "Classroom");
                Assert.Equal("Classroom", text.text);
                Assert.True(text.enabled);
                GameSignals.TOGGLE_ZONE_EDIT_MODE_OFF.Dispatch();
                Assert.False(text.enabled);

                GameSignals.ADJUST_ZONE_LABEL_SORTING_LAYER.Dispatch(new SortingLayerIdParameter(7));
                Assert.Equal(7, scene.ZoneLabelCanvas.sortingLayerID);

                // Removal only deactivates the label; the next zone's label request reuses the
                // same object.
                Send(GameSignals.ZONE_REMOVED, zone);
                Assert.False(label.gameObject.activeSelf);
                Zone next = scene.AddZone(CLASS, 6, At(30, 30), At(31, 31));
                Send(GameSignals.ADJUST_LABEL_FOR_ZONE, next, "Classroom");
                Assert.Same(label, Assert.Single(scene.ZoneLabels));
                Assert.True(label.gameObject.activeSelf);
            }
        }

        [Fact]
        public void ZoneViewsDressTheirParts()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                // Views come from the scene's prefab pool by name.
                ZoneTileView view = scene.ZonePrefabs.Request("ZoneTileView").GetComponent<ZoneTileView>();
                Tile tile = scene.TileGrid.GetTile(20, 20);
                Color blue = new Color(0.2f, 0.4f, 1f, 1f);
                view.Init(tile, blue);
                Assert.Equal(blue, view.Color);
                Assert.NotNull(view.QuadMesh);

                Zone zone = scene.AddZone(CLASS, 1, At(20, 20), At(25, 24));
                zone.CheckRequirements();
                GameObject entryObject = scene.ZonePrefabs.Request("ZoneRequirementDisplayEntry");
                ZoneRequirementDisplayEntry entry = entryObject.GetComponent<ZoneRequirementDisplayEntry>();
                Text label = entryObject.GetComponent<Text>();
                // GameObject.Find looks up an active object by name across the scene, so this
                // expects a single active icon.
                Image image = GameObject.Find("ZoneRequirementIcon").GetComponent<Image>();
                entry.Init(zone.RequirementsCheckResults[0]);
                // A failed requirement shows red, and a passed one shows green with a different
                // sprite.
                Assert.Equal("Table (2x)", label.text);
                Assert.Equal(ColorUtils.RED, label.color);
                Sprite failed = image.sprite;

                zone.AddObject(Place(TABLE, 21, 21));
                zone.AddObject(Place(TABLE, 23, 21));
                entry.Init(zone.RequirementsCheckResults[0]);
                Assert.Equal(ColorUtils.GREEN, label.color);
                Assert.NotSame(failed, image.sprite);
            }
        }

        [Fact]
        public void RequirementCountsOnlyObjectsInsideAndAtTheMinimum()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            using (Recorder recorder = new Recorder())
            {
                Zone zone = scene.AddZone(CLASS, 1, At(20, 20), At(25, 24));
                zone.CheckRequirements();
                // Tables at (30,30) and at corner (25,24) are not counted; only the one at (21,21)
                // is, giving a count of 1.
                zone.AddObject(Place(TABLE, 30, 30));
                zone.AddObject(Place(TABLE, 25, 24));
                ObjectData first = Place(TABLE, 21, 21);
                zone.AddObject(first);
                Assert.Equal(1, zone.GetObjectCount(TABLE));
                Assert.False(zone.RequirementsCompleted);

                zone.AddObject(Place(TABLE, 23, 21));
                Assert.True(zone.RequirementsCompleted);
                zone.RemoveObject(first);
                Assert.False(zone.RequirementsCompleted);
                Assert.False(zone.RequirementsCheckResults[0].Passed);
                Assert.True(recorder.Tasks[^1].show);

                Zone entrance = scene.AddZone(ZoneType.ENTER_EXIT.Id, 2, At(0, 9), At(1, 11));
                // An entrance completes with no objects, yet the achievement list still holds
                // exactly one entry.
                entrance.CheckRequirements();
                Assert.True(entrance.RequirementsCompleted);
                Assert.Single(recorder.Achievements);

                Zone loaded = scene.AddZone(CLASS, 3, At(40, 20), At(45, 24));
                // A zone loaded as complete passes its first check without tables, while the
                // second check reports its real, failing state.
                loaded.LoadedFromFile = true;
                loaded.RequirementsCompletedOnSave = true;
                loaded.CheckRequirements();
                Assert.True(loaded.RequirementsCompleted);
                loaded.CheckRequirements();
                Assert.False(loaded.RequirementsCompleted);
            }
        }

        [Fact]
        public void GenderRulesAndSpecialRoomUpkeep()
        {
            // A toilet with the default gender index admits females.
            Zone zone = new Zone(ZoneType.TOILET.Id, 1, At(0, 0), At(1, 1));
            Assert.True(zone.IsAllowed(Gender.FEMALE));
            // A male zone admits males and Gender.NONE but not females; setting the zone itself to
            // NONE makes IsAllowed throw.
            zone.GenderIndex = Gender.MALE.Index;
            Assert.True(zone.IsAllowed(Gender.MALE));
            Assert.False(zone.IsAllowed(Gender.FEMALE));
            Assert.True(zone.IsAllowed(Gender.NONE));
            zone.GenderIndex = Gender.NONE.Index;
            Assert.ThrowsAny<Exception>(() => zone.IsAllowed(Gender.MALE));

            // Upkeep uses integer division: the library gives 2400/120 = 20 and the field 1000/120
            // = 8.
            Assert.Equal(2400 / 120, SpecialRoomType.Convert(LIBRARY).DailyUpkeep);
            Assert.Equal(1000 / 120, SpecialRoomType.Convert(ZoneType.FIELD.Id).DailyUpkeep);
            // A class zone is not a special room: TryConvert returns false and Convert throws.
            Assert.False(SpecialRoomType.TryConvert(CLASS, out SpecialRoomType none));
            Assert.ThrowsAny<Exception>(() => SpecialRoomType.Convert(CLASS));
        }
    }
}
