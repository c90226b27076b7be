/*
 * Spins the object about its local Z at _speed degrees per second.
 */
using UnityEngine;

public class Propeller : MonoBehaviour
{
	[SerializeField] private float _speed;

	private void Update ()
	{
		transform.Rotate(0, 0, Time.deltaTime * _speed);
	}
}
