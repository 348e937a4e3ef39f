/*
 * Four quality levels ordered Low to Ultra, with implicit values zero through three.
 */
using UnityEngine;

public enum FluvioQualitySetting
{
	Low,
	Medium,
	High,
	Ultra,
}
