/*
 * Plugs a RoomLabelingStrategy into the TileConnectionLabelingManager on the same GameObject and
 * answers IS_INDOOR and IS_ROOM_LABELING_SYNC from them.
 */
using Common;
using UnityEngine;

namespace Game {
    public class RoomLabelingHandler : MonoBehaviour {
        private readonly RoomLabelingStrategy strategy = new RoomLabelingStrategy();

        private TileConnectionLabelingManager manager;

        private void Awake() {
            manager = GetComponent<TileConnectionLabelingManager>();
            Assertion.AssertNotNull(manager);
            manager.Strategy = strategy;

            GameQueries.IS_INDOOR.RegisterProvider(parameter => strategy.IsIndoor(parameter.roomLabel, parameter.timestamp));
            // A timestamp of 0 never counts as synced, even once flood filling is done.
            GameQueries.IS_ROOM_LABELING_SYNC.RegisterProvider(parameter => parameter.timestamp > 0 && manager.FloodFiller.IsDone());
        }
    }
}
