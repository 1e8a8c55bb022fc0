/*
 * Windows service installer whose whole behavior comes from ScrServiceInstaller.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base
{
    public class Installer : SCRBaseLib.Lorvatec.Core.ScrServiceInstaller
    {

    }

}
