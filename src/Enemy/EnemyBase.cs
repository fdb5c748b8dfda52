using UnityEngine;

namespace Enemy
{
    /// <summary>
    /// A zombie: it goes for the player once it sees him or is sent at him, and catching him kills
    /// him. It only moves while the round is on.
    /// </summary>
    public class EnemyBase : MonoBehaviour
    {
        public Transform charTransform;
        public EnemyMain mainChar;

        private EnemyData data;
        private bool aggro;
        private bool stopped;

        public void loadEnemyData(EnemyData enemyData)
        {
            data = enemyData;
        }

        public void forceAggro()
        {
            aggro = true;
            HumanBase.activeHuman.isChased = true;
        }

        public void levelUp()
        {
            loadEnemyData(GameManager.instance.getEnemydata());
        }

        public void playerDead()
        {
            stopped = true;
        }

        public void Destroy()
        {
            Destroy(mainChar.gameObject);
        }

        private void Update()
        {
            HumanBase human = HumanBase.activeHuman;
            if (stopped || human == null || !GameManager.instance.ingame)
            {
                return;
            }

            Vector3 toPlayer = human.transform.position - charTransform.position;
            toPlayer.y = 0;
            if (!aggro && toPlayer.magnitude < data.sightRange)
            {
                forceAggro();
            }
            if (!aggro)
            {
                return;
            }

            charTransform.rotation = Quaternion.LookRotation(toPlayer);
            charTransform.position += toPlayer.normalized * data.speed * Time.deltaTime;
            if (toPlayer.magnitude < data.catchDistance)
            {
                human.Die();
            }
        }
    }
}
