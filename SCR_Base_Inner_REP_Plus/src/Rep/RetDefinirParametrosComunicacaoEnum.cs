/*
 * Result codes where zero is success and one through seven each name a failure, with seven the
 * general ERRO_PARAMETROS.
 */
namespace SCR_Base_Inner_REP_Plus.Lorvatec.Base.Rep
{
    public enum RetDefinirParametrosComunicacaoEnum
    {
        SUCESSO = 0,
        ERRO_IP = 1,
        ERRO_CHAVE_COMUNICACAO = 2,
        ERRO_PORTA_COMUNICACAO = 3,
        ERRO_MASCARA_REDE = 4,
        ERRO_GATEWAY = 5,
        ERRO_CPF_RESPONSAVEL = 6,
        ERRO_PARAMETROS = 7
    }
}
