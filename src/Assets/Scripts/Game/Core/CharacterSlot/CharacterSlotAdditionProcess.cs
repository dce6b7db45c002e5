/*
 * Registers a placed object's slot cells in the manager's shared list, position map and R-tree.
 * Prepare stores the object and its minimum grid corner. The layout traversal then calls Execute
 * for every cell through Delegate. Cells flagged CHARACTER_SLOT get a slot, created if new, and
 * the object and slot are linked both ways.
 */
using RTree;

using Common;
using Common.Math;

namespace Game
{
  public class CharacterSlotAdditionProcess
  {
    private readonly RTree<CharacterSlot> slotTree;

    private readonly SimpleList<CharacterSlot> masterList;

    private readonly IntVec2Dictionary<CharacterSlot> slotMap;

    private IntVector2 minPos;

    private ObjectData objectData;

    public CharacterSlotAdditionProcess(SimpleList<CharacterSlot> masterList, IntVec2Dictionary<CharacterSlot> slotMap, RTree<CharacterSlot> slotTree)
    {
      this.masterList = masterList;
      this.slotMap = slotMap;
      this.slotTree = slotTree;
      // Built once, so every traversal reuses the same delegate.
      this.Delegate = new TileItemLayout.TraversalDelegate(Execute);
    }

    public TileItemLayout.TraversalDelegate Delegate { get; private set; }
    

    public void Prepare(ObjectData objectData)
    {
      this.objectData = objectData;
      this.minPos = this.objectData.MinPos;
    }

    public void Execute(int x, int y, int value)
    {
      // Only if it is a slot, process it
      if ((value & TileItemLayout.CHARACTER_SLOT) == 0)
        return;

      // Layout coordinates are relative to the object's minimum corner. For example, minPos (10,4)
      // and cell (1,2) give tile (11,6).
      var gridX = minPos.x + x;
      var gridY = minPos.y + y;
      var slot = ResolveCharacterSlot(gridX, gridY);

      slot.AddEntry(objectData, value);
      objectData.AddCharacterSlot(slot);
    }

    /// <summary>
    /// A new slot is added to all three collections together, so list, map and tree stay in
    /// agreement.
    /// </summary>
    private CharacterSlot ResolveCharacterSlot(int x, int y)
    {
      if (slotMap.TryGet(x, y, out CharacterSlot result))
        return result;
      result = new CharacterSlot(TileUtils.Grid.GetTile(x, y));

      masterList.Add(result);
      slotMap.Add(x, y, result);
      slotTree.Add(result.Rectangle, result);
      return result;
    }
  }
}
