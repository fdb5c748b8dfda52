namespace Map
{
    public enum MapTheme
    {
        City, Farm, Forest, Highway, MilitaryDirt, MilitaryCity
    }
}
