using UnityEngine;

namespace Map
{
    /// <summary>
    /// A tile set and the theme it makes.
    /// </summary>
    [CreateAssetMenu(menuName = "TileData")]
    public class TileData : ScriptableObject
    {
        public MapTheme theme;
        public FixedTile[] tiles;
    }
}
