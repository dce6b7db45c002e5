using Common.Math;

namespace Game
{
/// <summary>
/// Receives notifications about a zone's added positions, merges, label bounds and name changes.
/// </summary>
public interface ZoneObserver
{
	void OnPositionAdded(IntVector2 position);

	void OnZoneMerged();

	void OnLabelBoundsRecalculated(IntAabb2 labelBounds);

	void OnNameChanged(string newName);
}
}
