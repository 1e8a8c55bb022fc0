/*
 * Matches RetIncluirEmpregadoListaBioEnum value for value, except that code four's name ends in
 * 3000 instead of 10000.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetIncluirEmpregadoListaBioLCEnum
    {
        SUCESSO = 0,
        ERRO_PIS = 1,
        ERRO_TEMPLATE = 2,
        ERRO_PIS_REPETIDO = 3,
        ERRO_LIMITE_USUARIOS_3000 = 4,
        ERRO_DE_CONVERSAO = 6,
    }
}
