/*
 * Turns touches on a virtual pad button into character movement. Awake hides the four direction
 * highlights and subscribes to the pad's press and drag events. Each event takes the touch nearest
 * the pad and computes, relative to the pad collider's screen centre, an angle, a four-way
 * direction and a unit vector. It then highlights the direction and rotates the arrow. A press
 * within 0.5 seconds of the previous move press dashes, other presses move, and release idles.
 * _directionAndAngle and _isPressedMove carry the last input from the event handlers to Update,
 * which keeps moving while the pad is held.
 */
using UnityEngine;

// manager for virtual pad
public class VirtualPadManager : MonoBehaviour {

	private GameInformationStorage GIS;
	
	private UIButton _moveVirtualPad;
	private GameObject _vpArrowObject;
	private UISprite _vpUpSprite;
	private UISprite _vpDownSprite;
	private UISprite _vpRightSprite;
	private UISprite _vpLeftSprite;
	
	/// <summary>
	/// Window in seconds within which a second press counts as a double press and dashes.
	/// </summary>
	private float TIME_DOUBLE_CLICK = 0.5f;
	/// <summary>
	/// Most recent input result, written by both handlers and read by Update.
	/// </summary>
	private DirectionAndAngle _directionAndAngle;
	
	/// <summary>
	/// Time of the last press that moved. It is reset to 0 after a dash, so a third quick press
	/// moves instead of dashing again.
	/// </summary>
	private float _timeMovePressedPrev;
	public bool _isPressedMove;
	
	void Awake()
	{
		GIS = GameInformationStorage.GetSharedInstance();
		
		_moveVirtualPad = transform.GetComponent<UIButton>();
		_vpArrowObject = transform.FindChild("arrowObject").gameObject;
		_vpUpSprite = transform.FindChild("up").GetComponent<UISprite>();
		_vpDownSprite = transform.FindChild("down").GetComponent<UISprite>();
		_vpRightSprite = transform.FindChild("right").GetComponent<UISprite>();
		_vpLeftSprite = transform.FindChild("left").GetComponent<UISprite>();
		
		_vpUpSprite.alpha = 0;
		_vpDownSprite.alpha = 0;
		_vpLeftSprite.alpha = 0;
		_vpRightSprite.alpha = 0;
		
		UIEventListener.Get(_moveVirtualPad.gameObject).onPress += ProcessPressVirtualPadButton;
		UIEventListener.Get(_moveVirtualPad.gameObject).onDrag += ProcessVirtualPadButton;
	}
	
	void Start()
	{
		Debug.Log("VirtualPadManager Start");	
	}
	
	void ProcessPressVirtualPadButton(GameObject sender, bool isPressed)
	{
		Debug.Log("ProcessPressVirtualPadButton");
		// Ignores events from any object whose name differs from the pad's.
		if(!sender.name.Equals(_moveVirtualPad.name)) return;
		
		if(isPressed)
		{
			_isPressedMove = true;
			
			_directionAndAngle = GetDirectionAndAngleOfInput(GetTouchPosition());
			
			HighlightDirection(_directionAndAngle.direction);
			
			// An angle of -1 marks input exactly on an axis, so the arrow keeps its previous
			// rotation. Off-axis input always gives an angle above 0.
			if(0 < _directionAndAngle.angle) {
				_vpArrowObject.transform.rotation = Quaternion.Euler(0,0,_directionAndAngle.angle);
			}
			
			// For example, a previous move press at 10.0 s and this press at 10.3 s give 0.3 <
			// 0.5, so this press dashes.
			if(TIME_DOUBLE_CLICK > Time.time - _timeMovePressedPrev)
			{
				_timeMovePressedPrev = 0;
				if(null != CharacterManager.GetSharedInstance())
				{
					switch(_directionAndAngle.direction)
					{
						case DIRECTION.DIRECTION_UP:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(0, 1));
							break;
						case DIRECTION.DIRECTION_DOWN:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(0, -1));
							break;
						case DIRECTION.DIRECTION_LEFT:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(-1, 0));
							break;
						case DIRECTION.DIRECTION_RIGHT:
							CharacterManager.GetSharedInstance().DashCharacter(new Vector2(1, 0));
							break;
						default:
							break;
					}
				}
			} else {
				_timeMovePressedPrev = Time.time;
				// Moves by the unit vector, so speed does not depend on how far the touch is from
				// the centre.
				CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
			}
		} else {
			CharacterManager.GetSharedInstance().IdleAction();
			_isPressedMove = false;
			// DIRECTION_TOTAL matches no case in HighlightDirection, so all four highlights stay
			// off.
			HighlightDirection(DIRECTION.DIRECTION_TOTAL);
		}
	}
	
	/// <summary>
	/// Fires on every drag event and recomputes from the current nearest touch rather than from
	/// diff.
	/// </summary>
	void ProcessVirtualPadButton(GameObject sender, Vector2 diff)
	{
		if(!sender.name.Equals(_moveVirtualPad.name)) return;
		
		_directionAndAngle = GetDirectionAndAngleOfInput(GetTouchPosition());
		
		HighlightDirection(_directionAndAngle.direction);
		
		if(0 < _directionAndAngle.angle) {
			_vpArrowObject.transform.rotation = Quaternion.Euler(0,0,_directionAndAngle.angle);
		}
		
		if(null != CharacterManager.GetSharedInstance())
		{
			CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
		}
	}
	
	/// <summary>
	/// The angle is measured in degrees counterclockwise from +x, in the range 0–360. For example,
	/// offset (-1, 2) gives atan(-2) = -63.4, plus 180 = 116.6, which is up. Offset (3, -1) gives
	/// -18.4 + 360 = 341.6, which is right.
	/// </summary>
	DirectionAndAngle GetDirectionAndAngleOfInput(Vector3 currentPosition)
	{
		
		BoxCollider vpCol = _moveVirtualPad.GetComponent<BoxCollider>();
		Vector3 colVec3 = _moveVirtualPad.transform.TransformPoint(vpCol.center);
		colVec3 = UICamera.currentCamera.WorldToScreenPoint(colVec3);
		float colCenterX = colVec3.x;
		float colCenterY = colVec3.y;
		
		// This default stays for off-axis angles of 45 or less, such as offset (2, 1) at 26.6
		// degrees.
		DIRECTION returnDirection = DIRECTION.DIRECTION_RIGHT;
		
		// Offsets are taken from the collider's screen centre.
		float diffX = currentPosition.x - colCenterX;
		float diffY = currentPosition.y - colCenterY;
		float angle;
		Vector2 distance;
		
		if(diffY == 0) 
		{
			// Horizontal input has no computed angle and uses the -1 axis marker. A zero offset
			// gives no direction and a zero vector.
			angle = -1;
			if( diffX == 0 ) {
				returnDirection = DIRECTION.DIRECTION_TOTAL;
				distance = new Vector2(0, 0);
			} else if( 0 < diffX) {
				returnDirection = DIRECTION.DIRECTION_RIGHT;
				distance = new Vector2(1, 0);
			} else {
				returnDirection = DIRECTION.DIRECTION_LEFT;
				distance = new Vector2(-1, 0);
			}
		} else if( diffX == 0 ) {
			if(diffY > 0) {
				angle = -1;
				returnDirection = DIRECTION.DIRECTION_UP;
				distance = new Vector2(0, 1);
			} else {
				angle = -1;
				returnDirection = DIRECTION.DIRECTION_DOWN;
				distance = new Vector2(0, -1);
			}
		} else {
			if(diffX < 0) {
				angle = 180 + Mathf.Rad2Deg * Mathf.Atan(diffY / diffX);
			} else if(0 < diffY) {
				angle = Mathf.Rad2Deg * Mathf.Atan(diffY / diffX);
			} else {
				angle = 360 + Mathf.Rad2Deg * Mathf.Atan(diffY / diffX);
			}
			// Normalises the offset, so (3, 4) with length 5 becomes (0.6, 0.8).
			float length = Mathf.Sqrt(diffX * diffX + diffY * diffY);
			distance = new Vector2(diffX / length, diffY / length);
		}
		// Sectors: 45–135 is up, 135–225 left, 225–315 down, and anything else right. Input along an
		// axis (angle -1) keeps the direction found above.
		if(45 < angle) {
			// Exact boundaries go to the next sector counterclockwise, so 135 is left and 315 is
			// right.
			if(135 > angle) {
				returnDirection = DIRECTION.DIRECTION_UP;
			} else if(225 > angle) {
				returnDirection = DIRECTION.DIRECTION_LEFT;
			} else if(315 > angle) {
				returnDirection = DIRECTION.DIRECTION_DOWN;
			} else {
				returnDirection = DIRECTION.DIRECTION_RIGHT;
			}
		}
		
		DirectionAndAngle dirAndAngle = new DirectionAndAngle();
		dirAndAngle.angle = angle;
		dirAndAngle.direction = returnDirection;
		dirAndAngle.distance = distance;
		
		return dirAndAngle;
	}
	
	/// <summary>
	/// Returns the touch nearest the pad transform's screen position, keeping the earlier touch on
	/// ties. With no touches it returns Vector3.zero.
	/// </summary>
	Vector3 GetTouchPosition()
	{
		Vector3 vpCenter = UICamera.currentCamera.WorldToScreenPoint(_moveVirtualPad.transform.position);
		Vector3 returnVec = Vector3.zero;
		Vector3 closeVec = Vector3.zero;
		
		for(int i = 0; i < Input.touchCount; i++)
		{
			Touch tmpTouch = Input.GetTouch(i);
			if(i == 0) {
				closeVec = tmpTouch.position;
				returnVec = closeVec;
			} else if (i != 0) {
				float before = Vector3.Distance(vpCenter, closeVec);
				float fut = Vector3.Distance(vpCenter, tmpTouch.position);
				if(fut < before) {
					closeVec = tmpTouch.position;
					returnVec = closeVec;
				}
			}
		}
		
		return returnVec;
	}
	
	void HighlightDirection(DIRECTION dir)
	{
		// In time attack the highlights are not touched at all, so they keep their current alpha.
		if( GIS.GetGameType() == Constants.GAME_TYPE.TIMEATTACK )
		{
			return;
		}
		_vpUpSprite.alpha = 0;
		_vpDownSprite.alpha = 0;
		_vpLeftSprite.alpha = 0;
		_vpRightSprite.alpha = 0;
		
		switch(dir)
		{
			case DIRECTION.DIRECTION_UP :
					_vpUpSprite.alpha = 1;
					break;
			case DIRECTION.DIRECTION_DOWN :
					_vpDownSprite.alpha = 1;
					break;
			case DIRECTION.DIRECTION_RIGHT :
					_vpRightSprite.alpha = 1;
					break;
			case DIRECTION.DIRECTION_LEFT :
					_vpLeftSprite.alpha = 1;
					break;
			default :
					break;
		}
	}
	
	void Update () {
		// Repeats the last off-axis move every frame while the pad is held. Axis-aligned input,
		// with angle -1, is not repeated here.
		if(_isPressedMove)
			if(0 < _directionAndAngle.angle)
				if(null != CharacterManager.GetSharedInstance())
					CharacterManager.GetSharedInstance().MoveCharacter(_directionAndAngle.distance);
	}
}
