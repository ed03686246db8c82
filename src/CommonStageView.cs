/*
 * Draws the progress line between this stage's icon and the next stage's icon as procedural meshes
 * along a bezier curve, and places friend progress markers on the same curve. RefreshBezierCurve
 * turns the user's XP between the two stages' unlock levels into a fraction. It moves the curve's
 * end waypoints next to both icons, mirrored vertically on odd stage indices, and then samples the
 * curve into background, progress and outline strip meshes. The last stage has no next stage, so
 * its line renderers are hidden. Friend markers are kept in a list and destroyed when the view is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;


public class CommonStageView : StageView
{
	/// <summary>
	/// Markers placed by AddFriendsProgress. This view owns them and destroys them in
	/// ClearFriendsProgress.
	/// </summary>
	public List <GameObject> friendsProgress = new  List <GameObject>();

	/// <summary>
	/// Grows by 0.1 for each added marker and returns to 0 on clear.
	/// </summary>
	public float currentFriendProgressOffset;

	// vvv MUST be BEZIER STUFF
	public BezierCurveManager bezierCurve;
	public int numberOfLinePoints = 10;
	public Material bezierBackgroundMaterial;
	public Material bezierProgressMaterial;
	public Material bezierProgressMaterialOutline;
	public CanvasRenderer bezierRendererBackground;
	public CanvasRenderer bezierRendererProgress;
	public CanvasRenderer bezierRendererProgressOutline;
	public RectTransform bezierStartTransform;


	private ProceduralMesh backgroundMesh;
	private ProceduralMesh progressMesh;
	private ProceduralMesh progressMeshOutline;
	/// <summary>
	/// Base width unit of the strip; each quad multiplies it by a thickness factor.
	/// </summary>
	private float lineWidth = 15;


	private Color32 progressGreenDark = (Color32)new Color(0.2392157f, 0.8470588f, 0.2196078f, 1);
	private Color32 progressGreenLight = (Color32)new Color(0.5372549f, 0.9960784f, 0.5019608f, 1);



	public override void Start() {
		base.Start ();
		RefreshBezierCurve ();
	}

	public override void OnDisable() {
		ClearFriendsProgress();
		base.OnDisable ();
	}

	public override void UpdateProgressMarkers() {
		RefreshBezierCurve ();
		base.UpdateProgressMarkers ();
	}

	public override void OnClick() {
		base.OnClick ();
	}

	public override void AddFriendsProgress(GameObject friendProgress, int xp) {
		// The last stage has no following stage, so markers are only placed for the stages before
		// it.
		if (stageIndex < (stageController.stageViews.Count - 1)) {
			float maxWidthPercentage = 0;
			
			StageData currentStage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageKey);
			StageData nextStage = Singleton<BingoPop>.Instance.userController.stages.GetStageByKey(stageController.stageViews[stageIndex+1].stageKey);
			
			int currentXp = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(currentStage.unlockLevel);
			int nextXp = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(nextStage.unlockLevel);
			
			// Equal XP thresholds would divide by zero, so the marker goes to the end.
			if(nextXp == currentXp){
				maxWidthPercentage = 1;
			} else {
				maxWidthPercentage = (xp - currentXp)/(float)(nextXp - currentXp);
			}
			
			float curveProgressEndRatio = 0.85f;
			// Maps a 0–1 fraction into 0.075–0.925 (scaled by 0.85, plus 0.075), so markers at 0
			// or 1 do not sit on the icons. Example: 0.5 stays 0.5, and 1 becomes 0.925.
			maxWidthPercentage = maxWidthPercentage * curveProgressEndRatio + (1f - curveProgressEndRatio) * 0.5f;
			
			Vector3 friendProgressPosition = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f) * maxWidthPercentage);
			
			IncrementFriendProgressOffset();
			
			friendProgress.transform.SetParent(bezierCurve.transform, false);
			friendProgress.transform.localPosition = friendProgressPosition;
			

			friendsProgress.Add(friendProgress);
		}
	}

	public override void ClearFriendsProgress(){
		ResetFriendProgressOffset ();
		foreach(GameObject friendProgress in friendsProgress){
			Destroy(friendProgress);
		}
		friendsProgress.Clear ();
	}

	void IncrementFriendProgressOffset(){
		currentFriendProgressOffset += 0.1f;
	}
	void ResetFriendProgressOffset(){
		currentFriendProgressOffset = 0;
	}
	
	/// <summary>
	/// Rebuilds all three meshes from scratch on every call, both in Start and on each
	/// UpdateProgressMarkers.
	/// </summary>
	public void RefreshBezierCurve(){
		
		float maxWidthPercentage = 0;
		
		int userXp = Singleton<BingoPop>.Instance.userController.Inventory.Xp;
		
		if(stageIndex >= (stageController.stageViews.Count - 1)){
			bezierRendererBackground.gameObject.SetActive(false);
			bezierRendererProgress.gameObject.SetActive(false);
			bezierRendererProgressOutline.gameObject.SetActive(false);
			return;
		}
		
		StageData currentStage = stage;
		StageData nextStage = stageController.stageViews[stageIndex+1].stage;
		
		// startXpForCurrentLevel is the XP you need to *have* to be at that level. (also, it's the first level in a stage)
		int startXpForCurrentLevel = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(currentStage.unlockLevel);
		int nextLevelXp = Singleton<BingoPop>.Instance.userController.levelRequirements.XpForLevel(nextStage.unlockLevel);
		
		// When both stages unlock at the same XP the fraction is all or nothing, which avoids
		// dividing by zero. Otherwise, for example, stage XP 1000, next stage 2000 and user 1250
		// give 0.25. The fraction is not clamped; values of 1 or more are drawn as complete below.
		if(startXpForCurrentLevel == nextLevelXp && userXp < startXpForCurrentLevel){
			maxWidthPercentage = 0;
		} else if(startXpForCurrentLevel == nextLevelXp && userXp >= startXpForCurrentLevel) {
			maxWidthPercentage = 1;
		} else {
			maxWidthPercentage = (userXp - startXpForCurrentLevel)/(float)(nextLevelXp - startXpForCurrentLevel);
		}
		
		bezierRendererBackground.gameObject.SetActive(true);
		// Progress strips are hidden while the user has not passed the current stage's starting
		// XP.
		if(userXp <= startXpForCurrentLevel && userXp < nextLevelXp){
				bezierRendererProgress.gameObject.SetActive(false);
				bezierRendererProgressOutline.gameObject.SetActive(false);
				
		} else {
			bezierRendererProgress.gameObject.SetActive(true);
			bezierRendererProgressOutline.gameObject.SetActive(true);
		}

		// Assumes the next stage view is also a CommonStageView.
		CommonStageView nextStageView = (CommonStageView)stageController.stageViews[stageIndex + 1];
		
		BezierWaypoint bezierCurveStartPoint = bezierCurve.GetWaypoint(0);
		BezierWaypoint bezierCurveEndPoint = bezierCurve.GetWaypoint(1);
		
		RectTransform bezierCurveStartPointRectTransform = bezierCurveStartPoint.gameObject.GetRectTransform();
		RectTransform bezierCurveEndPointRectTransform = bezierCurveEndPoint.gameObject.GetRectTransform();
		
		Vector3 xPosition = bezierCurveStartPointRectTransform.position;
		Vector3 xPosition2 = bezierCurveEndPointRectTransform.position;
		RectTransform iconRectTransform = stageSprite.GetRectTransform();
		RectTransform nextIconRectTransform = nextStageView.stageSprite.GetRectTransform();
		
		// The start x works out to bezierStartTransform's x. The end x is the next view's start
		// anchor reflected through the next icon's x, so the line leaves and enters the icons on
		// facing sides.
		xPosition.x = iconRectTransform.position.x + (bezierStartTransform.position.x - iconRectTransform.position.x);
		xPosition2.x = nextIconRectTransform.position.x - (nextStageView.bezierStartTransform.position.x - nextIconRectTransform.position.x);
		
		// Even stages keep the authored offsets. Odd stages reflect them vertically through the
		// icons and also reflect the start's right handle and the end's left handle, so the curve
		// bends the other way. The handles are read from their original positions, so repeated
		// refreshes do not flip them back and forth.
		if(stageIndex % 2 == 0){
			xPosition.y = iconRectTransform.position.y + (bezierStartTransform.position.y - iconRectTransform.position.y);
			xPosition2.y = nextIconRectTransform.position.y - (nextStageView.bezierStartTransform.position.y - nextIconRectTransform.position.y);
			
			
		} else {
			xPosition.y = iconRectTransform.position.y - (bezierStartTransform.position.y - iconRectTransform.position.y);
			xPosition2.y = nextIconRectTransform.position.y + (nextStageView.bezierStartTransform.position.y - nextIconRectTransform.position.y);
			
			Vector3 lastPointOriginal = bezierCurveStartPoint.rightPointOriginal.transform.position;
			lastPointOriginal.y = bezierCurveStartPoint.transform.position.y - (lastPointOriginal.y - bezierCurveStartPoint.transform.position.y);
			bezierCurveStartPoint.RightPoint.transform.position = lastPointOriginal;
			
			
			Vector3 nextFirstPointOriginal = bezierCurveEndPoint.leftPointOriginal.transform.position;
			nextFirstPointOriginal.y = bezierCurveEndPoint.transform.position.y - (nextFirstPointOriginal.y - bezierCurveEndPoint.transform.position.y);
			bezierCurveEndPoint.LeftPoint.transform.position = nextFirstPointOriginal;
		}
		
		bezierCurveStartPointRectTransform.position = xPosition;
		bezierCurveEndPointRectTransform.position = xPosition2;

		int numPoints = numberOfLinePoints;
		
		backgroundMesh = new ProceduralMesh(numPoints, false);
		progressMesh = new ProceduralMesh(numPoints, true);
		progressMeshOutline = new ProceduralMesh(numPoints, false);
		
		UnityEngine.Vector3 position1 = UnityEngine.Vector3.zero;
		UnityEngine.Vector3 animatedPosition1 = UnityEngine.Vector3.zero;
		
		// Samples numberOfLinePoints evenly spaced curve times. Each pass builds the quad from the
		// previous sample to this one, so index 0 only seeds the start position. The spacing
		// divides by numberOfLinePoints - 1, so at least two points are needed.
		for(int i = 0; i < numberOfLinePoints; i ++) {
			UnityEngine.Vector3 position2 = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f) * ((float)i / (numberOfLinePoints - 1)));
			
			
			// The background is drawn only while the progress is incomplete
			if(maxWidthPercentage < 1) {
				this.BuildQuadForMesh(i, backgroundMesh, position1, position2, 0.6f);
			}
			
			UnityEngine.Vector3 animatedPosition2 = UnityEngine.Vector3.zero;
			
			// A full fraction copies every sample. Zero leaves every progress point at the origin.
			// Otherwise, samples below the fraction are copied.
			if(maxWidthPercentage >= 1) {
				animatedPosition2 = position2;
			} else if(maxWidthPercentage > 0) {
				float iPercent = (float)i / (numberOfLinePoints - 1);
				if(maxWidthPercentage > iPercent){
					animatedPosition2 = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f) * ((float)i / (numberOfLinePoints - 1)));
				} else {
					// The first sample past the fraction ends the progress exactly at the fraction
					// and cuts numPoints to i + 1, so no more progress quads follow. Example: with
					// 10 points and 0.5, samples 0–4 (up to 0.444) are copied, sample 5 is placed
					// at 0.5, and quads stop after index 5.
					if(numPoints > i){
						numPoints = i + 1;
						animatedPosition2 = bezierCurve.GetPositionAtTime((bezierCurve.SecondsForFullLoop - 0.01f) * maxWidthPercentage);
					}
				}
			}
			

			if(numPoints > i){
				this.BuildQuadForMesh(i, progressMesh, animatedPosition1, animatedPosition2, 0.35f);
				this.BuildQuadForMesh(i, progressMeshOutline, animatedPosition1, animatedPosition2, 0.6f);
			}
			
			position1 = position2;
			animatedPosition1 = animatedPosition2;
		}
		
		this.AddMeshColours(progressGreenLight, progressGreenDark, progressMesh);
		
		bezierRendererBackground.SetMaterial(bezierBackgroundMaterial, null);
		bezierRendererBackground.SetMesh(backgroundMesh.BuildMesh());
		
		bezierRendererProgress.SetMaterial(bezierProgressMaterial, null);
		bezierRendererProgress.SetMesh(progressMesh.BuildMesh());
		
		bezierRendererProgressOutline.SetMaterial(bezierProgressMaterialOutline, null);
		bezierRendererProgressOutline.SetMesh(progressMeshOutline.BuildMesh());
	}
	
	/// <summary>
	/// Adds one quad from position1 to position2, offset on both sides perpendicular to the segment
	/// in the xy plane. After the first quad, the start edge reuses the two vertices stored just
	/// before this quad's slot, so consecutive quads are joined. Index 0 adds nothing.
	/// </summary>
	private  void BuildQuadForMesh(int index, ProceduralMesh procMesh, Vector3 position1, Vector3 position2, float thickness = 0.6f) {
		
		if(index == 0)
			return;
		
		
		int pointIndex = procMesh.quadIndex * 4;
		{
			Vector3 v1;
			Vector3 v2;
			
			// widthOffset has length lineWidth × thickness, and swapping x and y with one sign
			// flipped turns it 90 degrees. Example: thickness 0.6 gives 9 units on each side, 18
			// wide in total.
			Vector3 widthOffset = (position2 - position1).normalized * (lineWidth * thickness);
			Vector3 xyFlip = new Vector3(widthOffset.y, -widthOffset.x, 0);
			
			if(index == 1) {
				v1 = position1 + xyFlip;
				v2 = position1 - xyFlip;
			} else {
				v1 = procMesh.verts[pointIndex - 1];
				v2 = procMesh.verts[pointIndex - 2];
			}
			
			Vector3 v3 = position2 - xyFlip;
			Vector3 v4 = position2 + xyFlip;
			
			procMesh.AddQuad(v1, v2, v3, v4);
		}

	}
	
	
	
	/// <summary>
	/// Colours the vertices four at a time: the first and fourth vertex of each quad get the bottom
	/// colour, the second and third the top colour. This gives a gradient across the strip's width.
	/// The vertex count is taken to be a multiple of four.
	/// </summary>
	private void AddMeshColours(UnityEngine.Color32 topColor, UnityEngine.Color32 bottomColor, ProceduralMesh procMesh) {
		UnityEngine.Color32[] colors = new UnityEngine.Color32[procMesh.verts.Length];
		
		for(int i = 0; i < procMesh.verts.Length; i+=4) {
			colors[i] = bottomColor;
			colors[i + 1] = topColor;
			colors[i + 2] = topColor;
			colors[i + 3] = bottomColor;
		}
		
		procMesh.colours = colors;
	}

	

}
