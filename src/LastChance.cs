/*
 * Draws a mesh inside a UI canvas by copying the shared mesh and materials of its MeshFilter and
 * MeshRenderer into the CanvasRenderer on every LateUpdate, in edit mode as well. It expects a
 * MeshFilter and a MeshRenderer on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasRenderer))]
[ExecuteInEditMode()]
public class LastChance : MonoBehaviour
{
	void LateUpdate()
	{
		var meshFilter = GetComponent<MeshFilter>();
		var meshRenderer = GetComponent<MeshRenderer>();
		var canvasRenderer = GetComponent<CanvasRenderer>();

		var mesh = meshFilter.sharedMesh;
		canvasRenderer.SetMesh(mesh);

		var materials = meshRenderer.sharedMaterials;
		// The material count is only resized when it differs, and then each slot is refilled by
		// index.
		if (canvasRenderer.materialCount != materials.Length)
		{
			canvasRenderer.materialCount = materials.Length;
		}

		for (var i = 0; i < materials.Length; ++i)
		{
			canvasRenderer.SetMaterial(materials[i], i);
		}
	}

	void OnDisable()
	{
		var canvasRenderer = GetComponent<CanvasRenderer>();
		// Clearing the mesh stops the canvas from drawing the last copied geometry.
		canvasRenderer.SetMesh(null);
	}
}
