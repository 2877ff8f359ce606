/*
 * Maps a world position to a grid cell over the world's bounds, numbered row by row with rows
 * along z; the sizes are computed on first lookup.
 */
using UnityEngine;

public class GridCulling
{
    // the world's bounds; Y is the world's z
    public static float lowBoundX = -400.0f;
    public static float lowBoundY = -400.0f;
    public static float highBoundX = 400.0f;
    public static float highBoundY = 400.0f;
    public static float gridSize = 100.0f;

    public static int xSize;
    public static int size;
    public static bool initialised = false;

    public static void initialise()
    {
        xSize = Mathf.CeilToInt((highBoundX - lowBoundX) / gridSize);
        size = xSize * Mathf.CeilToInt((highBoundY - lowBoundY) / gridSize);
        initialised = true;
    }

    public static int getGridForPosition(Vector3 inPos)
    {
        return getGridForPosition(inPos.x, inPos.z);
    }

    public static int getGridForPosition(float x, float z)
    {
        if (!initialised)
            initialise();

        // Outside positions clamp to edge cells. With the defaults xSize is 8 and size 64; (0, 0,
        // -200) gives column 4, row 2, cell 2 * 8 + 4 = 20.
        int column = Mathf.Clamp(Mathf.FloorToInt((x - lowBoundX) / gridSize), 0, xSize - 1);
        int row = Mathf.Clamp(Mathf.FloorToInt((z - lowBoundY) / gridSize), 0, (size / xSize) - 1);
        return row * xSize + column;
    }
}
