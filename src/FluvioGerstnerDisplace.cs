/*
 * Adds no members; it exposes the inherited displacement component under its own menu path.
 */
using UnityEngine;




[ExecuteInEditMode]
[RequireComponent (typeof(FluvioWaterBase))]
[AddComponentMenu("Fluvio Example Project/Water4/Gerstner Displace")]
public class FluvioGerstnerDisplace : FluvioDisplace {
}
