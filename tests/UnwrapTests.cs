/*
 * Checks UnwrapMesh on both tools: each vertex gets second UVs from the two coordinates that lie
 * across its normal's axis.
 */
using UnityEngine;
using Xunit;

public class UnwrapTests : SceneTest
{
    [Theory]
    [InlineData("HouseCreator")]
    [InlineData("RoadCreator")]
    public void UnwrapMeshGivesEachVertexTheCoordinatesAcrossItsFacesAxis(string tool)
    {
        GameObject go = Host.Create(tool, Vector3.zero);
        if (tool == "HouseCreator")
            go.AddComponent<HouseCreator>();
        else
            go.AddComponent<RoadCreator>();
        Vector3 corner = new Vector3(1f, 2f, 3f);
        Mesh box = new Mesh
        {
            vertices = new[] { corner, corner, corner },
            normals = new[] { new Vector3(1f, 0f, 0f), new Vector3(0f, -1f, 0f), new Vector3(0f, 0f, 1f) },
        };
        go.SendMessage("UnwrapMesh", box);

        // For corner (1, 2, 3): normal +x takes (z, y) = (3, 2), −y takes (x, z) = (1, 3), and +z
        // takes (x, y) = (1, 2).
        Assert.Equal(new[] { new Vector2(3f, 2f), new Vector2(1f, 3f), new Vector2(1f, 2f) }, box.uv2);
    }
}
