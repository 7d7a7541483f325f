/// <summary>
/// No explicit values, so the numbers follow declaration order starting at Start = 0.
/// </summary>
public enum LevelSceneEventType
{
    Start,          //关卡开始
    SkipGuide,      //跳过引导
    SpawnFinish,    //刷怪结束
    OpenLoading,    //打开读取界面
    CloseLoading,   //关闭读取界面
}
