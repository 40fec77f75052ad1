// Stand-in for the Unity engine (UnityEngine.EventSystems): the event handler interfaces src refers to. Not the real engine.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public class BaseEventData { }
}
