/*
 * Something tied to an ObjectData, exposing its object id and a settable link to that data.
 */
namespace Game
{
public interface IObjectDataClass
{
	int ObjectId { get; }

	ObjectData ObjectData { get; set; }
}
}
