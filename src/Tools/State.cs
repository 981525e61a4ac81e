/*
 * Enumeration with two members, Start and Stop.
 */
namespace Tools
{
	public enum State
	{
		Start,
		Stop
	}
}
