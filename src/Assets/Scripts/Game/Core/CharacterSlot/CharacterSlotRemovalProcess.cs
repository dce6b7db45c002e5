/*
 * Mirrors the addition process: for each slot-flagged cell of an object's layout, it finds the
 * slot at the offset grid position and removes that object's entry. The slot itself stays in the
 * manager's collections. Once it has no entries, IsEmpty makes it unusable to the manager's
 * queries.
 */
using Common;
using Common.Math;

namespace Game
{
  public class CharacterSlotRemovalProcess
  {
    private readonly IntVec2Dictionary<CharacterSlot> slotMap;

    private ObjectData objectData;

    private IntVector2 minPos;

    private readonly TileItemLayout.TraversalDelegate @delegate;

    public CharacterSlotRemovalProcess(IntVec2Dictionary<CharacterSlot> slotMap)
    {
      this.slotMap = slotMap;
      this.@delegate = new TileItemLayout.TraversalDelegate(Execute);
    }

    public void Prepare(ObjectData objectData)
    {
      this.objectData = objectData;
      this.minPos = this.objectData.MinPos;
    }

    public TileItemLayout.TraversalDelegate Delegate { get { return @delegate; } } 

    public void Execute(int x, int y, int value)
    {
      Assertion.AssertNotNull(objectData);
      Assertion.AssertNotNull(minPos);
      // Only if it is a slot, process it
      if ((value & TileItemLayout.CHARACTER_SLOT) == 0)
        return;

      // Same offset as in addition: the layout cell plus the object's minimum corner.
      var gridX = minPos.x + x;
      var gridY = minPos.y + y;
      var slot = slotMap.Get(gridX, gridY);
      slot.RemoveEntry(objectData.ObjectId, objectData.TileData.ItemId);
    }
  }
}
