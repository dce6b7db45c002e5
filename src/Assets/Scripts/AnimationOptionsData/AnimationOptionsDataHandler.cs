/*
 * Registers a provider for the GET_ANIMATION_OPTIONS_DATA query in Awake, so callers can fetch a
 * clip's options by id; each request is answered from the assigned data pool.
 */
#define CHECKED_RELEASE

using Common;

namespace Game {
    public class AnimationOptionsDataHandler : AcademiaComponent {

        public static readonly Query<GetAnimationOptionsData, AnimationOptionsData> GET_ANIMATION_OPTIONS_DATA = new Query<GetAnimationOptionsData, AnimationOptionsData>();

        [UnityEngine.SerializeField]
        private AnimationOptionsDataPool dataPool;

        private void Awake() {
            Assertion.AssertNotNull( dataPool );

            GET_ANIMATION_OPTIONS_DATA.RegisterProvider( Get );
        }

        private AnimationOptionsData Get( GetAnimationOptionsData parameter ) {
            return dataPool.Get( parameter.clipId );
        }
    }
}
