/*
 * Plays the PondAnimation clip when the view starts, with no completion callback.
 */
using Common;
using UnityEngine;

namespace Game {
    public class FishPondTileItemView : AnimatedObjectTileItemView {
        private void Start() {
			PlayAnimation("PondAnimation", null);
		}
    }
}
