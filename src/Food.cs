/*
 * Plain tuning values on a food object; it has no methods.
 */
using UnityEngine;

public class Food : MonoBehaviour
{

	public float idleSize;
	public bool size = false;
	public float breatheScale = 0.01f;
	public float maxSize = 1.2f;
	public float minSize = 1f;
}
