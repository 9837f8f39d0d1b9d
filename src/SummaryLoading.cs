/*
 * Spins two loading wheels around Z every frame at their speeds in degrees per second.
 */
using UnityEngine;

public class SummaryLoading : MonoBehaviour
{
	public GameObject Wheel1;
	public GameObject Wheel2;

	public float Wheel1Speed = -30f;
	public float Wheel2Speed = 40f;

	public void Update()
	{
		Wheel1.transform.Rotate(0f, 0f, Wheel1Speed * Time.deltaTime);
		Wheel2.transform.Rotate(0f, 0f, Wheel2Speed * Time.deltaTime);
	}
}
