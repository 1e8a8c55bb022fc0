/*
 * Six consecutive result codes from zero to five, where zero alone means success.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetEnviarListaBioEmpregadosEnum
    {
        SUCESSO = 0,
        ERRO = 1,
        TIMEOUT = 2,
        REPOUSO = 3,
        AGUARDANDO = 4,
        TEMPLATE_INCOMPATIVEL = 5
    }
}
