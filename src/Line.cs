/*
 * Animates one LineRenderer point from this object's position toward targetDotTransform, and can
 * run the same motion back from the target toward the origin. OnEnable pins both points at the
 * origin and sets isReady. Update then advances the point at lineIndex each frame, following both
 * transforms as they move, until it covers the distance and sets isFinished. ResetLine restores
 * defaults and leaves the object inactive.
 */
using System;
using UnityEngine;

public class Line : MonoBehaviour
{
	public LineRenderer line;
	public Transform targetDotTransform;
	public Transform originDotTransform;

	public bool isReady;
	public bool isFinished;
	public bool isReverse;

    public float counter;
	public float dist;
	public float x;

	public int lineIndex;

	public bool isTemporary;

	/// <summary>
	/// Seconds per world unit. At 0.5 the point moves 2 units a second, so a distance of 1 takes
	/// half a second.
	/// </summary>
	public float lineDrawSpeed = 0.5f;
    public float speed = 0.3f;

	private float startTime;
	private float journeyLength;

    private Vector3 pointA;
    private Vector3 pointB;
    private Vector3 finalPoint;
    private Vector3 pointAlongLine;

	private float fracJourney;

	private void OnEnable ()
	{
		line = GetComponent<LineRenderer> ();

		// The origin is always this object, so targetDotTransform must be assigned before
		// enabling, since Update reads it every frame while isReady.
		originDotTransform = this.transform;
		pointA = originDotTransform.position;
		pointA.z = 1f;

        line.SetPosition(0, pointA);
        line.SetPosition(1, pointA);
        startTime = Time.time;
		isReady = true;
	}

	private void OnDisable()
	{
		if (isTemporary) {
			Destroy (gameObject);
		}
	}

	void Update () 
	{
		if (isReady) {
			dist = Vector3.Distance (originDotTransform.position, targetDotTransform.position);

			if (counter < dist) {
				counter += Time.deltaTime / lineDrawSpeed;
				counter = Mathf.Clamp (counter, 0, dist);

				pointA = originDotTransform.position; 
				pointB = targetDotTransform.position;
				pointAlongLine = counter * Vector3.Normalize (pointB - pointA) + pointA;
				pointAlongLine.z = 1;
				line.SetPosition (lineIndex, pointAlongLine);
			} else {
				isReady = false;
				counter = 0;
				isFinished = true;
			}
		}

		if (isReverse) {
			lineDrawSpeed = 0.5f;

			dist = Vector3.Distance (originDotTransform.position, targetDotTransform.position);

			if (counter < dist) {
				counter += Time.deltaTime / lineDrawSpeed;
				// Counter only grows from 0 here, so this clamp just caps it at dist.
				counter = Mathf.Clamp (counter, -counter, dist);

				pointA = originDotTransform.position;
				pointB = targetDotTransform.position;
				// Starts at the target and moves toward the origin along the reversed direction.
				pointAlongLine = counter * Vector3.Normalize (pointA - pointB) + pointB;
				pointAlongLine.z = 1;
				line.SetPosition (lineIndex, pointAlongLine);
			} else {
				isReverse = false;
				counter = 0;
			}
		}

	}

	/// <summary>
	/// If the object was inactive, SetActive(true) runs OnEnable, whose isReady = true is
	/// overwritten below; ending inactive means the next activation restarts drawing through
	/// OnEnable.
	/// </summary>
	public void ResetLine()
	{
		line = GetComponent<LineRenderer>();
		line.gameObject.SetActive (true);
        line.SetPosition(0, this.originDotTransform.position);
        line.SetPosition(1, Vector3.zero);
        line.SetWidth(0.01f, 0.01f);

        isReady = false;
		isFinished = false;
        dist = 0;

        lineDrawSpeed = 0.5f;
        counter = 0;
        fracJourney = 0;

		// Cleared before deactivating so that OnDisable does not destroy the object.
		isTemporary = false;

		line.gameObject.SetActive (false);
	}
}
