using UnityEngine;

namespace Map
{
    /// <summary>
    /// A set of tiles for a level to lay.
    /// </summary>
    [CreateAssetMenu(menuName = "TileData")]
    public class TileData : ScriptableObject
    {
        public FixedTile[] tiles;
    }
}
