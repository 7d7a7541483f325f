/// <summary>
/// Plain record of a buff id, its level and a delay, which defaults to zero.
/// </summary>
public struct BuffConfig
{
	public int id;
	public int level;
	public float delay;

	public BuffConfig(int id, int level)
	{
		this.id = id;
		this.level = level;
		this.delay = 0;
	}

	public BuffConfig(int id, int level, float delay)
	{
		this.id = id;
		this.level = level;
		this.delay = delay;
	}
}
