/*
 * At scene start, picks a shader precision keyword from the GPU name, keeps the screen awake, and
 * caps the resolution height at 1080 while keeping the aspect ratio. IsSuccess turns true once any
 * resolution change has shown up, so other code can wait on it before continuing.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class InitScreenResolution : SceneSingleton<InitScreenResolution>
{
	private const int MAX_HEIGHT = 1080;

	private bool _isSuccess = false;
	public bool IsSuccess
	{
		get
		{
			return _isSuccess;
		}
	}

	private const string FIXED10_PRECISION = "FIXED10_PRECISION";
	private const string SGX_543_FIXED10 = "SGX_543_FIXED10";
	private const string FP16_PRECISION = "FP16_PRECISION";
	private const string FP32_PRECISION = "FP32_PRECISION";
	private const string TEGRA_FP20_PRECISION = "FP20_PRECISION";

	protected override void Awake ()
	{
		base.Awake ();
		MobileFixFloatPrecision ();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		StartCoroutine (SetResolution ());
	}

	IEnumerator SetResolution ()
	{
		Resolution curRes = Screen.currentResolution;
		int curHeight = curRes.height;
		if (Global.LOG) 
		{
			Debug.Log (string.Format ("Current resolution {0} x {1}, cur time: {2}", curRes.width, curHeight, Time.realtimeSinceStartup));
		}

		if (curHeight > MAX_HEIGHT) 
		{
			// Width keeps the aspect ratio and is made even; for example, 2340x1440 gives 1755,
			// which is rounded up to 1756.
			int width = Mathf.FloorToInt (curRes.width * 1.0f / curRes.height * MAX_HEIGHT);
			if (width % 2 != 0) 
			{
				width += 1;
			}

			Screen.SetResolution (width, MAX_HEIGHT, true);
			if (Global.LOG) 
			{
				Debug.Log (string.Format ("Reset resolution to: {0} x {1}, cur time: {2}", width, MAX_HEIGHT, Time.realtimeSinceStartup));
			}
			//直到刷新成功
			while (curRes.height == curHeight) 
			{
				yield return null;
				curRes = Screen.currentResolution;
				if (Global.LOG) 
				{
					Debug.Log (string.Format ("Current resolution {0} x {1}, cur time: {2}", curRes.width, curRes.height, Time.realtimeSinceStartup));
				}
			}
			yield return null;
			yield return null;
		}

		// Reached at once when the height is already 1080 or less.
		_isSuccess = true;
	}

	private void MobileFixFloatPrecision ()
	{
		string graphicsDeviceName = SystemInfo.graphicsDeviceName;
		int graphicsDeviceVersion = 0;
		// The first run of digits in the GPU name is taken as its model number; for example,
		// "Mali-450" gives 450. Without digits the number stays 0.
		Match match = Regex.Match (graphicsDeviceName, "\\d+");
		if (match.Success) 
		{
			graphicsDeviceVersion = int.Parse (match.Value);
			if (Global.LOG) 
			{
				Debug.Log (string.Format ("Graphics device version: {0}!", graphicsDeviceVersion));
			}
		}

		int developerVersion = 0;
		// The first number in the graphics API version string, such as 2 from "OpenGL ES 2.0";
		// only the Tegra branch uses it.
		match = Regex.Match (SystemInfo.graphicsDeviceVersion, "\\d+");
		if (match.Success) 
		{
			developerVersion = int.Parse (match.Value);
		}

		if (graphicsDeviceName.Contains ("Adreno") || graphicsDeviceName.Contains ("HD Graphics") || graphicsDeviceName.Contains ("Apple")) 
		{
			EnableShaderKeywork (FP32_PRECISION);
		} 
		else if (graphicsDeviceName.Contains ("Mali")) 
		{
			if (graphicsDeviceVersion < 600) 
			{
				EnableShaderKeywork (FP16_PRECISION);
			} 
			else 
			{
				EnableShaderKeywork (FP32_PRECISION);
			}
		} 
		else if (graphicsDeviceName.Contains ("Tegra")) 
		{
			if (developerVersion <= 2) 
			{
				EnableShaderKeywork (TEGRA_FP20_PRECISION);
			} 
			else 
			{
				EnableShaderKeywork (FP32_PRECISION);
			}
		} 
		else if (graphicsDeviceName.Contains ("PowerVR")) 
		{
			//只有SGX系列才做强制float精度
			if (graphicsDeviceName.Contains ("SGX")) 
			{
				if (graphicsDeviceVersion < 543) 
				{
					EnableShaderKeywork (FIXED10_PRECISION);
				} 
				else if (graphicsDeviceVersion < 554) 
				{
					// Exactly 543 gets both SGX_543_FIXED10 and FP16_PRECISION, while 544 to 553
					// get FP16_PRECISION only.
					if (graphicsDeviceVersion == 543) 
					{
						EnableShaderKeywork (SGX_543_FIXED10);
					}
					EnableShaderKeywork (FP16_PRECISION);
				} 
				else 
				{
					EnableShaderKeywork (FP32_PRECISION);
				}
			} 
			else 
			{
				EnableShaderKeywork (FP32_PRECISION);
			}
		} 
		else 
		{
			//默认float让精度
			EnableShaderKeywork (FP32_PRECISION);
		}
	}

	private static void EnableShaderKeywork (string keywork)
	{
		if (Global.LOG) 
		{
			Debug.Log (string.Format ("Use {0}!", keywork));
		}
		// Shader.EnableKeyword is global, so the keyword applies to every shader that declares it.
		Shader.EnableKeyword (keywork);
	}
}
