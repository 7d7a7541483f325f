/// <summary>
/// Plain value holder pairing a base value and increment with a maximum overlay count.
/// </summary>
public struct BuffValue
{
	public float baseValue;
	public float increment;
	public int maxOverlayCount;
	
	public BuffValue(float baseValue, float increment, int maxOverlayCount)
	{
		this.baseValue = baseValue;
		this.increment = increment;
		this.maxOverlayCount = maxOverlayCount;
	}
}
