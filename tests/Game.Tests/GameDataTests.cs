/*
 * Checks the static item data that loads with the scene. Prices, effort, costs and durability come
 * from TileItemTaskMapping.xml under the streaming assets, and the three GameQueries lists are
 * drawn from those values. Animation options are looked up by clip id. AddMapping writes a mapping
 * file and returns an inactive object whose dataPool and streamingRoot are filled through
 * SceneBuilder.SetField. Activating that object is what reads the file, so those fields must be
 * set first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameDataTests
    {
        /// <summary>
        /// Writes &lt;streamingAssetsPath&gt;/&lt;root&gt;/Data/TileItemTaskMapping.xml with the
        /// given entries wrapped in one root element; root "TestRules" gives a folder of that name.
        /// </summary>
        private static GameObject AddMapping(TileItemStaticDataPool pool, string root, string entries)
        {
            string folder = Path.Combine(Application.streamingAssetsPath, root, "Data");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "TileItemTaskMapping.xml"), "<TileItemTaskMapping>" + entries + "</TileItemTaskMapping>");

            GameObject mappingObject = new GameObject("Mapping");
            // Kept inactive until the caller turns it on, after the two fields below are set.
            mappingObject.SetActive(false);
            TileItemTaskMapping mapping = mappingObject.AddComponent<TileItemTaskMapping>();
            SceneBuilder.SetField(mapping, "dataPool", pool);
            SceneBuilder.SetField(mapping, "streamingRoot", root);
            return mappingObject;
        }

        [Fact]
        public void TaskMappingSetsTheShippedValuesOnTheItems()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                TileItemStaticData table = TileItemStaticData.Resolve(SceneBuilder.TABLE);
                Assert.Equal(200, table.Price);
                Assert.Equal(1.5f, table.EffortPerTile);
                Assert.Equal(100, table.Durability);
                Assert.Equal(5, TileItemStaticData.Resolve(SceneBuilder.SINK).WaterCost);
                Assert.Equal(8, TileItemStaticData.Resolve(SceneBuilder.COMPUTER).ElectricityCost);

                Assert.Equal(new[] { SceneBuilder.SINK }, GameQueries.GET_OBJECT_NAMES_WITH_WATER_FINANCE.Execute());
                Assert.Equal(new[] { SceneBuilder.COMPUTER }, GameQueries.GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE.Execute());
                // Sequence Equal also checks order, so the ids must come back in exactly this
                // order.
                Assert.Equal(new[] { SceneBuilder.DOOR, SceneBuilder.TABLE, SceneBuilder.CHAIR, SceneBuilder.BENCH, SceneBuilder.SINK, SceneBuilder.COMPUTER },
                    GameQueries.GET_OBJECT_NAMES_WITH_DURABILITY.Execute());
            }
        }

        /// <summary>
        /// Plain has no cost attributes and stays at zero. Task is a worker task: the file gives it
        /// water, electricity and durability, yet all three stay zero, while both items take their
        /// price and effort. An unknown id fails when its mapping is activated.
        /// </summary>
        [Fact]
        public void TaskMappingSkipsAbsentCostsAndWorkerTasksAndAssertsOnUnknownIds()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                TileItemStaticData plain = SceneBuilder.NewItem("Plain", TileLayers.OBJECTS, new[,] { { TileItemLayout.IMAGE } });
                TileItemStaticData task = SceneBuilder.NewItem("Task", TileLayers.OBJECTS, new[,] { { TileItemLayout.IMAGE } });
                task.WorkerTask = true;
                GameObject poolObject = new GameObject("Pool");
                // Inactive while dataList is set, then activated, the same order the mapping
                // objects follow.
                poolObject.SetActive(false);
                TileItemStaticDataPool pool = poolObject.AddComponent<TileItemStaticDataPool>();
                SceneBuilder.SetField(pool, "dataList", new List<TileItemStaticData> { plain, task });
                poolObject.SetActive(true);

                try
                {
                    AddMapping(pool, "TestRules",
                        "<Entry id=\"Plain\" price=\"10\" effortPerTile=\"0.5\" />" +
                        "<Entry id=\"Task\" price=\"20\" effortPerTile=\"3\" waterCost=\"1\" electricityCost=\"2\" durability=\"4\" />").SetActive(true);
                    Assert.Equal(10, plain.Price);
                    Assert.Equal(0.5f, plain.EffortPerTile);
                    Assert.Equal(20, task.Price);
                    Assert.Equal(3f, task.EffortPerTile);
                    Assert.Equal(0, plain.WaterCost + plain.ElectricityCost + plain.Durability);
                    Assert.Equal(0, task.WaterCost + task.ElectricityCost + task.Durability);
                    // Neither item holds any of these values, and all three queries come back
                    // empty.
                    Assert.Empty(GameQueries.GET_OBJECT_NAMES_WITH_WATER_FINANCE.Execute());
                    Assert.Empty(GameQueries.GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE.Execute());
                    Assert.Empty(GameQueries.GET_OBJECT_NAMES_WITH_DURABILITY.Execute());

                    GameObject unknown = AddMapping(pool, "TestUnknown", "<Entry id=\"Unknown\" price=\"1\" effortPerTile=\"1\" />");
                    // xUnit's Assert.Throws matches the exact type Exception, not a subclass; the
                    // message shows a failed assertion on the unknown id.
                    Exception error = Assert.Throws<Exception>(() => unknown.SetActive(true));
                    Assert.StartsWith("Assertion failed", error.Message);
                }
                finally
                {
                    // Recursive deletes remove the written folders and files, so the test leaves
                    // nothing behind.
                    Directory.Delete(Path.Combine(Application.streamingAssetsPath, "TestRules"), true);
                    Directory.Delete(Path.Combine(Application.streamingAssetsPath, "TestUnknown"), true);
                }
            }
        }

        /// <summary>
        /// Options are found by clip id, with null for an unknown id, and hold one orientation
        /// entry per ObjectOrientation, tagged with its TextId. The scene's mount resolves to the
        /// very same LEFT entry of the wave clip, which has an alternate clip and an offset that
        /// RIGHT lacks.
        /// </summary>
        [Fact]
        public void AnimationOptionsAnswerByClipIdAndOrientation()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                AnimationOptionsData wave = AnimationOptionsDataHandler.GET_ANIMATION_OPTIONS_DATA.Execute(new GetAnimationOptionsData(SceneBuilder.WAVE_CLIP));
                Assert.Equal(SceneBuilder.WAVE_CLIP, wave.ClipId);
                Assert.Equal("Sit", AnimationOptionsDataHandler.GET_ANIMATION_OPTIONS_DATA.Execute(new GetAnimationOptionsData("Sit")).ClipId);
                Assert.Null(AnimationOptionsDataHandler.GET_ANIMATION_OPTIONS_DATA.Execute(new GetAnimationOptionsData("Unknown")));

                foreach (ObjectOrientation orientation in ObjectOrientation.ALL)
                {
                    Assert.Equal(orientation.TextId, wave.GetOrientationData(orientation).Orientation);
                }

                AnimationOptionsDataPoolMount mount = scene.AnimationMount;
                AnimationOptionsOrientationData side = mount.DataPool.Get(mount.ClipId).GetOrientationData(ObjectOrientation.Convert(mount.Orientation));
                Assert.Same(wave.GetOrientationData(ObjectOrientation.LEFT), side);
                Assert.Equal("WaveSide", side.AlternateClip);
                Assert.Equal(new Vector2(-0.25f, 0.5f), side.Offset);
                Assert.Null(wave.GetOrientationData(ObjectOrientation.RIGHT).AlternateClip);
            }
        }
    }
}
