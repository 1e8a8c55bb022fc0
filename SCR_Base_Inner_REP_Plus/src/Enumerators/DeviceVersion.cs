/*
 * Declares two device versions, Device671 and Device1510.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Enumerators
{
    public enum DeviceVersion
    {
        Device671,
        Device1510
    }
}
