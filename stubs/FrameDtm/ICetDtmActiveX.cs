// Stand-in for the frame interop interface ICetDtmActiveX: marks a DTM control.
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetDtmActiveX
    {
    }
}
