/*
 * Renders one row of the hierarchy panel: SetNode writes an expand marker and the name into the
 * TextMesh, colours it by node type and places the row relative to its parent row.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugSceneHierarchyNode : MonoBehaviour {
	public static float DepthSpacing = 0.1f;
	public static float LineSpacing = 0.2f;
	static Dictionary<DebugSceneHierarchy.NodeType, Color> NodeColors = new Dictionary<DebugSceneHierarchy.NodeType, Color>() {
		{DebugSceneHierarchy.NodeType.Empty, new Color(171f / 255f, 252f / 255f, 1f, 1f)},
		{DebugSceneHierarchy.NodeType.Camera, new Color(1f, 222f / 255f, 36f/ 255f, 1f)},
		{DebugSceneHierarchy.NodeType.Script, new Color(36f / 255f, 1f, 74f / 255f, 1f)},
		{DebugSceneHierarchy.NodeType.Renderer, new Color(1f, 36f / 255f, 36f / 255f, 1f)},
		{DebugSceneHierarchy.NodeType.SelectedSafe, Color.white},
		{DebugSceneHierarchy.NodeType.SelectedHot, Color.red},
		{DebugSceneHierarchy.NodeType.Focused, new Color(1f, 1f, 0f, 1f)},
	};

	public DebugSceneHierarchy.NodeInfo node { get; protected set; }

	public void SetNode(DebugSceneHierarchy.NodeInfo node, float heightOffset) {
		this.node = node;
		name = this.node.name;
		var debugText = GetComponent<TextMesh>();
		var prefix = "- ";
		// Leaves get four spaces, collapsed nodes get "+ " and expanded nodes get "- ".
		if (this.node.children.Count == 0) {
			prefix = "    ";
		}
		else if (this.node.collapsed){
			prefix = "+ ";
		} 
		debugText.text = prefix + this.node.name;
		var color = NodeColors[this.node.type];
		if (!this.node.active && !this.node.selected) {
			// Inactive objects are drawn at a quarter of their alpha unless they are selected.
			color.a *= 0.25f;
		}
		debugText.color = color;

		transform.localScale = Vector3.one;
		// The position is local to the parent row, so the DepthSpacing indent adds up with nesting
		// depth and heightOffset stacks rows downward.
		transform.localPosition = new Vector3(DepthSpacing, heightOffset);
	}
}
