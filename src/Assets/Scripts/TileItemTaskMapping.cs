/*
 * Reads an XML mapping file from streaming assets during Awake. It writes price and effort into
 * the matching static data for every entry, and for non-worker-task items it also writes optional
 * water cost, electricity cost and durability. It records the ids of items that received each
 * optional value. Once parsing has finished, it registers query providers that return read-only
 * views of those id lists. The file is read synchronously, so a missing file throws during Awake.
 */
using System.IO;
using Common;
using Common.Query;
using UnityEngine;
using Common.Xml;

namespace Game
{
    /// <summary>
    /// Load TileItemTaskMapping.xml that contains supplementary data for TileItem.
    ///
    /// TileItem specific works:
    /// 1. Set price
    /// 2. Set waterCost
    /// 3. Set electricityCost
    /// 4. Set effortPerTile
    /// 5. Set durability
    /// </summary>
    internal class TileItemTaskMapping : MonoBehaviour
    {
        /// <summary>
        /// Must already contain every id listed in the XML. Each lookup is asserted non-null.
        /// </summary>
        [SerializeField] private TileItemStaticDataPool dataPool;
        [SerializeField] private string streamingRoot;

        private string rootFolder;

        /// <summary>
        /// Filled during Parse and afterwards served only as read-only views through the query
        /// providers.
        /// </summary>
        private readonly SimpleList<string> objectsWithElectricityFinance = new SimpleList<string>(10);
        private readonly SimpleList<string> objectsWithWaterFinance = new SimpleList<string>(10);
        private readonly SimpleList<string> objectsWithDurability = new SimpleList<string>(10);

        void Awake()
        {
            var path = Application.streamingAssetsPath + "/" + streamingRoot + "/Data/TileItemTaskMapping.xml";

            var text = File.ReadAllText(path);
            this.Parse(text);

            GameQueries.GET_OBJECT_NAMES_WITH_ELECTRICITY_FINANCE.RegisterProvider(
                (o) => { return objectsWithElectricityFinance.AsReadOnly; });
            GameQueries.GET_OBJECT_NAMES_WITH_WATER_FINANCE.RegisterProvider(
                (o) => { return objectsWithWaterFinance.AsReadOnly; });
            GameQueries.GET_OBJECT_NAMES_WITH_DURABILITY.RegisterProvider(
                (o) => { return objectsWithDurability.AsReadOnly; });
        }

        private void Parse(string xmlText)
        {
            var doc = SimpleXmlReader.Read(xmlText);
            // Only the direct children of the first TileItemTaskMapping node are visited. Children
            // with any tag other than "Entry" are skipped.
            var root = doc.FindFirstNodeInChildren("TileItemTaskMapping");
            for (int i = 0; i < root.Children.Count; ++i)
            {
                var node = root.Children[i];
                if ("Entry".EqualsFast(node.TagName))
                {
                    var id = node.GetAttribute("id");
                    var data = dataPool.Find(id);
                    Assertion.AssertNotNull(data);
                    SetData(data, node);
                }
            }
        }

        private const string WATER_COST = "waterCost";
        private const string ELECTRICITY_COST = "electricityCost";
        private const string DURABILITY = "durability";

        private void SetData(TileItemStaticData data, SimpleXmlNode node)
        {
            // Price and effortPerTile are read for every entry, whether or not the item is a
            // worker task.
            data.SetPrice(node.GetAttributeAsInt("price"));
            data.EffortPerTile = node.GetAttributeAsFloat("effortPerTile");

            // Worker-task items get only price and effort. The optional costs and durability are
            // applied, and their ids listed, only for other items.
            if (data.WorkerTask)
            {
            }
            else
            {
                // An absent attribute leaves the value unset and keeps the id out of the matching
                // list. If the XML repeats an id, that id is added to the list a second time.
                if (node.HasAttribute(WATER_COST))
                {
                    data.SetWaterCost(node.GetAttributeAsInt(WATER_COST));
                    objectsWithWaterFinance.Add(data.Id);
                }

                if (node.HasAttribute(ELECTRICITY_COST))
                {
                    data.SetElectricityCost(node.GetAttributeAsInt(ELECTRICITY_COST));
                    objectsWithElectricityFinance.Add(data.Id);
                }

                if (node.HasAttribute(DURABILITY))
                {
                    data.SetDurability(node.GetAttributeAsInt(DURABILITY));
                    objectsWithDurability.Add(data.Id);
                }
            }
        }
    }
}
