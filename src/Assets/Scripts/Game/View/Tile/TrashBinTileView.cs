/*
 * Declares a trash bin view that inherits all of its behaviour from MultipleModeTileItemView.
 */
using CommonEcs;
using UnityEngine;

namespace Game
{
    public class TrashBinTileView : MultipleModeTileItemView
    {
    }
}
