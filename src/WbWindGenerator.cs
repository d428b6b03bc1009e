/*
 * Spins its own transform about its local forward axis by speed times frame time every frame.
 */
using UnityEngine;

public class WbWindGenerator : MonoBehaviour
{
	public float speed = 0.0f;
	Transform wheel;
	
	public void Awake()
	{
		wheel = transform;
	}
	
	public void Update () {
		wheel.RotateAroundLocal(Vector3.forward, Time.deltaTime * speed);
	}
}
