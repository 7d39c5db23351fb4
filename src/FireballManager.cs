using UnityEngine;
using System.Collections.Generic;

public class FireballManager : MonoBehaviour {
	
	public List<GameObject>		listFireballs;
	static FireballManager		sharedInstance = null;
	
	void Start () {
		// Set in Start, so GetSharedInstance returns null until this object has started.
		sharedInstance = this;
	}
	
	public static FireballManager GetSharedInstance(){
		return sharedInstance;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void ShootFireball(int type, Transform shooter, Vector3 targetPosition, int damage, float attackRadius, float speed){
		// Both points use the same y of 0.8, so the flight stays level and only x and z steer it.
		Vector3 startVecPos = new Vector3(shooter.position.x, 0.8f, shooter.position.z);
		Vector3 targetVecPos = new Vector3(targetPosition.x, 0.8f, targetPosition.z);
		GameObject newFireball = Instantiate(listFireballs[type]) as GameObject;
		newFireball.transform.position = startVecPos;
		Fireball fireBall = newFireball.GetComponent<Fireball>();
		fireBall.motherTransform = shooter;
		fireBall.fFireballHitRange = attackRadius;
		
		Vector3 dir = targetVecPos - startVecPos;
		// Normalize to a unit vector; if the shooter and target share x and z, it stays zero.
		dir = dir.normalized;

		fireBall.speed = (dir / 30.0f) * speed; 			// Vector3 speed
		fireBall.nDamage = damage;
		
		// Only a positive x heading rotates the fireball 180 degrees about y.
		if(0.0f < dir.x)
			newFireball.transform.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);

		fireBall.bActive = true;
	}
}
