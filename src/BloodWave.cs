/*
 * Bobs the object along one of its axes, picked by Direction, around the local position captured
 * in Start, offsetting it by Magnitude times the sine of time times Frequency; with Magnitude 12.5
 * it swings 12.5 units each way, and an unknown Direction or a Frequency of zero or less leaves it
 * still.
 */
using UnityEngine;

public class BloodWave : MonoBehaviour
{
	public string Direction = "right";
	public float Frequency = 1f;  // Speed of sine movement
	public float Magnitude = 12.5f; // Size of sine movement
	public float MoveSpeed = 1;

	private   Vector3 _axis;
	internal Vector3 Pos;

	void Start()
	{
		if (Direction == "right")
		{
			_axis = transform.right;
		}
		else if (Direction == "up")
		{
			_axis = transform.up;
		}
		else if (Direction == "forward")
		{
			_axis = transform.forward;
		}
		Pos = transform.localPosition;
	}

	void Update()
	{
		// Move object
		if (Frequency > 0.0f)
		{
			transform.localPosition = Pos + _axis * Mathf.Sin(Time.time * Frequency) * Magnitude;
		}
	}
}
