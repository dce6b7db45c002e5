/*
 * Links one object to one slot tile, keeping the layout flag value that marked the cell. The flag
 * must carry an orientation bit, which gives the direction the slot faces for the object in its
 * DOWN orientation. Orientation rotates that default by the object's current orientation, so the
 * facing turns with the object.
 */
using Common;

namespace Game
{
  public class CharacterSlotEntry
  {
    private readonly ObjectData objectData;

    private readonly int flagValue;

    public CharacterSlotEntry(ObjectData objectData, int flagValue)
    {
      this.objectData = objectData;
      this.flagValue = flagValue;
      // Checked here so DefaultOrientation later finds a bit.
      Assertion.Assert(TileItemLayout.HasOrientation(this.flagValue), objectData.TileDataId + ": " + this.flagValue);
    }

    public ObjectData ObjectData { get { return objectData; } }

    public string TileItemId { get { return objectData.TileData.ItemId; } }

    /// <summary>
    /// DOWN is the identity. UP gives the opposite direction. LEFT maps DOWN→LEFT→UP→RIGHT→DOWN,
    /// and RIGHT maps the reverse way. For example, a default of LEFT on an object facing RIGHT
    /// yields DOWN. An object orientation matching none of the four falls through to DOWN.
    /// </summary>
    public ObjectOrientation Orientation {
      get
      {
        var defaultOrientation = DefaultOrientation;
        if (objectData.Orientation == ObjectOrientation.DOWN)
          return defaultOrientation;
        else if (objectData.Orientation == ObjectOrientation.UP)
        {
          return defaultOrientation == ObjectOrientation.UP ? ObjectOrientation.DOWN :
                 (defaultOrientation == ObjectOrientation.DOWN ? ObjectOrientation.UP :
                 (defaultOrientation == ObjectOrientation.LEFT ? ObjectOrientation.RIGHT : ObjectOrientation.LEFT));
        }
        else if (objectData.Orientation == ObjectOrientation.LEFT)
        {
          if (defaultOrientation == ObjectOrientation.DOWN)
            return ObjectOrientation.LEFT;
          if (defaultOrientation == ObjectOrientation.LEFT)
            return ObjectOrientation.UP;
          if (defaultOrientation == ObjectOrientation.UP)
            return ObjectOrientation.RIGHT;
          if (defaultOrientation == ObjectOrientation.RIGHT)
            return ObjectOrientation.DOWN;
        }
        else if (objectData.Orientation == ObjectOrientation.RIGHT)
        {
          if (defaultOrientation == ObjectOrientation.DOWN)
            return ObjectOrientation.RIGHT;
          if (defaultOrientation == ObjectOrientation.LEFT)
            return ObjectOrientation.DOWN;
          if (defaultOrientation == ObjectOrientation.UP)
            return ObjectOrientation.LEFT;
          if (defaultOrientation == ObjectOrientation.RIGHT)
            return ObjectOrientation.UP;
        }
        return ObjectOrientation.DOWN;
      }
    }

    /// <summary>
    /// Returns the first orientation, in ObjectOrientation.ALL order, whose bit is set, so if
    /// several bits are present the earlier one wins. With no bit set it asserts and falls back to
    /// DOWN.
    /// </summary>
    private ObjectOrientation DefaultOrientation
    {
      get
      {
        for (var i = 0; i < ObjectOrientation.ALL.Length; i++)
        {
          if ((flagValue & ObjectOrientation.ALL[i].BitFlag) > 0)
            return ObjectOrientation.ALL[i];
        }
        Assertion.Assert(false, "Can't determine orientation from the CharacterSlots flagValue: " + flagValue);
        return ObjectOrientation.DOWN;
      }
    }
  }
}
