// Stand-in for the frame interop interface ICetFrame: the frame side of the property exchange.
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetFrame : ICetPropertyServer, ICetEventable
    {
        int GetActiveXPresenter(string dtmID, string functionID, ICetDtmActiveX activeX, out string uri, out ICetFrameActiveXPresenter presenter);
    }
}
