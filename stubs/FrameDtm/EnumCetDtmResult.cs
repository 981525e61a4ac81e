// Stand-in for the frame interop result codes of the property exchange.
namespace ZallanexElectric.Cet.FrameDtm
{
    public enum EnumCetDtmResult
    {
        SUCCESS = 0,
        NOT_IMPLEMENTED = 1,
        NOT_ALLOWED = 2
    }
}
