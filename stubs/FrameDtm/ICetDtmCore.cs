// Stand-in for the frame interop interface ICetDtmCore: the DTM side of the property exchange.
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetDtmCore : ICetPropertyServer, ICetEventable
    {
        int SetFrameCallback(string DtmID, ICetFrame frameCallback);
        string GetDtmID();
        ICetFrame GetCetFrame();
    }
}
