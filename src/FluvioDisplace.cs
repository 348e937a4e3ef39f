/*
 * Marker component with no members; it carries only two attributes.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Fluvio Example Project/Water4/Displace")]
public class FluvioDisplace : MonoBehaviour {
}
