/*
 * Three result codes, zero, one and four, where zero means success.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetSolicitarStatusPapelEnum
    {
        SUCESSO = 0,
        ERRO = 1,
        AGUARDANDO = 4
    }
}
