using Common;
using Common.Query;

namespace Game
{
public class ZoneStaticDataPool : DataClassPool<ZoneStaticData>
{
	public override void Awake()
	{
		base.Awake();
		// The key must match the one removed in OnDestroy. The resolver returns Find's result for
		// the requested ZoneType.
		QuerySystem.RegisterResolver("GetZoneStaticData", delegate(IQueryRequest request)
		{
			string zoneType = request.GetParameter("ZoneType") as string;
			return Find(zoneType);
		});
	}

	private void OnDestroy()
	{
		QuerySystem.RemoveResolver("GetZoneStaticData");
	}
}
}
