/*
 * Pulses an object's scale and sways its yaw with per-axis sine waves, measured from the scale and
 * Y rotation captured in Start.
 */
using UnityEngine;

public class Bouncey : MonoBehaviour
{
	public Vector3 bounceRange = new Vector3(0f, 0f, 0f);
	public Vector3 bounceRates = new Vector3(0f, 0f, 0f);
	private Vector3 m_scale;
	private Vector3 m_rates = new Vector3(0f, 0f, 0f);

	private float dx, dy, dz;

	private float m_startRoty;

	// Use this for initialization
	void Start ()
	{
		m_scale = transform.localScale;

		m_startRoty = transform.eulerAngles.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// The phase advances once per frame, not per second, so the bounce speed depends on the
		// frame rate.
		m_rates += bounceRates;

		dx = Mathf.Sin(m_rates.x) * bounceRange.x;
		dy = Mathf.Sin(m_rates.y) * bounceRange.y;
		dz = Mathf.Sin(m_rates.z) * bounceRange.z;

		transform.localScale = new Vector3(m_scale.x + dx, m_scale.y + dy, m_scale.z + dz);

		// Yaw follows only the X offset, scaled by 400: a dx of 0.01 turns the object 4 degrees.
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, m_startRoty + (dx*400f), transform.eulerAngles.z);
	}
}
