using UnityEngine;


public class SplashScreenDrawer : MonoBehaviour
{
	public Texture2D splashScreenTexture;

	void OnGUI()
	{
		// Figure out which way we're banging against the side of:
		var xScale = (float)Screen.width/splashScreenTexture.width;
		var yScale = (float)Screen.height/splashScreenTexture.height;
		
		// Use the bigger of the two development scales to make sure we're out beyond the size of the screen
		var generalScale = Mathf.Max (xScale, yScale);
		// But *only* use that larger scale - never precisely measure up to the aspect ratio of the screen because
		// sometimes that would just be silly.  We want more fun than accuracy!
		var stupidlySpecificScale = new Vector2 (splashScreenTexture.width, splashScreenTexture.height) * generalScale;
		
		// Move the top left corner left and up so that the image is centered
		var halfTheHoopla = -(stupidlySpecificScale - new Vector2(Screen.width, Screen.height))/2;
		GUI.DrawTexture(new Rect(halfTheHoopla.x, halfTheHoopla.y, stupidlySpecificScale.x, stupidlySpecificScale.y), splashScreenTexture);
	}
}
