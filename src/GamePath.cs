/*
 * Collects string, char and int constants for asset folders, file names, name suffixes and bundle
 * names in one class. Folder constants mostly end in '/', so a file-name constant can be appended
 * directly. FOLD_TEMP and FOLD_TEMP1 are format strings, and SPECIAL_ACTOR_PREFAB is a regular
 * expression. Several values repeat under different names. Each copy is a separate constant, so
 * editing one leaves the others as they are.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;

public class GamePath
{
    #region Folder
    /// <summary>
    /// Ends in '/', so CONFIG_OBJECT_PATH + RESOURCE_PATH_OBJECT_PATH gives
    /// "Assets/Resources/Prefabs/Config/ResourcePath/ResourcePathConfigObj.asset".
    /// </summary>
    public const string CONFIG_OBJECT_PATH = "Assets/Resources/Prefabs/Config/ResourcePath/";
    public const string PREFABS_PATH = "Assets/Resources/Prefabs/";
    #endregion
    public const string RESOURCES_LIST_PATH = "Assets/UI/Atlas/";
    public const string SCENES_PATH = "Assets/Scenes/";

    #region File
    /// <summary>ObjectConfig</summary>    
    public const string RESOURCE_PATH_OBJECT_PATH = "ResourcePathConfigObj.asset";
    #endregion

    #region Postfix
    public const string SAFE_PREFAB_POSTFIX = "_Safe";
    /// <summary>
    /// Same text as RESOURCE_SHARE; the two constants are independent.
    /// </summary>
    public const string SHARE_PREFAB_POSTFIX = "_Share";
    #endregion

    /// <summary>
    /// Same string as CHARACTER_PREFAB_PATH.
    /// </summary>
    public const string CHARACTER_PREFAB_ROOT = "Assets/Resources/Prefabs/Character/";
    public const string CHARACTER_SPRITE_ROOT = "Assets/Sprites/Character/";
    public const string CHARACTER_ANIMATIONS_ROOT = "Assets/Animations/Character/";
    public const string ATLAS_SPRITE_PREFAB_PATH = "Assets/Resources/Prefabs/UI/Atlas/";

    /// <summary>
    /// Same string as SPRITE_ROOT_PATH.
    /// </summary>
    public const string SPRITE_ROOT = "Assets/Sprites/";

    public const string CHARACTER_STAND = "Safe";
    public const string CHARACTER_EFFECT = "Normal";

    public const string ANIMATIONS_RUN = "Run";
    public const string ANIMATIONS_STAND = "Stand";

    public const string ANIM_POSTFIX = ".anim";
    public const string META_POSTFIX = ".meta";

    /// <summary>
    /// Same string as PREFABS_PATH; PREFAB_ROOT_PATH is this path without the trailing '/'.
    /// </summary>
    public const string ACTOR_PREFABS_ROOT_PATH = "Assets/Resources/Prefabs/";
    public const string TK2D_SPRITE_COLLECTION_ROOT_PATH = "Assets/Sprite Collection/";
    public const string MATERIAL_PATH = "Assets/Materials/";
    public const string SPRITE_ROOT_PATH = "Assets/Sprites/";
    public const string UI_PREFAB_PATH = "Assets/Resources/Prefabs/UI/";

    /// <summary>ETC Shader</summary>
    public const string ETC_SHADER_POSTFIX = "_ETC";
    /// <summary>ETC RGB texture name</summary>
    public const string ETC_RGB_TEXTURE = "_etcC";
    /// <summary>Palette index texture name</summary>
    public const string PALETTE_INDEX_TEXTURE = "_pI";//index
    /// <summary>Palette color texture name</summary>
    public const string PALETTE_COLOR_TEXTURE = "_pC";//color
    /// <summary>Alpha texture name</summary>
    public const string ALPHA_TEXTURE = "_AlphaTex";

    /// <summary>Set texture function in updating animator mesh filter</summary>
    public const string SET_TEXTURE_FUNCTION = "set_TextureId";
    /// <summary>Texture index path in updating animator mesh filter</summary>
    public const string TEXTURE_INDEX_PROPERTY = "textureId";
    /// <summary>Sprite property path in animation curves</summary>
    public const string SPRITE_CURVE_PROPERTY = "m_Sprite";

    /// <summary>Actor textures folder name postfix</summary>
    public const string ACTOR_TEXURES_POSTFIX = "-Texture";
    /// <summary>Actor safe textures folder name postfix</summary>
    public const string SAFE_ACTOR_TEXTURES_POSTFIX = "_Safe-Texture";

    /// <summary>Shared texture file name</summary>
    public const string SHARED_TEXTURE_PC = GamePath.PALETTE_COLOR_TEXTURE + "_0";
    /// <summary>Shared texture file name</summary>
    public const string SHARED_TEXTURE_PI = GamePath.PALETTE_INDEX_TEXTURE + "_0";

    /// <summary>
    /// Same string as CHARACTER_SPRITE_ROOT.
    /// </summary>
    public const string ACTOR_SPRITE_ROOT_PATH = "Assets/Sprites/Character/";

    /// <summary>
    /// Regular expression matching names that begin with one of five prefixes. Every alternative is
    /// anchored with ^, so "BuffFire" matches but "FireBuff" does not.
    /// </summary>
    public const string SPECIAL_ACTOR_PREFAB = @"(^AssistSkill|^Battle|^BattleExtra|^Buff|^GuideFX)";

    public const string ASSIST_SKILL = @"AssistSkill";         // Name of FX Prefab

    /// <summary>
    /// Appending this to PREFAB_ROOT_PATH gives the slash-terminated PREFABS_PATH form.
    /// </summary>
    public const string FOLDER_POSTFIX = "/";

    public const string PREFAB_ROOT_PATH = @"Assets/Resources/Prefabs";                    // 所有预制体的根目录

    public const string ANIMATOR_CONTROLLER_SUFFIX = @".controller";

    /// <summary>
    /// Same value as SCENE_POSTFIX.
    /// </summary>
    public const string SCENE_SUFFIX = @".unity";

    /// <summary>开场动画视频路径</summary>
    public const string OPEN_VIDEO_PATH = "/Raw Resources/OpenVideo/Bleach.mp4";

    /// <summary>
    /// Same path as ASSET_BUNDLE_OVERRIDE_CONFIG_PATH.
    /// </summary>
    public const string ASSETBUNDLE_OVERRIDE_CONFIG = "Assets/Editor/Config/AssetBundleOverrideConfig.asset";

    public const string UN_OPEN_ASSET = "Assets/BundleManager/UnOpenAsset.txt";

    public const string MINI_ASSET = "Assets/BundleManager/MiniAsset.txt";

    /// <summary>
    /// Differs from etcA only by the leading underscore.
    /// </summary>
    public const string ETC_A_TEXTURE = "_etcA";                            //带alpha通道的纹理的后缀名

    public const string DEFAULT_PATH = "DefaultPath";

    public const string PATH = "Path";

    public const string LZMA = "Lzma";

    public const string LZ4 = "Lz4";
    public const string BK = "BK";

    /// <summary>
    /// Takes two arguments: string.Format(FOLD_TEMP, "A", "B") gives "/A/B/", while FOLD_TEMP1
    /// gives "A/B" with no outer slashes.
    /// </summary>
    public const string FOLD_TEMP = "/{0}/{1}/";

    public const string FOLD_TEMP1 = "{0}/{1}";

    /// <summary>
    /// Slash-wrapped form of FINAL_DEFAULT_NAME; the BK variant inserts "(BK)" before the closing
    /// slash.
    /// </summary>
    public const string FINAL_DEFAULT_PATH = "/FinalDefaultPath/";
    public const string FINAL_DEFAULT_NAME = "FinalDefaultPath";
    public const string FINAL_DEFAULT_PATH_BK = "/FinalDefaultPath(BK)/";
    //资源配置真正的目录
    public const string FINAL_PATH = "/FinalPath/";
    /// <summary>
    /// Bare folder name matching the slash-wrapped FINAL_PATH.
    /// </summary>
    public const string FINAL_PATH_NAME = "FinalPath";
    public const string DEFAULT_PATH_AB_MAP = "Assets/BundleManager/DefaultPathABMap.txt";//defaultpath对应ab映射
    public const string PATH_AB_MAP = "Assets/BundleManager/PathABMap.txt";//path对应ab的映射
    public const string AB_CONFIG_NAME = "abconfig";
    public const string AB_CONFIG_PATH = "Assets/BundleManager/ABConfig.asset";//abconfig文件
    public const string SHORTENBUNDLENAME_CONFIG_PATH = "Assets/BundleManager/ShortenBundleNameConfig.asset";//名称缩短的config文件
    public const string CHARACTER_AVATAR = "Assets/UI/Atlas/Global/Avatar";
    public const string GIRL_AVATAR = "Assets/UI/Atlas/Main/GirlsAvatar";
    public const string UNLIMIT_AVATAR = "Assets/UI/Atlas/Main/UnlimitedFightBack";

    /// <summary>
    /// These duplicate PALETTE_INDEX_TEXTURE and PALETTE_COLOR_TEXTURE, so SHARED_TEXTURE_PI
    /// "_pI_0" and SHARED_TEXTURE_PC "_pC_0" also begin with them.
    /// </summary>
    public const string pI = "_pI";
    public const string pC = "_pC";
    #region 英雄上代码

    public const string etcA = "etcA";

    public const string CHARACTER_PREFAB_PATH = "Assets/Resources/Prefabs/Character/";

    public const string CHARACTER_ANIMATION_PATH = "Assets/Animations/Character/";

    public const string NEW_ACTOR_SHARED_RESOURCE_CONFIG_PATH = "Assets/Editor/Config/ActorSharedResourceConfig1.asset";

    public const string ACTOR_SHARED_RESOURCE_CONFIG_PATH = "Assets/Editor/Config/ActorSharedResourceConfig.asset";

    /// <summary>
    /// Prefix ending in '.', so prefixing "X" gives "Character.X".
    /// </summary>
    public const string CHARACTER_BUNDLE_PREFIX = "Character.";

    /// <summary>
    /// Same text as GLOBAL_BATTLE_RESOURCE and GLOBAL_BATTLE_EXTRA_RESOURCE.
    /// </summary>
    public const string RESOURCE_BATTLE = "Battle";
    public const string RESOURCE_BATTLE_EXTRA = "BattleExtra";
    public const string RESOURCE_SHARE = "_Share";
    public const string PLAY_EFFECT = "PlayEffect";
    public const string PLAY_EFFECT_FOLLOWED = "PlayEffectFollowed";
    public const string PLAY_SCREEN_EFFECT = "PlayScreenEffect";
    public const string FIRE = "Fire";
    #endregion

    #region scene
    /// <summary>
    /// No trailing '/', unlike the other prefab folder constants.
    /// </summary>
    public const string SCENE_PREFAB_PATH = "Assets/Resources/Prefabs/Scenes";
    public const string ASSET_BUNDLE_OVERRIDE_CONFIG_PATH = "Assets/Editor/Config/AssetBundleOverrideConfig.asset";

    #endregion

    #region actor Json
    /// <summary>
    /// Ends in '/', so PATH_CONFIG1 + CONFIG_OBJECT_FILE gives
    /// "Assets/Resources/Prefabs/Config/Config/ConfigObj.asset".
    /// </summary>
    public const string PATH_CONFIG1 = @"Assets/Resources/Prefabs/Config/Config/";
    public const string PATH_CONFIG2 = @"Assets/Resources/Prefabs/Config/Config2/";
    public const string PATH_GLOBALSTRING = @"Assets/Resources/Prefabs/Config/GlobalString/";
    public const string PATH_OTHER = @"Assets/Resources/Prefabs/Config/Other/";
    public const string CONFIG_OBJECT_FILE = "ConfigObj.asset";
    public const string CONFIG_OBJECT_FILE2 = "ConfigObj2.asset";
    public const string CONFIG_OBJECT_GLOBALSTRING = "GlobalStringObj.asset";
    public const string CONFIG_OBJECT_RANDOMNAME = "RandomNamesObj.asset";
    #endregion
    public const string SCENES = "Scenes";
    public const string SPRITES_ENVIRONMENT = "Sprites/Environment";
    public const string ENVIRONMENT = @"Environment";
    /// <summary>
    /// Same value as SCENE_SUFFIX.
    /// </summary>
    public const string SCENE_POSTFIX = ".unity";

    /// <summary>
    /// Has no "Assets/" prefix and no file extension, unlike the editor asset paths above;
    /// BUFF_CONFIG_PATH has the same form.
    /// </summary>
    public const string PASSIVE_SKILL_CHECK_CONFIG_PATH = "Config/PassiveSkillCheckConfig";
    public const string BUFF_CONFIG_PATH = "Prefabs/Config/Json/Skill/BuffConfig";
    public const string MAIN_KEY = @"ID";
    /// <summary>
    /// On this scale 10000 stands for 100%, so a value of 2500 divided by PERCENT gives 0.25.
    /// </summary>
    public const int PERCENT = 10000; // 百分比
    public const int MAX_TEXTURE_SIZE = 2048;
    /// <summary>
    /// Begins with ETC_RGB_TEXTURE followed by "(RGB)".
    /// </summary>
    public const string ETC_RGB_NO_ALPHA_TEXTURE = "_etcC(RGB)";
    public const string LIVE_2D_TEXTURE = "_live2D";

    public const string SUB_PACKAGE_CONFIG_PATH = @"Assets/Resources/Config/SubPackageConfig.txt";

    #region BundleName
    public const string GLOBAL_BATTLE_RESOURCE = "Battle";
    public const string GLOBAL_BATTLE_EXTRA_RESOURCE = "BattleExtra";
    public const string BUFF_EFFECT_RESOURCE = "Buff";
    /// <summary>
    /// Each texture bundle name is its base name plus TEXTURE_POSTFIX, for example "Battle" +
    /// "-Texture".
    /// </summary>
    public const string GLOBAL_BATTLE_RESOURCE_TEXTURE = "Battle-Texture";
    public const string GLOBAL_BATTLE_EXTRA_RESOURCE_TEXTURE = "BattleExtra-Texture";
    public const string BUFF_EFFECT_RESOURCE_TEXTURE = "Buff-Texture";
    #endregion

    #region Postfix
    /// <summary>
    /// Matches the first character of ANIMATION_POSTFIX, TEXTURE_POSTFIX and SOUND_OP_POSTFIX.
    /// Splitting "Battle-Texture" on it gives "Battle" and "Texture".
    /// </summary>
    public const char POSTFIX_SEPARATOR = '-';
    public const string ANIMATION_POSTFIX = "-Anim";
    public const string TEXTURE_POSTFIX = "-Texture";
    public const string SOUND_OP_POSTFIX = "-Op";
    /// <summary>
    /// Unity appends this to the names of instantiated copies, as in "Hero(Clone)".
    /// </summary>
    public const string INSTANCE_POSTFIX = @"(Clone)";
    /// <summary>
    /// Lower-case, unlike CHARACTER_STAND "Safe" and SAFE_PREFAB_POSTFIX "_Safe". Default string
    /// comparison is case-sensitive, so these do not match each other.
    /// </summary>
    public const string TEXTURE_NORMAL_POSTFIX = "normal";
    public const string TEXTURE_SAFE_POSTFIX = "safe";
    #endregion
}
