/*
 * On Activate, sends the ball along the current tram's up direction at twice its speed, so a speed
 * of 6 becomes 12.
 */
using UnityEngine;

public class SmashyShelly : MonoBehaviour, IAbility{

	private Ball ball;
	
	void Start () {
		ball = GetComponent<Ball>();
	}
	
	void Update () {
	
	}

	public bool Shoot () {
		return false;
	}
	
	public void Activate () {
		ball.rigid.velocity = LineSpawn.instance.currentTram.transform.up * ball.rigid.velocity.magnitude * 2;
	}
	
	public void SuperActivate () {
	
	}
	
}
