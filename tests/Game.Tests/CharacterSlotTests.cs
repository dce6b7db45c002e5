/*
 * Checks that character slots follow the objects on the tile grid. Each test builds a scene and
 * places objects with ObjectUtils.AddObject. It then reads slots back by tile through
 * GET_CHARACTER_SLOT_AT_TILE_POSITION, or through the COLLECT_NEAREST_SLOTS signal, which fills a
 * list the caller passes in. The signals are static and every test shares them, so parameters are
 * cleared before each dispatch and listeners are removed afterwards. RunFrames drives the timed
 * checks.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class CharacterSlotTests
    {
        /// <summary>
        /// Gives null where no slot stands on the tile, which is how the tests check that a slot is
        /// gone.
        /// </summary>
        private static CharacterSlot SlotAt(int x, int y)
        {
            return CharacterSlotManager.GET_CHARACTER_SLOT_AT_TILE_POSITION.Execute(new IntVector2(x, y));
        }

        private static ObjectData Place(string itemId, int x, int y, ObjectOrientation orientation)
        {
            ObjectUtils.AddObject(itemId, new IntVector2(x, y), orientation);
            return TileUtils.ResolveTile(x, y).GetItem(TileLayers.OBJECTS).ObjectData;
        }

        private static List<CharacterSlot> Collect(int x, int y, string key, object value)
        {
            SimpleList<CharacterSlot> result = new SimpleList<CharacterSlot>();
            Signal signal = GameSignals.COLLECT_NEAREST_SLOTS;
            // The signal object is shared, so keys left from an earlier call, such as another
            // filter, are cleared first.
            signal.ClearParameters();
            signal.AddParameter("Tile", TileUtils.ResolveTile(x, y));
            // The key picks the filter: "ObjectId" with one id, "ObjectIdList" with an array of
            // ids, or "CharacterSlotCondition" with a predicate on the slot.
            signal.AddParameter(key, value);
            signal.AddParameter("ResultList", result);
            signal.Dispatch();
            List<CharacterSlot> slots = new List<CharacterSlot>();
            for (int i = 0; i < result.Count; ++i)
            {
                slots.Add(result[i]);
            }

            return slots;
        }

        /// <summary>
        /// A DOWN chair at (20,20) gets one slot on its own tile, which the search from (22,23),
        /// two columns and three rows off, also finds. Dispatching OBJECT_REMOVED alone, with the
        /// item still on the tile, must clear the slot from every lookup.
        /// </summary>
        [Fact]
        public void PlacedObjectGetsSlotsUntilRemoved()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                ObjectData chair = Place(SceneBuilder.CHAIR, 20, 20, ObjectOrientation.DOWN);
                CharacterSlot slot = SlotAt(20, 20);
                Assert.Same(slot, Assert.Single(chair.Slots));
                Assert.Same(chair, slot.GetObject(SceneBuilder.CHAIR));
                Assert.Equal(ObjectOrientation.DOWN, slot.GetEntry(chair.ObjectId).Value.Orientation);
                Assert.Same(slot, Assert.Single(Collect(22, 23, "ObjectId", SceneBuilder.CHAIR)));
                scene.RunFrames(5);

                GameSignals.OBJECT_REMOVED.ClearParameters();
                GameSignals.OBJECT_REMOVED.AddParameter("ObjectData", chair);
                GameSignals.OBJECT_REMOVED.Dispatch();

                Assert.True(slot.IsEmpty);
                Assert.Empty(chair.Slots);
                Assert.Null(SlotAt(20, 20));
                Assert.Empty(Collect(22, 23, "ObjectId", SceneBuilder.CHAIR));
            }
        }

        [Fact]
        public void SlotEntriesTurnWithTheObject()
        {
            ObjectOrientation d = ObjectOrientation.DOWN, u = ObjectOrientation.UP, l = ObjectOrientation.LEFT, r = ObjectOrientation.RIGHT;
            // The bench's cells face DOWN, UP, LEFT, RIGHT from left to right; a row per bench orientation (ObjectOrientation.ALL).
            ObjectOrientation[][] expected = { new[] { d, u, l, r }, new[] { l, r, d, u }, new[] { l, r, u, d }, new[] { r, l, d, u } };
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                for (int o = 0; o < ObjectOrientation.ALL.Length; ++o)
                {
                    ObjectOrientation orientation = ObjectOrientation.ALL[o];
                    // Ten columns apart keep the benches clear of each other; the last one starts
                    // at x0 = 50.
                    int x0 = 20 + o * 10;
                    ObjectUtils.AddObject(SceneBuilder.BENCH, new IntVector2(x0, 20), orientation);
                    for (int cell = 0; cell < 4; ++cell)
                    {
                        // LEFT benches run down their column from y = 23 to 20, RIGHT benches run
                        // up from y = 20 to 23, and the others lie along row 20, so cell follows
                        // the order of the expected rows; for a DOWN bench at x0 = 20, cell 2 is
                        // (22, 20).
                        CharacterSlot slot = orientation == l ? SlotAt(x0, 23 - cell) : orientation == r ? SlotAt(x0, 20 + cell) : SlotAt(x0 + cell, 20);
                        Assert.Equal(expected[o][cell], slot.GetEntry(SceneBuilder.BENCH).Orientation);
                    }
                }
            }
        }

        [Fact]
        public void ReservationsExpireAndOccupantsAreReleased()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                Place(SceneBuilder.CHAIR, 20, 20, ObjectOrientation.DOWN);
                Place(SceneBuilder.CHAIR, 22, 20, ObjectOrientation.DOWN);
                CharacterSlot slot = SlotAt(20, 20);
                GameObject student = new GameObject("Student");
                GameObject teacher = new GameObject("Teacher");

                // SecondsPerGameMinute (1) x MaxReservationGameMinutes (30) = 30 s = 600 frames
                slot.AddReservation(student);
                CharacterSlot other = SlotAt(22, 20);
                // The unreserved slot ranks lesser than the reserved one, and not the reverse.
                Assert.True(ReservationCountComparator.Instance.LesserThan(other, slot));
                Assert.False(ReservationCountComparator.Instance.LesserThan(slot, other));
                // Frames step by 30 s / 600 = 0.05 s, so 590 frames are 29.5 s, inside the limit,
                // and 20 more make 30.5 s, past it.
                scene.RunFrames(590);
                Assert.True(slot.ReservedBy(student));
                scene.RunFrames(20);
                Assert.False(slot.Reserved);

                slot.AddReservation(student);
                teacher.transform.position = slot.Tile.Cell.centerWorldPosition;
                // Occupying drops the student's pending reservation.
                slot.Occupy(teacher);
                Assert.False(slot.Reserved);
                scene.RunFrames(2);
                Assert.True(slot.IsOccupiedBy(teacher));
                // Two frames on the tile keep the teacher, but one step to (21, 20) and a single
                // frame release the slot.
                teacher.transform.position = TileUtils.ResolveTile(21, 20).Cell.centerWorldPosition;
                scene.RunFrames(1);
                Assert.False(slot.Occupied);

                teacher.transform.position = slot.Tile.Cell.centerWorldPosition;
                slot.Occupy(teacher);
                // The teacher still stands on the tile, so the day change alone releases it.
                GameSignals.DAY_CHANGED.Dispatch();
                Assert.False(slot.Occupied);
            }
        }

        [Fact]
        public void NearestSlotsAndZoneSlotsAreFound()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                ObjectData chair = Place(SceneBuilder.CHAIR, 30, 30, ObjectOrientation.DOWN);
                ObjectData farChair = Place(SceneBuilder.CHAIR, 50, 30, ObjectOrientation.DOWN);
                ObjectData bench = Place(SceneBuilder.BENCH, 30, 33, ObjectOrientation.DOWN);

                // Only the nearest ring that holds a match counts (3 tiles around, then 6, ...).
                Assert.Same(SlotAt(30, 30), Assert.Single(Collect(28, 30, "ObjectId", SceneBuilder.CHAIR)));
                // Only two bench cells come back: (30,33) and (31,33) lie two and three columns
                // from x = 28, while (32,33) and (33,33) lie four and five away, outside the first
                // ring of three tiles.
                Assert.Equal(new[] { SlotAt(30, 33), SlotAt(31, 33) }, Collect(28, 30, "ObjectIdList", new[] { "Desk", SceneBuilder.BENCH }));
                Func<CharacterSlot, bool> farSlot01 = slot => slot.HasTileFlag(CharacterSlotType.SLOT_01.TileFlag) && slot.Position.x > 40;
                // The near chair fails x > 40, so the search widens until it reaches column 50.
                Assert.Same(SlotAt(50, 30), Assert.Single(Collect(28, 30, "CharacterSlotCondition", farSlot01)));
                Assert.Empty(Collect(28, 30, "ObjectId", "Desk"));

                // farChair at (50,30) sits outside the zone's corners (28,28) and (40,40), and its
                // slot is absent from the result below.
                Zone zone = new Zone(ZoneType.CLASS.Id, 1, new IntVector2(28, 28), new IntVector2(40, 40));
                zone.AddObject(chair);
                zone.AddObject(farChair);
                zone.AddObject(bench);
                ObjectUtils.AddObject(SceneBuilder.WALL, new IntVector2(31, 33), ObjectOrientation.DOWN);
                Assert.Null(SlotAt(31, 33));

                SimpleList<CharacterSlot> zoneSlots = new SimpleList<CharacterSlot>();
                CharacterSlotManager.ResolveCharacterSlotsAtZone(zone, zoneSlots, new[] { "Desk", SceneBuilder.CHAIR, SceneBuilder.BENCH });
                // Buffer is cut to Count because it may hold more entries than the list; the
                // walled (31,33) is gone from the result.
                Assert.Equal(new[] { SlotAt(30, 30), SlotAt(30, 33), SlotAt(32, 33), SlotAt(33, 33) }, zoneSlots.Buffer[..zoneSlots.Count]);
            }
        }

        /// <summary>
        /// The pointer aims at tile (40,40), two columns from the chair. A left-button release
        /// starts no search, while a right-button release starts one whose only processed node is
        /// the chair's tile.
        /// </summary>
        [Fact]
        public void RightClickMarksTheNearestChairs()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                Place(SceneBuilder.CHAIR, 42, 40, ObjectOrientation.DOWN);
                scene.WorldCamera.transform.position = TileUtils.ResolveTile(40, 40).Cell.centerWorldPosition;
                Input.mousePosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
                int starts = 0;
                List<object> nodes = new List<object>();
                Signal.SignalListener onStart = parameters => ++starts;
                Signal.SignalListener onNode = parameters => nodes.Add(parameters.GetParameter("Tile"));
                GameSignals.START_JPE.AddListener(onStart);
                GameSignals.PROCESSED_NODE.AddListener(onNode);

                Input.SetMouseButtonUp(0);
                scene.RunFrames(1);
                Assert.Equal(0, starts);
                Input.SetMouseButtonUp(1);
                scene.RunFrames(1);

                // Removed before asserting, so a failed assertion leaves no listener on signals
                // that later tests share.
                GameSignals.START_JPE.RemoveListener(onStart);
                GameSignals.PROCESSED_NODE.RemoveListener(onNode);
                Assert.Equal(1, starts);
                Assert.Same(TileUtils.ResolveTile(42, 40), Assert.Single(nodes));
            }
        }
    }
}
