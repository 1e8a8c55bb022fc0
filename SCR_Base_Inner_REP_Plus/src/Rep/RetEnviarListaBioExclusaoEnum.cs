/*
 * Result codes where zero is success, one is error and four is AGUARDANDO; other integers have no
 * name.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetEnviarListaBioExclusaoEnum
    {
        SUCESSO = 0,
        ERRO = 1,
        AGUARDANDO = 4
    }
}
