/*
 * Result codes zero, two and nine; no other integer has a name.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetIncluirPisEmpregadoListaExclusaoEnum
    {
        SUCESSO = 0,
        ERRO_PIS = 2,
        ERRO_CPF_NULO_VAZIO = 9
    }
}
