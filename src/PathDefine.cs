/*
 * Groups constant folder prefixes for scene, player, effect, icon, UI, animation, audio, common,
 * table and Lua resources. Each value is a relative path ending in a slash, so an asset name can
 * be appended directly.
 */
using UnityEngine;
public class PathDefine
{
    //场景资源路径
    public const string SCENE_ASSET_PATH = "Scene/";

    //怪物资源路径
    public const string PLAYER_ASSET_PATH = "player/";

    //特效资源路径
    public const string EFFECT_ASSET_PATH = "effect/";

    //物品Icon资源路径
    public const string ICON_ASSET_PATH = "icon/";

    //UI资源路径
    public const string UI_ASSET_PATH = "ui/ui_fairy/export/";


    //动画资源路径
    public const string ANIM_ASSET_PATH = "anim/";

    //音频资源路径
    public const string AUDIO_ASSET_PATH = "audio/";
    //common资源路径
    public const string COMMON_ASSET_PATH = "common/";
    //TABLE资源路径
    public const string TABLE_ASSET_PATH = "table/tables/";

    //lua文件资源路径
    public const string LUA_ASSET_PATH = "ToLua/Lua/";
   
}
