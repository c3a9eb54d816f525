/*
 * Three modes numbered 1 to 3; the default value 0 has no name.
 */
namespace Transport
{
    public enum ConnectionMode : byte
    {
        Basic = 1,
        Regular = 2,
        Extended = 3,
    }
}
