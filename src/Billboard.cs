/*
 * Each frame turns this object to point the same way as the main camera, using the camera's up, so
 * it stays flat toward the view.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
	public Camera m_Camera;


    void Start()
    {
        m_Camera = Camera.main;
    }

	void Update()
	{
        transform.LookAt(transform.position + m_Camera.transform.rotation * Vector3.forward,
	                 m_Camera.transform.rotation * Vector3.up);
	}
}
