/// <summary>
/// App-wide event hub reached through GameFacde.Event; no C# code registers events on it.
/// </summary>
public class EventDispatch : Singleton<EventDispatch>
{
}
