using UnityEngine;

[ExecuteInEditMode]
public class RoadCreator : MonoBehaviour
{
	
	public void UnwrapMesh(Mesh inMesh) {
#if UNITY_EDITOR
		UnityEditor.Unwrapping.GenerateSecondaryUVSet(inMesh);
#endif
	}
	
}
