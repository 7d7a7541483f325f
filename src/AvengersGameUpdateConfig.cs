/*
 * Supplies the concrete update settings. InitConfig copies the version, country, channel and both
 * URLs from AppConst into the base fields and names the single subpackage directory. The two
 * folder methods each build PersistentDataPath plus ExternalDirectory plus a package name, and
 * create any directory that is missing.
 */
using System.IO;
using GameUpdate;
using UnityEngine;
public class AvengersGameUpdateConfig : GameUpdateConfig
{
    public static string[] FirstPackage = new string[] {"zenravan_lhsl_fb1/"};
    public static string[] AllPackage = new[] {"zenravan_lhsl_fb1/"};
    public static string FB1 = "zenravan_lhsl_fb1/";
    public static string SUB_PAKAGE_PRDFIX = "zenravan_lhsl_fb";

    public AvengersGameUpdateConfig()
    {
	   
    }
   
	public override void InitConfig()
    {
        assetsResListFile = "rcjassetsresfiles";
        // The subpackage list holds only FB1, which is the same string as the single entry of
        // FirstPackage and of AllPackage.
        subpackagesDirectorys = new[]{FB1};
        localAppVersion = AppConst.LocalAppVersion;
        gameAlias = "your-game-alias";
        country = AppConst.Country;
        channel = AppConst.Channel;
        gameVersionUrl = AppConst.GameVersionUrl;
        resourceUpdateUrls = AppConst.ResourceUrl;
    }

    public void CreateFirstPackageFolder()
    {
        // The shared Global.defaultStringBuilder is cleared before every use because other callers
        // may have left text in it. Each path is copied out with ToString before the next Clear.
        var sb = Global.defaultStringBuilder;

        sb.Clear();
        var path = sb.Append(GameUpdate.FileUtil.PersistentDataPath).Append(ExternalDirectory).ToString() ;
       
        for (int i=0; i< FirstPackage.Length; i++)
        {
            sb.Clear();
            var subpathcage = sb.Append(path).Append(AllPackage[i]).ToString();
            if (!Directory.Exists(subpathcage))
            { 
                Directory.CreateDirectory(subpathcage);
            };
        }
    }
   
    public void CreateAllPackageFolder()
    {
        var sb = Global.defaultStringBuilder;
        sb.Clear();
        var path = sb.Append(GameUpdate.FileUtil.PersistentDataPath).Append(ExternalDirectory).ToString();
        for (int i = 0; i < AllPackage.Length; i++)
        {
            sb.Clear();
            var subpathcage = sb.Append(path).Append(AllPackage[i]).ToString();
            if (!Directory.Exists(subpathcage))
            {
                Directory.CreateDirectory(subpathcage);
            };
        }
    }
}
