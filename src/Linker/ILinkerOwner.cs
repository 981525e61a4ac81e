/*
 * Callback through which a linker hands a linked object its new value.
 */
namespace Linker
{
    public interface ILinkerOwner
    {
        void NotificationLinkedDataHasChanged(object objectId, object newValue);        
    }
}
