/*
 * Spins _progressObject about its z axis at 150 degrees per second.
 */
using UnityEngine;

public class ProgressBarManager : MonoBehaviour 
{
	public GameObject _progressObject;


	void Start()
	{
	
	}

	void Update()
	{
		_progressObject.transform.Rotate(Vector3.forward * Time.deltaTime * 150f);
	}
}
