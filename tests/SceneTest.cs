using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game keeps its state in statics: the tests run one at a time, each on a new scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.scene.Clear();
        Time.time = 0f;
        // Lists among these statics are emptied in place, other fields set to zero or null, and
        // the clock restarted, so no state carries from one test into the next.
        foreach (Type type in new[] { typeof(CObjectManager), typeof(CObject), typeof(Motorcycle_Controller), typeof(CamEffects), typeof(MissionManager) })
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.GetValue(null) is IList list)
                    list.Clear();
                else
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
    }

    // the bike at (50, 0, z) facing north, the camera 10 m behind it
    protected static void Ride(Motorcycle_Controller bike, Camera cam, float z, float camHeading = 0f)
    {
        bike.transform.position = new Vector3(50f, 0f, z);
        cam.transform.position = new Vector3(50f, 2f, z - 10f);
        cam.transform.eulerAngles = new Vector3(0f, camHeading, 0f);
        Host.Step();
    }
}
