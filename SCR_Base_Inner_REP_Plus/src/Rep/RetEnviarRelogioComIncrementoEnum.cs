/*
 * Result codes where zero is success, one is ERRO and four is AGUARDANDO.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetEnviarRelogioComIncrementoEnum
    {
        SUCESSO = 0,
        ERRO = 1,
        AGUARDANDO = 4
    }
}
