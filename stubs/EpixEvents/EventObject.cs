// Stand-in for the EpixEvents global event library (Com.EpixCode.Util.Events): what a handler receives. Not the real library.
namespace Com.EpixCode.Util.Events.EpixEvents
{
	public class EventObject
	{
		// The values passed to DispatchGlobalEvent after the event name.
		public object[] Params;

		public EventObject(object[] args)
		{
			Params = args;
		}
	}
}
