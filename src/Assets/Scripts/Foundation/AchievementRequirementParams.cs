using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Named int and string values sent with an achievement requirement update.
    /// </summary>
    public class AchievementRequirementParams
    {
        private readonly Dictionary<string, int> intParameters = new Dictionary<string, int>();
        private readonly Dictionary<string, string> stringParameters = new Dictionary<string, string>();

        public AchievementRequirementParams(string requirementId)
        {
            RequirementId = requirementId;
        }

        public string RequirementId { get; }

        /// <summary>
        /// Adding an existing key overwrites the earlier value. Reading a missing key throws
        /// KeyNotFoundException.
        /// </summary>
        public void AddIntParameter(string key, int value)
        {
            intParameters[key] = value;
        }

        public void AddStringParameter(string key, string value)
        {
            stringParameters[key] = value;
        }

        public int GetIntParameter(string key)
        {
            return intParameters[key];
        }

        public string GetStringParameter(string key)
        {
            return stringParameters[key];
        }
    }
}
