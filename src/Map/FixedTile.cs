using UnityEngine;

namespace Map
{
    /// <summary>
    /// One square piece of the map.
    /// </summary>
    public class FixedTile : MonoBehaviour
    {
    }
}
