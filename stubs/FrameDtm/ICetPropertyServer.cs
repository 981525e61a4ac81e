// Stand-in for the frame interop interface ICetPropertyServer: reads a named property.
namespace ZallanexElectric.Cet.FrameDtm
{
    public interface ICetPropertyServer
    {
        int GetProperty(string propID, out string value);
    }
}
