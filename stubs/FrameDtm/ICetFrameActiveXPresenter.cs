// Stand-in for the frame interop interface ICetFrameActiveXPresenter: the frame window that shows a DTM control.
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetFrameActiveXPresenter : ICetPropertyServer, ICetEventable
    {
    }
}
