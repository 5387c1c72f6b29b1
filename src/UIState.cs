/// <summary>
/// UI states declared in order from IDLE through LOADING, LOADED, START, OPEN, CLOSE and REMOVE.
/// </summary>
public enum UIState
{
    IDLE,
    LOADING,
    LOADED,
    START,
    OPEN,
    CLOSE ,
    REMOVE,
}
