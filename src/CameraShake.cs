using UnityEngine;

public class CameraShake : MonoBehaviour
{
	public Transform 	camTransform;
	
	// How long the object should shake for.
	public float shake;
	
	// Amplitude of the shake. A larger value shakes the camera harder.
	public float shakeAmount = 0.7f;
	
	Vector3 originalPos;
	public float decreaseFactor = 1.0f;

	void Awake()
	{
		if (camTransform == null)
		{
			camTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
		}
	}

	void OnEnable()
	{
		// The rest position is captured on enable; moving the camera while shaking is undone when
		// the shake ends.
		originalPos = camTransform.localPosition;
	}

	
	void Update()
	{
		if (shake > 0)
		{
			camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;
			
			// shake counts down in seconds scaled by decreaseFactor; at 1.0, shake 0.25 lasts 0.25
			// s.
			shake -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			shake = 0f;
			camTransform.localPosition = originalPos;
		}
	}
}
