/// <summary>
/// Three water quality levels with explicit values, from Low as zero to High as two.
/// </summary>
public enum FluvioWaterQuality
{
	High = 2,
	Medium = 1,
	Low = 0,
}
