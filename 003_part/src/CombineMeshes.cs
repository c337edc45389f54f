/*
 * At start, merges every child MeshFilter's mesh into one new mesh on this object's MeshFilter.
 * Each child's local-to-world matrix is baked into the vertices, and the source objects are
 * deactivated. The child list includes this object's own MeshFilter, which the loop also
 * deactivates, so the object is reactivated at the end.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class CombineMeshes : MonoBehaviour
{
	void  Start (){

		MeshFilter[] meshFilters = (MeshFilter[])GetComponentsInChildren(typeof(MeshFilter));
		
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		
		for (int i = 0; i < meshFilters.Length; i++)
		{
			
		    combine[i].mesh = meshFilters[i].sharedMesh;
		    combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
		    meshFilters[i].gameObject.active = false;
			
		}

	    ((MeshFilter)transform.GetComponent(typeof(MeshFilter))).mesh = new Mesh();
		((MeshFilter)transform.GetComponent(typeof(MeshFilter))).mesh.CombineMeshes(combine);
	    
	    transform.gameObject.active = true;

	}

}
