using UnityEngine;

/// <summary>
/// The numeric values are fixed because other code may store characters as ints, like
/// EnemyPlayerStatus.characterType.
/// </summary>
public enum CharacterType
{
	AMOS = 0,
	ANDRA = 1
}

/// <summary>
/// These are implicit sequential values, so inserting a member in the middle renumbers every member
/// after it.
/// </summary>
public enum DefineType
{
	AppVersion = 0,						//앱 버전
	ServerType,		
	AcceptUserAgreement,				//사용자 동의
	Prologue,							//프롤로그
	BGM,								//배경음
	SoundEffect,						//효과음
	Language,							//언어
	UserGold,							//유저 골드
	UserBlackSoul,						//유저 흑혼
	UserRedSoul,						//유저 적혼
	WeaponAmos,							//아모스 현재 장착무기
	WeaponAndra,						//안드라 현재 장착무기
	Angel,								//엔젤
	Posion,								//포션
	SkinAmos,							//아모스 스킨 (구버전에서는 무기 스킨을 구매할 수 있어 구분)
	SkinAndra,							//안드라 스킨 (구버전에서는 무기 스킨을 구매할 수 있어 구분)
	SkillAmos,							//아모스 스킬 
	SkillAndra,							//안드라 스킬 
	Score,								//스코어
	Dungeon,							//현재 선택 던전 (1 ~ 3층)
	DungeonOpen,						//던전 열림 상태 Dungeon_Easy  ==> NOT USED
	Dungeon_Easy,						//Easy 던전 층별 클리어 상태
	Dungeon_Normal,						//Normal 던전 층별 클리어 상태
	Dungeon_Hard,						//Hard 던전 층별 클리어 상태
	EntryLastDungeon,					//최종 입장한 던전 타입
	
	MissionDay,							//매일 업데이트되는 미션 날짜
	MissionData,						//매일 유저에게 할당되는 미션 정보
	
	PlayTutorial,						//현재 튜토리얼이 작동중인지 여부 (1.02 이하 에서는 사용하지 않는다.)
	SpecialPack,						//스페셜 팩 구매여부
	FirstPlay,
	ContinualPlay,
}

/// <summary>
/// DIRECTION_TOTAL is the count of real directions, which is 4.
/// </summary>
public enum DIRECTION
{
	DIRECTION_UP = 0,
	DIRECTION_DOWN,
	DIRECTION_LEFT,
	DIRECTION_RIGHT,
	DIRECTION_TOTAL
}

internal struct DirectionAndAngle
{
	public float angle;
	public Vector2 distance;
	public DIRECTION direction;
}
