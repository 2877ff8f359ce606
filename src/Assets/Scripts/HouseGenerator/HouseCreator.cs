using UnityEngine;

[ExecuteInEditMode]
public class HouseCreator : MonoBehaviour
{
	
	public void UnwrapMesh(Mesh inMesh) {
#if UNITY_EDITOR
		UnityEditor.Unwrapping.GenerateSecondaryUVSet(inMesh);
#endif
	}
	
}
