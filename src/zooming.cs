/*
 * Zooms the main camera with the scroll wheel by changing its orthographic size, clamped between
 * minFov and maxFov; scrolling up shrinks the size and zooms in.
 */
using UnityEngine;

public class zooming : MonoBehaviour {

	public float minFov = 4;
	public float maxFov = 40;
	public float sensitivity = 1;

	void Update () {

		float fov = Camera.main.orthographicSize;

		fov -= Input.GetAxis ("Mouse ScrollWheel") * sensitivity;

		fov = Mathf.Clamp(fov, minFov, maxFov);

		Camera.main.orthographicSize = fov;

		RoundToNearestPixel (16, Camera.main);

	}

	public static float RoundToNearestPixel(float unityUnits, Camera viewingCamera)
	{
		// Pixels per unit is Screen.height / (2 × size): at 1080 px and size 5 that is 108, so 16
		// units is 1728 px and converts back to 16.
		float valueInPixels = (Screen.height / (viewingCamera.orthographicSize * 2)) * unityUnits; // (Screen.height / (viewingCamera.orthographicSize * 2) ) is  "pixel to unit ratio"... 
		valueInPixels = Mathf.Round(valueInPixels); //round
		float adjustedUnityUnits = valueInPixels / (Screen.height / (viewingCamera.orthographicSize * 2)); //convert back to Unity units
		return adjustedUnityUnits;
	}
}
