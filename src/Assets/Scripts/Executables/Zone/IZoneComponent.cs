using Common;

namespace Game
{
public interface IZoneComponent
{
	Zone Zone { get; set; }

	/// <summary>
	/// Persisted so that a loaded component can be matched back to its zone by id.
	/// </summary>
	[Persist]
	int ZoneId { get; set; }

	bool Active { get; }
}
}
