/// <summary>
/// イベント中のオブジェクト。イベントが終わったかを返す
/// </summary>
public interface IEventObject
{
	bool isEndEvent();
}
