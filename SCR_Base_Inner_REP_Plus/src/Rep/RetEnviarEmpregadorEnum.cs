/*
 * Result codes where zero is success, one is error and four is AGUARDANDO.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetEnviarEmpregadorEnum
    {
        SUCESSO = 0,
        ERRO = 1,
        AGUARDANDO = 4
    }
}
