/*
 * Builds a tile grid on Awake, with the home prefab at the centre cell and a random, randomly
 * rotated tile prefab in each other cell. The tiles are then statically batched and a navigation
 * mesh is built over them. Next, a neighbor spawns on each tile whose name contains "Plot", with a
 * cat about half the time, and a fox spawns on each "Park" tile. GetGridItem maps a world position
 * back to its cell.
 */
using UnityEngine;
using UnityEngine.AI;

public class World : MonoBehaviour {
    public static World instance;

    public GameObject[] tilePrefabs;
    public int worldWidth;
    public int worldHeight;
    public float tileWidth;
    public float tileHeight;
    private GridItem[,] worldGrid;
    public static GameObject Home { get; private set; }
    public GameObject neighbor, fox, cat, home;

    public class GridItem {
        public Vector2Int coordinates;
        public GameObject gameObject;
        public bool isHome;

    }

    private void Awake() {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        { Destroy(gameObject); }

        // The grid is indexed [row, column], so [y, x]; a cell sits at column times tileWidth on x
        // and row times tileHeight on z.
        worldGrid = new GridItem[worldHeight, worldWidth];

        // Coordinates are (column, row). Integer division happens first, so for a world 7 wide and
        // 5 high the home tile is (3, 2).
        var homeTile = new Vector2Int(
            Mathf.RoundToInt(worldWidth / 2),
            Mathf.RoundToInt(worldHeight / 2)
        );

        Home = Instantiate(home, new Vector3(tileWidth*homeTile.x, 0 ,tileHeight * homeTile.y), Quaternion.identity);
        Home.transform.SetParent(this.transform);

        worldGrid[homeTile.y, homeTile.x] = new GridItem() {
            gameObject = Home,
            coordinates = homeTile,
            isHome = true
        };

        for (var i = 0; i < worldHeight; i++)
        {
            for (var j = 0; j < worldWidth; j++)
            {
                // Skips the home cell, so only the remaining cells get a random tile.
                if (!(worldGrid[i, j] != null && worldGrid[i,j].gameObject != null)) {
                    var newTile = Instantiate(tilePrefabs[Random.Range(0, tilePrefabs.Length)], new Vector3(tileWidth * j, 0, tileHeight * i), Quaternion.identity);
                    worldGrid[i, j] = new GridItem() {
                        coordinates = new Vector2Int(j,i),
                        gameObject = newTile,
                        isHome = false
                    };
                    // The integer Range leaves out 4, which gives 0, 90, 180 or 270 degrees.
                    newTile.transform.Rotate(0, Random.Range(0, 4) * 90, 0);
                    newTile.transform.SetParent(this.transform);
                }
            }
        }
        // Runs after every tile has been parented here, so the batch and the navigation mesh cover
        // the whole grid.
        StaticBatchingUtility.Combine(this.gameObject);
        this.GetComponent<NavMeshSurface>().BuildNavMesh();

        // Every cell is filled by now, and what spawns depends on the tile object's name.
        foreach(GridItem spot in worldGrid) {
            if (!spot.isHome) {
                if (spot.gameObject.name.Contains("Plot")) {
                    Instantiate(neighbor, spot.gameObject.transform.position, Quaternion.identity);
                    if(Random.value < 0.5f) {
                        Instantiate(cat, spot.gameObject.transform.position, Quaternion.identity);
                    }
                }
                if (spot.gameObject.name.Contains("Park")) {
                    Instantiate(fox, spot.gameObject.transform.position, Quaternion.identity);
                }
            }
        }

    }

    /// <summary>
    /// Reverses the placement by rounding: with tileWidth 10, an x of 24 gives column 2 and an x of
    /// 26 gives column 3. A position off the grid throws IndexOutOfRangeException.
    /// </summary>
    public GridItem GetGridItem(Vector3 pos) {
        var gridX = Mathf.RoundToInt(pos.x / tileWidth);
        var gridY = Mathf.RoundToInt(pos.z / tileHeight);
        return worldGrid[gridY, gridX];
    }
}
