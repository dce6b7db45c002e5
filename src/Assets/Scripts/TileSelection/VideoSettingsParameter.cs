/*
 * Immutable wrapper for one on/off value. ZoneDisplayState uses it to set whether zone names are
 * allowed.
 */
namespace Game
{
    public readonly struct VideoSettingsParameter
    {
        private readonly bool toggleValue;

        public VideoSettingsParameter(bool toggleValue)
        {
            this.toggleValue = toggleValue;
        }

        public bool ToggleValue => toggleValue;
    }
}
