using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// Root of an enemy prefab.
    /// </summary>
    public class EnemyMain : MonoBehaviour
    {
        public EnemyBase enemyBase;
    }
}
