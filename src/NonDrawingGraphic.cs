/*
 * An invisible Graphic: it emits no vertices and ignores dirty calls, yet still counts for UI
 * raycasts.
 */
using UnityEngine;
using UnityEngine.UI;

public class NonDrawingGraphic : Graphic 
{

	public override void SetMaterialDirty() {}
	public override void SetVerticesDirty() {}
	
	protected override void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
}
