/*
 * Keeps its object alive across scene loads and holds a passedCheckpoint flag.
 */
using UnityEngine;

public class CheckPoint : MonoBehaviour {

	public bool passedCheckpoint;

	void Awake () 
	{
		DontDestroyOnLoad(transform.gameObject);
	}
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
