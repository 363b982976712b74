// Stand-in for Unity Standard Assets' MouseOrbit camera script: the camera keeps its distance from
// the target and looks at it (no mouse orbiting).
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	public Transform target;
	public float distance = 10f;

	void LateUpdate()
	{
		if (target == null) return;
		Vector3 offset = transform.position - target.position;
		if (offset.sqrMagnitude < 1e-10f)
			offset = -target.forward; // coinciding: go behind the target
		transform.position = target.position + offset.normalized * distance;
		transform.LookAt(target);
	}
}
