/*
 * Checks grid culling as the bike moves: objects in cells near the bike are enabled, cells the
 * bike has left stay live for a while before switching off, and a moving zombie car is filed into
 * the cell it enters. The bike is moved by setting its transform, the scene advances with
 * Host.Step, and the results are read from CObjectManager's statics.
 */
using UnityEngine;
using Xunit;

public class GridCullingTests : SceneTest
{
    [Fact]
    public void CellsAroundTheBikeAreLiveAndCellsLeftBehindGoOffAfterTheirTime()
    {
        Camera cam = Host.CreateCamera(Vector3.zero, 0f);
        Host.CreateManagers();
        Motorcycle_Controller bike = Host.CreateBike(Vector3.zero, 0f);
        GameObject farHouse = Host.Create("far house", new Vector3(360f, 0f, 360f));
        CObject far = farHouse.AddComponent<CObject>();
        Renderer farWalls = Host.Create("walls", farHouse.transform.position, 0f, farHouse.transform).AddComponent<Renderer>();
        CObject near = Host.Create("near house", new Vector3(150f, 0f, 50f)).AddComponent<CObject>();
        CVehicle car = Host.CreateCar("car", new Vector3(50f, 0f, 130f), 0f);
        Host.StartAll();

        // Beside the far house at (360, 0, 360), only its surroundings are live; the near house at
        // (150, 0, 50) is not.
        bike.transform.position = new Vector3(360f, 0f, 350f);
        cam.transform.position = new Vector3(360f, 2f, 340f);
        Host.Step();
        Assert.True(far.currentlyEnabled);
        Assert.False(near.currentlyEnabled);

        Ride(bike, cam, 50f);
        Host.Step(110);
        Assert.True(far.currentlyEnabled && farWalls.enabled);
        Assert.True(near.currentlyEnabled);
        Assert.Equal(12, CObjectManager.numActiveGrids);

        // Ten more steps, 120 since leaving, pass the time after which left-behind cells switch
        // off, so the count drops from 12 to 8.
        Host.Step(10);
        Assert.False(far.currentlyEnabled || farWalls.enabled);
        string[] rows = CObjectManager.getDebugString.Split('\n');
        Assert.Equal(".  .  .  .  .  .  .  .  ", rows[0]);
        Assert.Equal(".  .  .  2 2 2 .  .  ", rows[3]);
        Assert.Equal(".  .  .  2 .  2 .  .  ", rows[4]);
        Assert.Equal(8, CObjectManager.numActiveGrids);

        // a zombie that drives into the next cell is filed there
        Assert.True(car.currentlyEnabled);
        car.transform.position = new Vector3(110f, 0f, 130f);
        Host.Step();
        Assert.Equal(45, car.myGridValue);
        Assert.Contains(car, CObjectManager.zombieObjects[45]);
        Assert.DoesNotContain(car, CObjectManager.zombieObjects[44]);
    }
}
