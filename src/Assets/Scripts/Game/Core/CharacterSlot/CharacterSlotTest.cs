/*
 * Debug helper: on right mouse button release it finds the tile under the cursor and dispatches
 * COLLECT_NEAREST_SLOTS for objectToSearch. It then sends START_JPE followed by one PROCESSED_NODE
 * per found slot tile, so those tiles get marked. The result list is cleared and reused on each
 * click.
 */
using UnityEngine;

using Common;
using Common.Signal;

namespace Game
{
  class CharacterSlotTest : MonoBehaviour
  {
    [SerializeField]
    private string objectToSearch = "Chair";

    private Camera referenceCamera;
    private readonly SimpleList<CharacterSlot> result = new SimpleList<CharacterSlot>();

    private void Start()
    {
      referenceCamera = UnityUtils.GetRequiredComponent<Camera>("WorldCamera");
    }

    private void Update()
    {
      if (Input.GetMouseButtonUp(1))
      {
        var p = referenceCamera.ScreenToWorldPoint(Input.mousePosition);
        var tile = TileUtils.ResolveTile(p);
        if(tile != null)
        {
          result.Clear();
          var signal = GameSignals.COLLECT_NEAREST_SLOTS;
          signal.ClearParameters();
          signal.AddParameter("Tile", tile);
          signal.AddParameter("ObjectId", objectToSearch);
          signal.AddParameter("ResultList", result);
          signal.Dispatch();
          MarkResults();
        }
      }
    }

    private void MarkResults()
    {
      GameSignals.START_JPE.Dispatch();
      for(var i = 0; i < result.Count; i++)
      {
        var signal = GameSignals.PROCESSED_NODE;
        signal.ClearParameters();
        signal.AddParameter("Tile", result[i].Tile);
        signal.Dispatch();
      }
    }
  }
}
