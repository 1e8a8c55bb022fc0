/*
 * Result codes from zero to six, where zero is success and five has no member.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetIncluirEmpregadoListaBioEnum
    {
        SUCESSO = 0,
        ERRO_PIS = 1,
        ERRO_TEMPLATE = 2,
        ERRO_PIS_REPETIDO = 3,
        ERRO_LIMITE_USUARIOS_10000 = 4,
        ERRO_DE_CONVERSAO = 6,
    }
}
