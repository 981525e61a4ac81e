/*
 * A notification delegate whose handlers receive only the sender and no event data.
 */
namespace ScopeGUI.Architecture
{
    public delegate void Changed(object sender);
}
