/*
 * Query parameter carrying the clip id whose animation options are requested.
 */
namespace Game {
    public readonly struct GetAnimationOptionsData {
        public readonly string clipId;


        public GetAnimationOptionsData(string clipId)
        {
            this.clipId = clipId;
        }
    }
}
