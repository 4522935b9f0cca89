/*
 * Finds landing spots for a piece on a grid of rows and columns. Calculate stores the grid,
 * rotation count, view phase and pivot, then AlgorithmFase1 builds each rotated copy of the piece.
 * AlgorithmFase2 slides that copy across the columns and drops it as far as it can go at each one.
 * AlgorithmFase3 accepts a resting spot only when the cells under the piece's lowest blocks are
 * filled, and accepted spots are cloned into listAlgorithms. The column axis is x when iRotateFase
 * is even and z when it is odd, and every method reads the same stored fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class
    AlgorithmOneTouch : MonoBehaviour
{
    public GameControl
        gameCTRL;
    /// <summary>
    /// Collects the cloned cell positions of each accepted placement.
    /// </summary>
    private List<Vector3[]>
        listAlgorithms = new List<Vector3[]>();
    private int
        iRotateFase,
        iRotateLimit;
    private Vector3
        vPivot;
    private int[,]
        arrGrid;

    // MONOBEHAVIOUR METHODS

    private void
        Start()
    { 
    }

    // CALLBACK METHODS

    public void
        Calculate(int[,] arr,
            Vector3[] poss,
            int rot,
            Vector3 pivot)
    {
        // Uses four rotations, covering every 90-degree turn about z.
        Calculate(arr, poss, 4, rot, pivot);
    }
    public void
        Calculate(int[,] arr,
            Vector3[] poss,
            int rotLimit,
            int rot,
            Vector3 pivot)
    {
        // These fields are read by every helper below, so they must be set before AlgorithmFase1
        // runs.
        arrGrid = arr;

        iRotateLimit = rotLimit;
        iRotateFase = rot;
        vPivot = pivot;

        AlgorithmFase1(poss);
    }

    // PUBLIC METHODS

    public void
        ShowPossibleOutcoms(int outcom)
    {
    }

    // ON START AND END TOUCH

    public bool
        OnTouch(Vector2 pos)
    {
        return false;
    }
    public void
        SetBlocks(int block)
    {
    }

    // HELPER METHODS

    private Vector3[]
        GetDeepestePos(Vector3[] array)
    {
        // Moves the same array down one row at a time until a cell collides, then moves it back up
        // one row. The caller's array is changed in place and also returned. The loop stops
        // because any row under the grid, such as -1, fails the index check in BlockTest and
        // counts as blocked.
        bool
            b = true;

        while (b)
        {
            for (int a = 0; a < array.Length; a++)
            {
                array[a] += Vector3.down;
            }

            if (ControlBlock(array))
            {
                for (int c = 0; c < array.Length; c++)
                {
                    array[c] += Vector3.up;
                }

                b = false;
            }
        }

        return array;
    }
    private bool
        ControlBlock(Vector3[] array)
    {
        int
            controlH = 0,
            controlV = 0;

        for (int a = 0; a < array.Length; a++)
        {
            controlH = Mathf.RoundToInt(array[a].y);
            // The column comes from x or z depending on the view phase, as it does in every grid
            // lookup in this class.
            controlV = Mathf.RoundToInt(((iRotateFase % 2 == 0) ? array[a].x : array[a].z));

            if (BlockTest(controlH, controlV))
            {
                return true;
            }
        }

        return false;
    }
    private Vector3
        RotateAroundPoint(Vector3 pos, Vector3 pivot, Vector3 angles)
    {
        // Rotates pos about pivot by Euler angles. Example: pos (1,0,0), pivot at the origin and
        // angles (0,0,90) give (0,1,0).
        Vector3
            dir = pos - pivot;

        dir = Quaternion.Euler(angles) * dir;

        return dir + pivot;
    }

    // ALGO

    private void
        AlgorithmFase1(Vector3[] array)
    {
        // One buffer is reused for every variant; AlgorithmFase2 adds a copy of each accepted
        // placement to listAlgorithms, so later shifts and rotations leave the saved ones alone.
        Vector3[] newArr = new Vector3[array.Length];

        for (int b = 0; b < iRotateLimit; b++)
        {
            for (int a = 0; a < array.Length; a++)
            {
                // The y turn picks the view side, and b times 90 about z gives the b-th rotation
                // of the piece.
                newArr[a] = RotateAroundPoint(array[a], vPivot, new Vector3(0, (90 * iRotateFase), b * 90));
            } 

            AlgorithmFase2(newArr);
        }
    }
    private void
        AlgorithmFase2(Vector3[] array)
    {
        int
            x;
        // Finds the smallest and largest column the rotated piece covers, rounded to grid indices.
        int
            min = Mathf.RoundToInt(((iRotateFase % 2 == 0) ? array[0].x : array[0].z)),
            max = min;

        for (int h = 1; h < array.Length; h++)
        {
            x = Mathf.RoundToInt(((iRotateFase % 2 == 0) ? array[h].x : array[h].z));

            if (x < min)
                min = x;
            else if (x > max)
                max = x;
        }

        Vector3
            sidePosition = ((iRotateFase % 2 == 0) ? Vector3.left : Vector3.back);

        for (int j = 0; j < array.Length; j++)
        {
            // Every cell shifts by -min along the column axis, so with min 3 an x of 5 becomes 2.
            array[j] += sidePosition * min;
        }

        // Flips the direction to right or forward so that each pass moves one column up.
        sidePosition *= -1;

        // Tries 9 - (max - min) offsets, moving one column further each pass. Example: min 0 and
        // max 6 give 3 positions.
        for (int w = 0; w < 9 - (max - min); w++)
        {
            // GetDeepestePos only moves downward, so each pass starts from the height where the
            // previous pass came to rest.
            array = GetDeepestePos(array);

            if (AlgorithmFase3(array))
            {
                // The clone is needed because the array keeps moving in the next passes.
                listAlgorithms.Add((Vector3[])array.Clone());
            }

            for (int h = 0; h < array.Length; h++)
            {
                array[h] += sidePosition;
            }
        }
    }
    private bool
        AlgorithmFase3(Vector3[] array)
    {
        // Keeps one entry per column: the block with the lowest y in that column.
        List<Vector3>
            lowestPoints = new List<Vector3>();

        lowestPoints.Add(array[0]);

        for (int a = 1; a < array.Length; a++)
        {
            int
                b = Mathf.RoundToInt(((iRotateFase % 2 == 0) ? array[a].x : array[a].z));
            
            for (int c = 0; c < lowestPoints.Count; c++)
            {
                int
                    d = Mathf.RoundToInt(((iRotateFase % 2 == 0) ? lowestPoints[c].x : lowestPoints[c].z));
                 
                if (b == d)
                {
                    int
                        height = Mathf.RoundToInt(array[a].y),
                        lowest = Mathf.RoundToInt(lowestPoints[c].y);

                    if (height < lowest)
                    {
                        lowestPoints[c] = array[a];
                    }

                    // Setting c to 10 ends the inner loop once the matching column is found.
                    c = 10;
                }
                else if (c == lowestPoints.Count - 1)
                {
                    // After this add, the loop visits the new entry once more, matches its own
                    // column and stops.
                    lowestPoints.Add(array[a]);
                }
            }
        }

        int
            blockCount = 0;
        int controlH,
            controlV;

        for (int e = 0; e < lowestPoints.Count; e++)
        {
            // Looks at the grid cell directly under each column's lowest block.
            controlH = Mathf.RoundToInt(lowestPoints[e].y) - 1;
            controlV = Mathf.RoundToInt(((iRotateFase % 2 == 0) ? lowestPoints[e].x : lowestPoints[e].z));

            if (BlockTest(controlH, controlV))
            {
                blockCount++;
            }
        }

        // Accepts when at least 90% of the cells beneath those test as blocked. With up to nine
        // columns this means every one: 3 of 4 (75%) fails.
        if ((float)blockCount / lowestPoints.Count >= 0.9f)
        {
            return true;
        }

        return false;
    }
    public bool
        BlockTest(int row, int col)
    {
        try
        {
            // The grid is indexed as [row, column], with the row taken from y.
            return arrGrid[row, col] == 1;
        }
        catch
        {
            // Any index outside the array counts as blocked, so the grid edges and the floor act
            // as walls.
            return true;
        }
    }
}
