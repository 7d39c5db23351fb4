/*
 * Adjusts a UI camera and root object when the screen is taller than the 960×640 reference layout.
 */
using UnityEngine;

public class LandscapeUIUtility {

	public static float _originScreenWidth=960f;
	public static float _originScreenHeight=640f;
	public static float _defaultRatio = LandscapeUIUtility._originScreenHeight/LandscapeUIUtility._originScreenWidth;
	
	public static float _screenWidth=Screen.width;
	public static float _screenHeight=Screen.height;
	public static float _screenRatio=LandscapeUIUtility._screenHeight/LandscapeUIUtility._screenWidth;
	
	public static void SetUICameraSize(Camera uiCamera, GameObject resizeObject){

		// Example: a height of 1080 gives 1.6875, so x is squeezed to 0.9 and the orthographic
		// size becomes 1.1; a height of 640 or less changes nothing.
		double nRatio = LandscapeUIUtility._screenHeight/LandscapeUIUtility._originScreenHeight;
		
		if(nRatio > 1d) {
			resizeObject.transform.localScale = new Vector3(0.9f, 1f, 1f);
			uiCamera.orthographicSize = 1.1f;
		}
	}
	
}
