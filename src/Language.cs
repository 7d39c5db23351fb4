/*
 * Two interface languages: Korean is 0 and English is 1.
 */
using UnityEngine;

public enum Language
{
	KOR = 0,
	ENG = 1
}
