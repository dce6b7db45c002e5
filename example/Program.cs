using System;
using Game;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            using (SceneBuilder scene = SceneBuilder.Build())
            {
                Console.WriteLine("Tiles: " + scene.TileGrid.ColumnCount + " x " + scene.TileGrid.RowCount + " (" + scene.WorldGrid.CellCount + " cells)");

                GameSignals.DESERIALIZATION_DONE.Dispatch();
                scene.RunFrames(10);
            }
        }
    }
}
