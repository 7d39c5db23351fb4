using UnityEngine;
using System.Collections.Generic;
public class MonsterHP : MonoBehaviour { public void SetHPPercent(float p, string n) {} }
public class GameStageDataObject { public Dictionary<int, GameObject> dictionaryMonsterObjects = new Dictionary<int, GameObject>(); }
public class GameStageManager : MonoBehaviour {
 public static GameStageManager GetSharedInstance(){return null;}
 public void CheckCharacterPositionEvent(){} public void CheckSectorEvent(GameObject g){} public void ContinueGame(){}
 public int GetAddingBlackSoulInGame(){return 0;} public double GetDoublePlayingTime(){return 0;} public GameStageDataObject GetGameStageDataObject(){return null;}
 public System.DateTime GetGameStartTime(){return System.DateTime.Now;} public int GetIntegerPlayingTime(){return 0;} public float GetLastTimeScale(){return 1;}
 public void PauseGame(bool b){} public void SetAddingBlackSoulInGame(int i){} public void SetLastTimeScale(float f){} public void SetPauseState(bool b){} }
public class PlayerObject : MonoBehaviour { public GameObject closestMonster; public string GetCharacterName(){return "";} public string GetCurrentPlayerAnimationName(){return "";} public int GetHP(){return 0;} public int GetHPMax(){return 0;} public bool IsAvailable(){return true;} public bool IsDead(){return false;} public void SetComboAttackRatio(int i){} }
public class CharacterManager : MonoBehaviour {
 public static CharacterManager GetSharedInstance(){return null;}
 public void AttackEnd(bool b){} public void AttackSpecial(){} public void DashCharacter(Vector2 v){} public GameObject GetAngelFirstGameObject(){return null;} public GameObject GetAngelSecondGameObject(){return null;}
 public GameObject GetLastKilledMonsterBeforeBossScene(){return null;} public int GetLiveMonsterCounter(){return 0;} public GameObject GetPlayerGameObject(){return null;} public PlayerObject GetPlayerObject(){return null;}
 public float GetPlayerSkillCoolTimer(int t, string n){return 0;} public List<GameObject> GetUnvisibleMonsterList(){return null;} public void IdleAction(){} public void MoveCharacter(Vector2 v){}
 public void Skill1(){} public void Skill2(){} public void Skill3(){} public void SwapPlayers(){} public void UseHPPotion(){} }
public class Label : MonoBehaviour { public void SetTargetTransform(Transform t){} }
public class Evasion : MonoBehaviour { public void Initialize(){} }
public class Fireball : MonoBehaviour { public bool bActive; public float fFireballHitRange; public Transform motherTransform; public int nDamage; public Vector3 speed; }
