/*
 * Declares an empty MonoBehaviour; attaching it to an object does nothing.
 */
using UnityEngine;

public class InAppManager : MonoBehaviour {
	
}
