/*
 * Three result codes, zero, one and four; two and three have no member.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetEnviarListaExclusaoEmpregadosEnum
    {
        SUCESSO = 0,
        ERRO = 1,
        AGUARDANDO = 4
    }
}
