namespace Game
{
    /// <summary>
    /// Query parameter that pairs a tile's room label with its label timestamp.
    /// </summary>
    public readonly struct IsIndoor
    {
        public readonly int roomLabel;
        public readonly int timestamp;

        public IsIndoor(int roomLabel, int timestamp)
        {
            this.roomLabel = roomLabel;
            this.timestamp = timestamp;
        }
    }
}
