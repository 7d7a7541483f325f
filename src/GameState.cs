/// <summary>
/// Members after NotInit are implicit, so inserting one renumbers every later state.
/// </summary>
public enum GameState
{
    NotInit = 0,//not init
    Init,       //has init
    Login,      //login state
    Start,      //game start
    Logout,     //logout, so has to return to login state
    Unit,       //unit a scene
}
