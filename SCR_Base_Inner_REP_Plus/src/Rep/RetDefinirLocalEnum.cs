/*
 * Result codes where zero is success and seven is ERRO_CARACTER_INVALIDO_LOCAL.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetDefinirLocalEnum
    {
        SUCESSO = 0,
        ERRO_CARACTER_INVALIDO_LOCAL = 7
    }
}
