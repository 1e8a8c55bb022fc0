/*
 * Result codes whose listed order differs from numeric order: ERRO_TEMPLATE2 is eight, and five
 * and seven have no member.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetIncluirEmpregadoListaBioDuasDigitaisEnum
    {
        SUCESSO = 0,
        ERRO_PIS = 1,
        ERRO_TEMPLATE1 = 2,
        ERRO_TEMPLATE2 = 8,
        ERRO_PIS_REPETIDO = 3,
        ERRO_LIMITE_USUARIOS_10000 = 4,
        ERRO_DE_CONVERSAO = 6,
    }
}
