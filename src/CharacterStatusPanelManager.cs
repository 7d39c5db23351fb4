using UnityEngine;
public class CharacterStatusPanelManager : MonoBehaviour { public void Open() {} }
