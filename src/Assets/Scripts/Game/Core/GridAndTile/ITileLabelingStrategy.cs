/*
 * Declares the per-tile rules a labeling pass relies on: dividers, flooding, label and timestamp
 * storage, and edge tiles.
 */
namespace Game
{
public interface ITileLabelingStrategy
{
	bool IsDivider(Tile tile);

	bool ShouldFlood(ObjectData objectData, int tileFlag);

	void MarkLabel(Tile tile, int label, int timestamp);

	int GetLabel(Tile tile);

	int GetTimestamp(Tile tile);

	void ProcessEdge(Tile edgeTile);
}
}
