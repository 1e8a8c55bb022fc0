/*
 * Same values as RetIncluirEmpregadoListaBioDuasDigitaisEnum; only code four's name differs,
 * ending in 3000 rather than 10000.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetIncluirEmpregadoListaBioLCDuasDigitaisEnum
    {
        SUCESSO = 0,
        ERRO_PIS = 1,
        ERRO_TEMPLATE = 2,
        ERRO_TEMPLATE2 = 8,
        ERRO_PIS_REPETIDO = 3,
        ERRO_LIMITE_USUARIOS_3000 = 4,
        ERRO_DE_CONVERSAO = 6,
    }
}
