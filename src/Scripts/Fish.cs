/*
 * Moves the object along +x at a speed clamped between minSpeed and maxSpeed. A per-frame
 * adjustment grows by acceleration each frame while accelerating and shrinks by deceleration
 * otherwise. switchAcceleration flips the mode and zeroes the adjustment.
 */
using UnityEngine;

public class Fish : MonoBehaviour
{
	private float currentSpeed;
	private float speedAdjustment;
	public float maxSpeed = 2f;
	public float minSpeed = 0.5f;
	public bool accelerating = true;
	public float acceleration = 0.0001f;
	public float deceleration = 0.00005f;

	// Use this for initialization
	void Start ()
	{
		currentSpeed = 0.0f;
		speedAdjustment = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (accelerating)
		{
			speedAdjustment += acceleration;
		}
		else
		{
			speedAdjustment -= deceleration;
		}

		// Only the speed used for movement is clamped; currentSpeed keeps integrating
		// speedAdjustment and can leave the min to max range.
		float adjustedSpeed = currentSpeed + speedAdjustment;
		adjustedSpeed = Mathf.Min (maxSpeed, adjustedSpeed);
		adjustedSpeed = Mathf.Max (minSpeed, adjustedSpeed);
		transform.position += new Vector3 (adjustedSpeed * Time.deltaTime, 0.0f, 0.0f);
		currentSpeed += speedAdjustment * Time.deltaTime;
		Debug.Log (currentSpeed + " " + adjustedSpeed);
	}

	public void switchAcceleration()
	{
		accelerating = !accelerating;
		speedAdjustment = 0.0f;
		Debug.Log ("Switched");
	}
}
