// Stand-in for the frame interop interface ICetEventable: property subscriptions and their change events.
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetEventable
    {
        int Subscribe(string targetID, string propID, ICetEventable target);
        int Unsubscribe(string targetID, string propID);
        int Event(string sourceID, string eventID, string value);
    }
}
