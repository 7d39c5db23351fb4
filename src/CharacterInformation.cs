using UnityEngine;

/// <summary>
/// Which hero a character object is, read by UIEffect to pick the hero's skills.
/// </summary>
public class CharacterInformation : MonoBehaviour
{
	public CharacterType _type;
}
