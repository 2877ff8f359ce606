/*
 * Keeps every CObject in per-cell lists over the GridCulling grid and decides, each physics step,
 * which cells are live. registerObject and moveObject file objects into gridObjects or
 * zombieObjects by their cell, or into objects when always enabled. The lists are created lazily
 * on the first registration. FixedUpdate builds a window of cells around the player, keeps each
 * cell alive through a countdown in gridTimes, and calls enableGrid to show or hide meshes and
 * tick zombie objects. refreshVisibleGrids is set by any registration or move and makes every live
 * cell re-apply its state on the next step.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CObjectManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to reach Start; a later instance logs an error and leaves it
    /// unchanged.
    /// </summary>
    public static CObjectManager self;
    
    /// <summary>
    /// In this class only always-enabled objects are added here, and they are never placed in a
    /// grid cell.
    /// </summary>
    public static List<CObject> objects = new List<CObject>();
    /// <summary>
    /// Indexed by cell. gridObjects, zombieObjects, gridTimes and gridInitialised are grown
    /// together in createGrids, so one index refers to the same cell in all four.
    /// </summary>
    public static List<List<CObject>> gridObjects = new List<List<CObject>>();
    /// <summary>
    /// While their cell is live, enableGrid shows and may tick zombie entries on every step.
    /// gridObjects entries are touched only when the cell's state changes or a refresh is pending.
    /// </summary>
    public static List<List<CObject>> zombieObjects = new List<List<CObject>>();
    public static int carGrid = 0;
    /// <summary>
    /// Per-cell countdown in seconds: a value of 0 or more means the cell is live, and -1 marks it
    /// switched off.
    /// </summary>
    public static List<float> gridTimes = new List<float>();
    private static List<bool> gridInitialised = new List<bool>();
    public static List<int> activeGridSections = new List<int>();

    private static bool canTick = false;
    private static bool refreshVisibleGrids = false;
    
    public static bool debugEverything = false;
    
    private static bool createdGrids = false;

    void Start()
    {
        if (self != null)
            Debug.LogError("Duplicate CObjectManager instance...");
        else
            self = this;
    }

    /// <summary>
    /// Counts the cells whose timer is 0 or more, that is, the ones currently live.
    /// </summary>
    public static int numActiveGrids
    {
        get {
            int val = 0;
            for (int i = 0; i < gridTimes.Count; i++)
                if (gridTimes[i] >= 0.0f)
                    val++;
            return val;
        }
    }

    /// <summary>
    /// Renders one character per cell: the first character of its timer (2.28 shows as "2") or "."
    /// when off, each followed by spaces. After every xSize cells the row is prepended, so the
    /// grid's last row appears at the top. Cells after the last complete row are not added.
    /// </summary>
    public static string getDebugString
    {
        get {
            string outString = string.Empty;
            string valString = string.Empty;
            for (int i = 0; i < gridTimes.Count; i++)
            {
                if (gridTimes[i] >= 0)
                    valString += gridTimes[i].ToString()[0];
                else
                    valString += ". ";
                valString += " ";
                if ((i % GridCulling.xSize) == GridCulling.xSize - 1)
                {
                    valString += "\n";
                    outString = valString + outString;
                    valString = string.Empty;
                }
            }
            return outString;
        }
    }

    public static void ResetTraffic()
    {
        // Vehicles are gathered first because ResetObject on a CVehicle can call moveObject, which
        // changes these lists while they would still be being iterated.
        List<CObject> vehiclesFound = new List<CObject>();
        for (int j = 0; j < zombieObjects.Count; j++)
            for (int i = 0; i < zombieObjects[j].Count; i++)
                if (zombieObjects[j][i] != null)
                    if (zombieObjects[j][i] is CVehicle)
                        vehiclesFound.Add(zombieObjects[j][i]);

        foreach (CObject obj in vehiclesFound)
            obj.ResetObject();
    }

    /// <summary>
    /// Zombie objects get showMesh on every call. They are ticked when canTick and doTick are set
    /// and showMesh returned true. A zombie whose showMesh returns false while its cell is being
    /// switched off is reset. Static objects get showMesh only when gridStateChanged is set.
    /// </summary>
    static void enableGrid(int inGrid, bool inVal, bool doTick = false, bool gridStateChanged = false)
    {
        if (inGrid == -1)
            return;
        
        if (inGrid > gridObjects.Count)
            return;
        
        for (int i = 0; i < zombieObjects[inGrid].Count; i++)
        {
            if (zombieObjects[inGrid][i] == null)
            {
                zombieObjects[inGrid].RemoveAt(i);
                continue;
            }

            bool retVal = zombieObjects[inGrid][i].showMesh(inVal);
            if ((!inVal) && (!retVal))
                if (gridStateChanged)
                    zombieObjects[inGrid][i].ResetObject();

            if (canTick)
                if (doTick)
                    if (retVal)
                        zombieObjects[inGrid][i].Tick();
        }
        
        if (gridStateChanged)
        {
            for (int i = 0; i < gridObjects[inGrid].Count; i++)
            {
                if (gridObjects[inGrid][i] == null)
                {
                    gridObjects[inGrid].RemoveAt(i);
                    continue;
                }

                gridObjects[inGrid][i].showMesh(inVal);
            }
        }
        gridInitialised[inGrid] = true;
    }
    
    public void FixedUpdate()
    {
        // The player's x and z are cached on CObject for every object's distance checks. While
        // goodToGo is false the zombie list is reset instead, and the last cached position stays.
        if (CObject.goodToGo)
        {
            CObject.lastPlayerX = Motorcycle_Controller.playerCar._thisTransform.position.x;
            CObject.lastPlayerZ = Motorcycle_Controller.playerCar._thisTransform.position.z;
        }
        else
            CObject.resetZombieList();
        
        // canTick gates every Tick that enableGrid issues on this step.
        canTick = StateManager.carSelectAvailable;
       
        int xSize = GridCulling.xSize;
        int cameraGrid = 0;
        
        Camera cCamera = CamEffects.currentCamera;
        if (cCamera)
        {
            Vector3 pos = cCamera.transform.position;
            Vector3 forward = cCamera.transform.forward;
            float lookDistance = 64.0f;
            carGrid = GridCulling.getGridForPosition(CObject.lastPlayerX, CObject.lastPlayerZ);
            cameraGrid = GridCulling.getGridForPosition(pos + forward * -lookDistance);
            int infrontGrid = GridCulling.getGridForPosition(pos + (forward * lookDistance) * 2.0f);
            for (int i = 0 ; i < gridTimes.Count ; i++)
            {
                // Cells are compared by index, so being within 1 of carGrid covers the car's cell
                // and its row neighbours. The i ± xSize tests add the neighbours in the rows above
                // and below, giving a 3 by 3 block. The cell 64 units behind the camera is hidden
                // even inside that block. The cell 128 units ahead (twice lookDistance) is shown,
                // and the car's own cell is always shown.
                bool shouldShow = Mathf.Abs(i - carGrid) < 2;
                if (!shouldShow)
                    shouldShow = (i == infrontGrid);
                
                if (!shouldShow)
                    shouldShow = Mathf.Abs((i - xSize) - carGrid) < 2;
                
                if (!shouldShow)
                    shouldShow = Mathf.Abs((i + xSize) - carGrid) < 2;
                
                if (shouldShow && (i == cameraGrid))
                    shouldShow = false;
                if (i == carGrid)
                    shouldShow = true;
                
                // A shown cell's timer is refilled to 2.28 s. A hidden one counts down and
                // switches off only once it drops below 0, so a cell stays live about 2.28 s after
                // leaving the window (114 steps at a 0.02 s fixed step).
                bool wasEnabled = gridTimes[i] >= 0;
                bool nowEnabled = true;
                if (!shouldShow)
                {
                    gridTimes[i] -= Time.fixedDeltaTime;
                    if (gridTimes[i] < 0.0f)
                    {
                        gridTimes[i] = -1.0f;
                        nowEnabled = false;
                    }
                }
                else
                    gridTimes[i] = 2.28f;
                
                // debugEverything keeps every cell live, with its timer held at 8.
                if (debugEverything)
                {
                    gridTimes[i] = 8.0f;
                    nowEnabled = true;
                }
                
                // The state-change flag is true only on the step a cell switches on or off, or
                // after a registration or move set refreshVisibleGrids.
                enableGrid(i, nowEnabled, nowEnabled, (nowEnabled != wasEnabled) || refreshVisibleGrids);
            }
        }

        refreshVisibleGrids = false;
    }

    /// <summary>
    /// Takes the object out of both lists of its current cell. With newGrid -1 it becomes
    /// always-enabled and is registered into objects. Otherwise it is filed in newGrid's static or
    /// zombie list and a refresh is requested. Objects with cell -1 or a cell index at or beyond
    /// the grid's count are ignored.
    /// </summary>
    public static void moveObject(CObject inObject, int newGrid = -1)
    {
        if (inObject == null)
            return;
        
        if (inObject.myGridValue == -1)
            return;
        
        if (inObject.myGridValue >= gridObjects.Count)
            return;
        
        if (gridObjects[inObject.myGridValue] != null)
            gridObjects[inObject.myGridValue].Remove(inObject);
        
        if (zombieObjects[inObject.myGridValue].Contains(inObject))
            zombieObjects[inObject.myGridValue].Remove(inObject);

        if (newGrid == -1)
        {
            inObject.m_alwaysEnabled = true;
            registerObject(inObject);
        }
        else
        {
            inObject.myGridValue = newGrid;
            refreshVisibleGrids = true;

            if (!inObject.isZombie)
                gridObjects[newGrid].Add(inObject);
            else
                zombieObjects[newGrid].Add(inObject);
        }
    }

    /// <summary>
    /// Runs once. Each list gets GridCulling.size entries, and every timer starts at -1, so no cell
    /// is live until FixedUpdate shows it.
    /// </summary>
    private static void createGrids()
    {
        if (createdGrids)
            return;
        
        createdGrids = true;
        
        if (!GridCulling.initialised)
            GridCulling.initialise();
        
        for (int i = 0 ; i < GridCulling.size ; i++)
        {
            gridObjects.Add(new List<CObject>());
            zombieObjects.Add(new List<CObject>());
            gridTimes.Add(-1.0f);
            gridInitialised.Add(false);
        }
    }
    
    /// <summary>
    /// Duplicates are checked only against objects, so the check covers always-enabled
    /// registrations. Any other object takes the cell of its current x/z and keeps the first such
    /// cell as originalGridValue (-1 means none yet). It then copies the grid bounds and joins the
    /// cell's static or zombie list.
    /// </summary>
    public static void registerObject(CObject inObject)
    {
        if (!createdGrids)
            createGrids();
            
        if (objects.Contains(inObject))
        {
            Debug.Log("Duplicate object registration : " + inObject);
            return;
        }

        if (inObject.m_alwaysEnabled)
        {
            objects.Add(inObject);
            return;
        }

        int curGrid = GridCulling.getGridForPosition(inObject.transform.position.x, inObject.transform.position.z);
        inObject.myGridValue = curGrid;
        if (inObject.originalGridValue == -1)
            inObject.originalGridValue = curGrid;

        // quickly set all the bounds
        inObject.lowBoundX = GridCulling.lowBoundX;
        inObject.lowBoundY = GridCulling.lowBoundY;
        inObject.highBoundX = GridCulling.highBoundX;
        inObject.highBoundY = GridCulling.highBoundY;

        if (!inObject.isZombie)
        {
            gridObjects[curGrid].Add(inObject);
        }
        else
        {
            zombieObjects[curGrid].Add(inObject);
        }
        
        refreshVisibleGrids = true;
    }
}
