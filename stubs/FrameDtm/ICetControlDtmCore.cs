// Stand-in for the frame interop interface ICetControlDtmCore (the DTM implements it; no member is called yet).
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetControlDtmCore
    {
    }
}
