/*
 * Defines a fixed set of three slot types, each with a numeric id, a text id and a tile flag. The
 * constructor is private, so the static fields are the only instances. Convert looks a type up by
 * text id through the dictionary indexer, which throws KeyNotFoundException for unknown text.
 */
using System.Collections.Generic;

namespace Game
{
  public class CharacterSlotType
  {
    public static readonly CharacterSlotType SLOT_01 = new CharacterSlotType(1, "Slot01", TileItemLayout.SLOT_01);
    public static readonly CharacterSlotType SLOT_02 = new CharacterSlotType(2, "Slot02", TileItemLayout.SLOT_02);
    public static readonly CharacterSlotType SLOT_03 = new CharacterSlotType(3, "Slot03", 2048);

    private static readonly Dictionary<string, CharacterSlotType> TEXT_MAP = new Dictionary<string, CharacterSlotType>()
    {
      { SLOT_01.TextId, SLOT_01 },
      { SLOT_02.TextId, SLOT_02 },
      { SLOT_03.TextId, SLOT_03 },
    };

    private readonly int intId;
    private readonly string textId;
    private readonly int tileFlag;

    public static CharacterSlotType Convert(string textId)
    {
      return TEXT_MAP[textId];
    }

    private CharacterSlotType(int intId, string textId, int tileFlag)
    {
      this.intId = intId;
      this.textId = textId;
      this.tileFlag = tileFlag;
    }

    public int IntId { get { return intId; } }

    public string TextId { get { return textId; } }

    public int TileFlag { get { return tileFlag; } }
  }
}
