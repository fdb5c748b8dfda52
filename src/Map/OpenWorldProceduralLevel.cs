using System.Collections.Generic;
using Data;
using Enemy;
using UnityEngine;

namespace Map
{
    /// <summary>
    /// Lays a small random grid of tiles for each round, from the season's tile set at its chance,
    /// else from its own, then a tile wherever the runner leaves them, and holds the level's settings.
    /// </summary>
    public class OpenWorldProceduralLevel : MonoBehaviour
    {
        public MapTheme currentTheme;

        [SerializeField] private TileData tileData;
        [SerializeField] private int gridSize = 3;
        [SerializeField] private float tileSize = 40f;
        [SerializeField] private PlayerLevelSetting levelSetting;
        [SerializeField] private Weather weather;
        [SerializeField] private EnemyData[] enemyData;
        [SerializeField] private Material survivorSkin;

        private List<FixedTile> tiles = new List<FixedTile>();
        private TileData activeTileData;

        public void init()
        {
            for (int i = 0; i < tiles.Count; i++)
            {
                Destroy(tiles[i].gameObject);
            }
            tiles.Clear();

            activeTileData = tileData;
            SeasonalDate season = Main.instance.activeSeason;
            if (season != null && season.customTileData != null && Random.value < season.customTileChance)
            {
                activeTileData = season.customTileData;
            }

            for (int x = 0; x < gridSize; x++)
            {
                for (int z = 0; z < gridSize; z++)
                {
                    layTile(x, z);
                }
            }
        }

        private void Update()
        {
            if (activeTileData != null && HumanBase.activeHuman != null)
            {
                getCurrentTile();
            }
        }

        private FixedTile layTile(double x, double z)
        {
            FixedTile tile = Instantiate(activeTileData.tiles[Random.Range(0, activeTileData.tiles.Length)],
                new Vector3((float)x * tileSize, 0, (float)z * tileSize), Quaternion.identity);
            tile.transform.SetParent(transform);
            tiles.Add(tile);
            return tile;
        }

        public Vector3 getPlayerSpawnPoint()
        {
            return tiles[tiles.Count / 2].transform.position;
        }

        public Vector3 getEnemySpawnPoint()
        {
            return tiles[Random.Range(0, tiles.Count)].transform.position;
        }

        public PlayerLevelSetting getLevelSettings()
        {
            return levelSetting;
        }

        public Weather getWeather()
        {
            return weather;
        }

        public EnemyData getEnemyData(int level)
        {
            return enemyData[Mathf.Min(level, enemyData.Length - 1)];
        }

        public Material getSurvivorSkin()
        {
            return survivorSkin;
        }

        /// <summary>
        /// The tile whose square holds the player; off the laid tiles, a new one there.
        /// </summary>
        public FixedTile getCurrentTile()
        {
            Vector3 player = HumanBase.activeHuman.transform.position;
            for (int i = 0; i < tiles.Count; i++)
            {
                Vector3 offset = player - tiles[i].transform.position;
                if (Mathf.Max(System.Math.Abs(offset.x), System.Math.Abs(offset.z)) <= tileSize / 2)
                {
                    return tiles[i];
                }
            }
            return layTile(System.Math.Round(player.x / tileSize), System.Math.Round(player.z / tileSize));
        }

        public void OnEnemySpawned(EnemyBase enemy)
        {
            enemy.mainChar.transform.SetParent(transform);
        }
    }
}
