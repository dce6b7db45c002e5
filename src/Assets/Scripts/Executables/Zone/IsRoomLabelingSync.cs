namespace Game
{
    /// <summary>
    /// Query parameter that carries a tile's room label timestamp for the sync check.
    /// </summary>
    public readonly struct IsRoomLabelingSync
    {
        public readonly int timestamp;

        public IsRoomLabelingSync(int timestamp)
        {
            this.timestamp = timestamp;
        }
    }
}
