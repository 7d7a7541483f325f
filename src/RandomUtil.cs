using System;

/// <summary>
/// Shared seeded random source; the same seed replays the same sequence.
/// </summary>
public static class RandomUtil
{
	private static System.Random _random;
	private static int _seed;
	
	static RandomUtil()
	{
		// Fixed default seed so results repeat until reseeded.
		ReinitializeRandom(1900);
	}
	
	public static int Seed
	{
		get
		{
			return _seed;
		}
	}
	
	/// <summary>
	/// Replaces the generator, restarting the sequence from the given seed.
	/// </summary>
	public static void ReinitializeRandom(int seed)
	{
		_seed = seed;
		_random = new System.Random(_seed);
	}
	
	/// <summary>
	///<para> Return a random double in the range (0.0, 1.0)</para>
	/// </summary>
	public static double Random()
	{
		return _random.NextDouble();
	}
}
