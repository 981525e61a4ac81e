/*
 * Public contract of two calls keyed by a link id: going to the linked panel and getting a label
 * string.
 */
namespace Servo4GraphicControls.Links
{
    public interface ILinkManager
    {
        void GoToLinkedPanel(string linkId);
        string GetLabelForLink(string linkId);
    }
}
