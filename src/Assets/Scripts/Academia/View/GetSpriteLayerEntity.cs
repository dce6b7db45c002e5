namespace Game
{
    public readonly struct GetSpriteLayerEntity
    {
        public readonly string sortingLayerName;

        public GetSpriteLayerEntity(string sortingLayerName)
        {
            this.sortingLayerName = sortingLayerName;
        }
    }
}
