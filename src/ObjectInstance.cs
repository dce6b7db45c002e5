/*
 * Holds an object's static tile data, orientation and the tile coordinates of its minimum corner,
 * all set in the constructor; only the tile data and position have getters.
 */
using Common.Math;

namespace Game
{
  internal class ObjectInstance
  {
    private TileItemStaticData tileData;

    private ObjectOrientation orientation;

    private IntVector2 minTilePos = new IntVector2();

    public ObjectInstance(TileItemStaticData tileData, int minX, int minY, ObjectOrientation orientation)
    {
      this.tileData = tileData;
      minTilePos.x = minX;
      minTilePos.y = minY;
      this.orientation = orientation;
    }

    public TileItemStaticData TileData
    {
      get
      {
        return tileData;
      }
    }

    public IntVector2 MinTilePos
    {
      get
      {
        return minTilePos;
      }
    }

  }
}
