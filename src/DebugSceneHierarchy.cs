/*
 * Draws a live, clickable tree of the scene's root GameObjects and all their descendants. Each
 * refresh, TraverseScene builds a fresh NodeInfo tree and carries over the collapsed and selection
 * state by instance id from the previous pass. ToObject then instantiates one row per expanded
 * node under nodeAnchor and returns the total height. That height sizes the background, the
 * colliders and the scroll limit. Holding the mouse selects the nearest row, and on release the
 * hold time decides whether to collapse or expand it (under 0.5 s), toggle its active flag (under
 * 3 s), or focus it, which hides rows outside the focused subtree.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DebugSceneHierarchy : MonoBehaviour {

	/// <summary>
	/// The first four values describe what an object holds, and the last three replace that value
	/// while the node is selected, depending on how long it has been held.
	/// </summary>
	public enum NodeType {
		Empty,
		Camera,
		Script,
		Renderer,
		SelectedSafe,
		SelectedHot,
		Focused,
	};

	public class NodeInfo {
		/// <summary>
		/// Both intervals are seconds measured from selectedTime on Time.timeSinceLevelLoad.
		/// </summary>
		public static float SelectionSaftyInterval = 0.5f;
		public static float FocusInterval = 3f;

		// parameters
		public string name;
		NodeType _type = NodeType.Empty;
		public NodeType type {
			get {
				if (selected) {
					// Example: a node selected at 10.0 reads SelectedSafe at 10.3, SelectedHot at
					// 11.0 and Focused at 13.2.
					float deltaTime = Time.timeSinceLevelLoad - selectedTime;
					if (deltaTime < SelectionSaftyInterval) {
						return NodeType.SelectedSafe;
					}
					else if (deltaTime < FocusInterval) {
						return NodeType.SelectedHot;
					}
					return NodeType.Focused;
				}
				return _type;
			}
			set { _type = value; }
		}
		public bool	active = false;
		bool _selected = false;
		public bool selected {
			get { return _selected; }
			set {
				// The time is recorded only when selected goes from false to true, so setting it
				// again each frame while held does not restart the clock.
				if (!_selected && value) {
					selectedTime = Time.timeSinceLevelLoad;
				}
				_selected = value;
			}
		}
		public float selectedTime = 0;
		public bool	focused = false;
		public bool collapsed = true;

		// links
		GameObject _node = null;
		public  GameObject node {
			get { return _node; }
			set {
				_node = value;
				// The value is dereferenced, so it must not be null. Assigning it also fills in
				// instanceId, type and active.
				instanceId = _node.GetInstanceID();
				UpdateNodeState();
			}
		}
		public int				instanceId;
		public int				depth = 0;
		public int				childIndex = 0;
		public NodeInfo			parent = null;
		public List<NodeInfo>	children = new List<NodeInfo>();

		// string representation
		public string ToString(string depth = "") {
			string result = depth + name;
			depth += "    ";
			foreach(var child in children) {
				result += "\n" + child.ToString(depth);
			}
			return result;
		}

		// convert to game object representation
		public float ToObject(Transform parent, GameObject template, NodeInfo focusedNode, float heightOffset = 0) {
			float dp = 0;
			var debugGameObject = GameObject.Instantiate(template) as GameObject;
			debugGameObject.transform.parent = parent;

			var debugNode = debugGameObject.GetComponent<DebugSceneHierarchyNode>();
			debugNode.SetNode(this, heightOffset);
			debugGameObject.SetActive(true);

			// A row takes height when there is no focus, when it is the root, or when it lies
			// inside the focused subtree. Any other row is made invisible, takes no space, and
			// still lays out its children.
			if (focusedNode == null || this.parent == null || IsFocused(focusedNode)) {
				dp -= DebugSceneHierarchyNode.LineSpacing;
			}
			else {
				debugGameObject.GetComponent<Renderer>().enabled = false;
			}
			
			// Nodes start collapsed, and no rows are instantiated under a collapsed node.
			if (!collapsed) {
				foreach(var child in children) {
					dp = child.ToObject(debugGameObject.transform, template, focusedNode, dp);
				}
			}
			return heightOffset + dp;
		}

		void UpdateNodeState() {
			// Type precedence is Renderer, then Camera, then any MonoBehaviour, else Empty.
			if (node.GetComponent<Renderer>() != null) {
				type = NodeType.Renderer;
			}
			else if (node.GetComponents<Camera>().Length > 0) {
				type = NodeType.Camera;
			}
			else if (node.GetComponents<MonoBehaviour>().Length > 0) {
				type = NodeType.Script;
			}
			else {
				type = NodeType.Empty;
			}

			active = node.activeInHierarchy;
		}

		// callbacks
		public void CopyInfo(NodeInfo lastInfo) {
			collapsed = lastInfo.collapsed;
			selected = lastInfo.selected;
			// selectedTime is copied after selected, because the selected setter stamps the
			// current time on this fresh node and that stamp must be replaced by the original.
			selectedTime = lastInfo.selectedTime;
		}

		public void ToggleCollapsed() {
			collapsed = !collapsed;
		}

		public void ToggleActive() {
			if (node != null) {
				// This uses the active flag captured at traversal, which may be up to one refresh
				// old.
				node.SetActive(!active);
			}
		}

		bool IsFocused(NodeInfo focusedNode) {
			// The walk starts at this node, so the result is true for the focused node itself and
			// for all of its descendants.
			NodeInfo currentNode = this;
			do {
				if (currentNode.instanceId == focusedNode.instanceId) {
					return true;
				}
				currentNode = currentNode.parent;
			} while (currentNode != null);
			return false;
		}
	}


	public GameObject	entryTemplate;
	public GameObject	nodeAnchor;

	public float		updateInterval = 0.5f;

	public BoxCollider2D	touchScrollCollider;
	public ScrollPanel		scrollPanel;
	public GameObject		panelBackground;

	/// <summary>
	/// nodeInfoById maps instance ids to the current pass's nodes, and oldNodeInfo holds the
	/// previous pass only while TraverseScene runs.
	/// </summary>
	Dictionary<int, NodeInfo> nodeInfoById = new Dictionary<int, NodeInfo>();
	Dictionary<int, NodeInfo> oldNodeInfo;

	/// <summary>
	/// This mirrors the root node's collapsed flag, and while it is true the timed refresh is
	/// skipped and the panel narrows.
	/// </summary>
	bool rootCollapsed = false;
	NodeInfo selectedNode = null;
	NodeInfo focusedNode = null;

	public static float PanelWidthCollapsed = 0.7f;
	public static float PanelWidth = 4.5f;

	float panelWidth {
		get {
			if (rootCollapsed) {
				return PanelWidthCollapsed;
			}
			return PanelWidth;
		}
	}
	float panelHeight = 0;

	bool hasFocus = false;

	/// <summary>
	/// The margin is in inches, and it is multiplied by LayoutManager.dpi to get pixels.
	/// </summary>
	float mouseLeaveOffset = 0.5f;

	// ======================================================================

	void Awake() {
		// The template stays inactive, and ToObject activates each copy.
		entryTemplate.SetActive(false);
		scrollPanel.kv.AddValueObserver<Vector2>(ScrollPanel.KV.ScrollPosition, ScrollPositionChanged);
	}
	
	IEnumerator Start() {
		while (true) {
			if (!rootCollapsed) {
				UpdateDebugInfo();
			}
			yield return new WaitForSeconds(updateInterval);
		}
	}

	// ======================================================================

	void UpdateDebugInfo() {
		var root = TraverseScene();
		foreach(Transform child in nodeAnchor.transform) {
			// Reparenting before Destroy detaches the rows at once, because Destroy only takes
			// effect later in the frame. Without it, old rows would still be found under
			// nodeAnchor.
			child.parent = transform;
			Destroy(child.gameObject);
		}
		panelHeight = root.ToObject(nodeAnchor.transform, entryTemplate, focusedNode);

		// panelHeight is zero or negative. Example: a panelHeight of -6 with a 10-unit screen at
		// scale 1 gives max(6 - 5, 0) = 1.
		scrollPanel.maxScrollY = Mathf.Max(-panelHeight - LayoutManager.screenHeightInUnits / (2 * transform.localScale.x), 0);
		if (!scrollPanel.scrollLock) {
			if (scrollPanel.scrollPosition.y > scrollPanel.maxScrollY) {
				scrollPanel.SetScroll(0, scrollPanel.maxScrollY);
			}
		}
		// Negating the height gives a positive scale, and the centre at panelHeight / 2 places the
		// background below the anchor.
		panelBackground.transform.localScale = new Vector3(panelWidth, -panelHeight, 1);
		panelBackground.transform.localPosition = new Vector3(
			panelWidth / 2, 
			panelHeight / 2,
			0.1f
		);

		UpdateCollider();
	}

	void UpdateCollider() {
		var boxCollider = GetComponent<BoxCollider2D>();
		// The collider height is the smaller of the screen height and the content that remains
		// below the current scroll position.
		touchScrollCollider.size = new Vector2(panelWidth, Mathf.Min(LayoutManager.screenHeightInUnits / (transform.localScale.x), -panelHeight - scrollPanel.scrollPosition.y));
		boxCollider.size = touchScrollCollider.size;
		touchScrollCollider.offset = new Vector2(panelWidth / 2, -boxCollider.size.y / 2);
		boxCollider.offset = touchScrollCollider.offset;
	}

	NodeInfo TraverseScene() {
		oldNodeInfo = nodeInfoById;
		nodeInfoById = new Dictionary<int, NodeInfo>();
		int id = GetInstanceID();
		NodeInfo lastInfo;

		NodeInfo rootNode;
		// The root uses this component's instance id so that its collapsed state also survives
		// rebuilds.
		rootNode = new NodeInfo(){name = "Root", depth = 0, childIndex = 0, instanceId = id};
		if (oldNodeInfo.TryGetValue(id, out lastInfo)) {
			rootNode.CopyInfo(lastInfo);
		}
		nodeInfoById[id] = rootNode;

		rootCollapsed = rootNode.collapsed;

		var roots = GetAllObjectsInScene(true);
		int depth = 1;
		int childIndex = 0;
		foreach(var root in roots) {
			if (root != gameObject) {							// do not traverse overself
				var rootChild = new NodeInfo(){node = root, name = root.name, depth = depth, childIndex = childIndex++, parent = rootNode};
				id = root.GetInstanceID();
				if (oldNodeInfo.TryGetValue(id, out lastInfo)) {
					rootChild.CopyInfo(lastInfo);
				}
				nodeInfoById[id] = rootChild;
				rootNode.children.Add(rootChild);
				TraverseNode(ref rootChild);
			}
		}
		// The previous pass is released once all of its state has been copied.
		oldNodeInfo = null;
		return rootNode;
	}

	void TraverseNode(ref NodeInfo node) {
		int depth = node.depth + 1;
		int childIndex = 0;
		foreach(Transform transform in node.node.transform) {
			var childNode = transform.gameObject;
			var childInfo = new NodeInfo(){node = childNode, name = childNode.name, depth = depth, childIndex = childIndex++, parent = node};
			int id = childNode.GetInstanceID();
			NodeInfo lastInfo;
			if (oldNodeInfo.TryGetValue(id, out lastInfo)) {
				childInfo.CopyInfo(lastInfo);
			}
			nodeInfoById[id] = childInfo;
			node.children.Add(childInfo);
			TraverseNode(ref childInfo);
		}
	}

	void Update() {
		if (hasFocus) {
			var lastSelectedNode = selectedNode;
			SelectNode();
			if (lastSelectedNode != null) {
				if (selectedNode == null || lastSelectedNode.instanceId != selectedNode.instanceId) {
					// The old reference may belong to an earlier pass, so the current node with
					// the same id is looked up and deselected.
					if (nodeInfoById.TryGetValue(lastSelectedNode.instanceId, out lastSelectedNode)) {
						lastSelectedNode.selected = false;
					}
				}
			}
			UpdateDebugInfo();
		}
	}

	void SelectNode() {
		// The collider bounds are converted to a screen rectangle. A pointer more than the margin
		// outside it clears the selection, and a pointer inside picks the visible row nearest to
		// it vertically.
		var boxCollider = GetComponent<BoxCollider2D>();
		var bounds = new Rect();
		var pos = Camera.main.WorldToScreenPoint(boxCollider.bounds.min);
		bounds.x = pos.x;
		bounds.y = pos.y;
		pos = Camera.main.WorldToScreenPoint(boxCollider.bounds.max);
		bounds.width = pos.x - bounds.x;
		bounds.height = pos.y - bounds.y;
		if (Input.mousePosition.x < bounds.x - mouseLeaveOffset * LayoutManager.dpi
			|| Input.mousePosition.x > bounds.x + bounds.width + mouseLeaveOffset * LayoutManager.dpi 
			|| Input.mousePosition.y < bounds.y - mouseLeaveOffset * LayoutManager.dpi
			|| Input.mousePosition.y > bounds.y + bounds.height + mouseLeaveOffset * LayoutManager.dpi) {
			selectedNode = null;
		}
		else {
			DebugSceneHierarchyNode selected = null;
			float lastDistance = 0;
			foreach(var node in nodeAnchor.GetComponentsInChildren<DebugSceneHierarchyNode>()) {
				if (!node.GetComponent<Renderer>().enabled) {
					continue;
				}
				// A row's vertical centre lies half a LineSpacing below its origin, and the
				// horizontal distance is ignored.
				var screenPoint = Camera.main.WorldToScreenPoint(node.gameObject.transform.position + new Vector3(0, -DebugSceneHierarchyNode.LineSpacing / 2, 0));
				var dif = new Vector2(Input.mousePosition.x - screenPoint.x, Input.mousePosition.y - screenPoint.y);
				if (selected == null || Mathf.Abs(dif.y) < lastDistance) {
					selected = node;
					lastDistance = Mathf.Abs(dif.y);
				}
			}
			selectedNode = selected.node;
			selectedNode.selected = true;
		}
	}

	void OnMouseDown() {
		// Unload unused Assets
		Resources.UnloadUnusedAssets();

		hasFocus = true;
		SelectNode();
		UpdateDebugInfo();
	}

	void OnMouseUp() {
		hasFocus = false;
		if (selectedNode != null) {
			if (nodeInfoById.TryGetValue(selectedNode.instanceId, out selectedNode)) {
				// The type reflects how long the row was held, which chooses one of the three
				// actions.
				if (selectedNode.type == NodeType.SelectedSafe) {
					selectedNode.ToggleCollapsed();
				}
				else if (selectedNode.type == NodeType.SelectedHot) {
					selectedNode.ToggleActive();
				}
				else if (selectedNode.type == NodeType.Focused) {
					focusedNode = selectedNode;
				}
				selectedNode.selected = false;
			}
			selectedNode = null;
			UpdateDebugInfo();
		}
	}

	// ======================================================================

	public void ScrollPositionChanged(object sender, object key, Vector2 position, Vector2 lastPosition) {
		UpdateCollider();
	}

	/// <summary>
	/// FindObjectsOfTypeAll can return inactive objects as well, so the hideFlags test filters out
	/// only objects whose flags equal exactly NotEditable or HideAndDontSave.
	/// </summary>
	public static List<GameObject> GetAllObjectsInScene(bool bOnlyRoot) {
		GameObject[] objectsInScene = Resources.FindObjectsOfTypeAll(typeof(GameObject)) as GameObject[];
		
		List<GameObject> allObjectsInScene = new List<GameObject>();
		
		foreach (GameObject go in objectsInScene) {
			if (bOnlyRoot && go.transform.parent != null) {
				continue;
			}
			if (go.hideFlags == HideFlags.NotEditable || go.hideFlags == HideFlags.HideAndDontSave) {
				continue;
			}			
			allObjectsInScene.Add(go);
		}

		return allObjectsInScene;
	}
}
