using UnityEngine;

namespace Enemy
{
    [CreateAssetMenu(menuName = "EnemyData")]
    public class EnemyData : ScriptableObject
    {
        public float speed = 5f;
        public float sightRange = 15f;
        public float catchDistance = 1f;
    }
}
